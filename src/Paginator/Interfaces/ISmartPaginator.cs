/*
 * ISmartPaginatorBase holds the page-type-free state: counts, page size, current page and last
 * exception. This lets behaviors read it without knowing TPage. ISmartPaginator adds async
 * preparation and page counting, page retrieval with an optional peek, a page cache and
 * enumeration of pages.
 */
using System;
using System.Collections.Generic;
using Melradex.Shared.SchematicsControls.Paginator.Enums;
using System.Threading.Tasks;
using System.ComponentModel;

namespace Melradex.Shared.SchematicsControls.Paginator.Interfaces
{
	public interface ISmartPaginatorBase
    {
        int RowCount { get; }

        /// <summary>
        /// PagingBehavior treats this as the exclusive upper bound on page indexes.
        /// </summary>
        int PageCount { get; }

        int PageSize { get; set; }

        int CurrentPage { get; set; }

        bool IsSetPages { get; set; }

        Exception LastException { get; }

        /// <summary>
        /// Declared directly rather than through INotifyPropertyChanged, so the interface itself is
        /// not an INotifyPropertyChanged.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;
    }

    public interface ISmartPaginator<TPage> : IEnumerable<TPage>, IDisposable, ISmartPaginatorBase
    {
        Task SetPageCount();

        Task Prepare(bool setPageCount, bool isSetPage);
       
        TPage GetPage(int pageNum);

        TPage GetPage(int pageNum, bool peek);

        IEnumerable<TPage> PaginatorCache { get; }
    }
}
