/*
 * Contract both attached behaviors look for in a DataContext. PagingBehavior checks CanSetPage and
 * Paginator.PageCount before calling SetPage, and PagedGridBehavior asks for a column's distinct
 * values.
 */
using System.Collections.Generic;
using Melradex.Shared.SchematicsControls.Paginator.Engine;

namespace Melradex.Shared.SchematicsControls.Paginator.Interfaces
{
    /// <summary>
    /// The interface of the Page contol.
    /// </summary>
    public interface IPaginatedGridViewModel
    {
        void SetPage(int pageNumber);

        /// <summary>
        /// Receives the column's UniqueName; returning null leaves the grid's own distinct values
        /// in place.
        /// </summary>
        IEnumerable<object> GetDistictValuesForColumn(string uniqueName);

        ISmartPaginatorBase Paginator { get; }

        bool CanSetPage { get; }
    }
}
