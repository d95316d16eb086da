/*
 * Holds the paging state shared by the paginator engine and its bindings: row and page counts,
 * page size, current page, the set-pages flag and the last error. Every setter raises a
 * property-changed notification by name, even when the value is unchanged. Row count, page count
 * and the last error can be set only from this assembly or derived classes. Page size, current
 * page, visibility and IsSetPages can be set publicly.
 */
using System;
using Melradex.Core.Common.MVVM;
using Melradex.Shared.SchematicsControls.Paginator.Interfaces;

namespace Melradex.Shared.SchematicsControls.Paginator.Engine
{
    public abstract class SmartPaginatorBase : ObserveableObject, ISmartPaginatorBase
    {
        private int _rowCount;
        private int _pageSize;
        private int _pageCount;
        private int _currentPage;
        private bool _isSetPages;
        private Exception _lastException;

        public int RowCount
        {
            get { return _rowCount; }
            
            protected internal set
            {
                _rowCount = value;
                RaisePropertyChanged("RowCount");
                // Re-assigning CurrentPage to itself raises its notification, so anything bound to
                // CurrentPage is re-evaluated along with the new row count.
                CurrentPage = CurrentPage;
            }
        }

        public int PageCount
        {
            get { return _pageCount; }
            
            protected internal set
            {
                _pageCount = value;
                RaisePropertyChanged("PageCount");
            }
        }

        private const int DEFAULT_PAGE_SIZE = 50;

        private bool _paginatorVisibility;
        public bool PaginatorVisibility
        {
            get { return _paginatorVisibility; }
            set
            {
                _paginatorVisibility = value;
                RaisePropertyChanged("PaginatorVisibility");
            }
        }

        public int PageSize
        {
            get { return _pageSize; }

            set
            {
                // Only 0 is replaced by the default of 50; negative values are stored as given.
                if (value == 0)
                    _pageSize = DEFAULT_PAGE_SIZE;
                else
                    _pageSize = value;

                RaisePropertyChanged("PageSize");
            }
        }

        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }

        public bool IsSetPages
        {
            get { return _isSetPages; }
            set {
                _isSetPages = value;
                RaisePropertyChanged("IsSetPages");
            }
        }

        public Exception LastException
        {
            get { return _lastException; }
            internal set { _lastException = value;
                RaisePropertyChanged("LastException");
            }
        }
    }
}
