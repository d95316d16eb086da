/*
 * Internal enum of three fetch states for the paginator engine.
 */
namespace Melradex.Shared.SchematicsControls.Paginator.Engine
{
	internal enum FetchState
	{
		Fetch,
		Clear,
		PeekAndFetch
	}
}
