/*
 * Factory for paginator data enumerators, with a second method for temporary sessions.
 */
namespace Melradex.Shared.SchematicsControls.Paginator.Interfaces
{
	public interface IPaginatorDataService
	{
		IPaginatorDataEnumerator MakePaginatorDataEnumerator();

        IPaginatorDataEnumerator MakeTemporarySessionPaginatorDataEnumerator();
	}
}
