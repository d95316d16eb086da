/*
 * Strategy that prepares a SmartPaginator of the given page type.
 */
using Melradex.Shared.SchematicsControls.Paginator.Engine;

namespace Melradex.Shared.SchematicsControls.Paginator.Interfaces
{
    public interface IPagingStrategy<TPage>
    {
        void Prepare(SmartPaginator<TPage> smartPaginator);
    }
}
