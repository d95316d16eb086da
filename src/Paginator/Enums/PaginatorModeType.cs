/*
 * Three public paginator mode values, named as they stand.
 */
namespace Melradex.Shared.SchematicsControls.Paginator.Enums
{
	public enum PaginatorModeType
	{
        SINGLE_PAGE_Q,
        SINGLE_PAGE_L,
        MULTY_PAGE
    }
}
