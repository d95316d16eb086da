using Melradex.Shared.SchematicsControls.Paginator.Interfaces;

namespace Melradex.Shared.SchematicsControls.Paginator.Mock
{
    /// <summary>
    /// Mock data service: every enumerator it hands out streams the same 10000 mock rows from the
    /// start.
    /// </summary>
    public class PaginatorDataService : IPaginatorDataService
    {
        public IPaginatorDataEnumerator MakePaginatorDataEnumerator()
        {
            return new MockPaginatorDataEnumerator();
        }

        public IPaginatorDataEnumerator MakeTemporarySessionPaginatorDataEnumerator()
        {
            return new MockPaginatorDataEnumerator();
        }
    }
}
