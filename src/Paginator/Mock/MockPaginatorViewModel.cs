/*
 * Feeds a schematics grid one page at a time through a SmartPaginator over MockScopesTable, built
 * with four callbacks that create a table, copy each incoming row into it, finalize it and clear
 * it on disposal. The constructor starts MakeView without awaiting it. MakeView prepares the
 * paginator, loads page 0 on a worker thread, computes the page count, sets the search-mode
 * controls from the row count and then sets the table. SetPage later loads any page the same way
 * and assigns Table. On a null page both paths leave the current table in place, and they post a
 * read-failure message only when the paginator holds a LastException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Melradex.Core.Common;
using Melradex.Core.Common.MVVM.Synergy;
using Melradex.Services.Contracts.GridInterfaces.Schematics;
using Melradex.Shared.SchematicsControls.Paginator.Engine;
using Melradex.Shared.SchematicsControls.Paginator.Interfaces;
using Melradex.Shared.SchematicsControls.SchematicsGrid.ViewModel;
using Melradex.UI.Common.WPF.CustomControls.FreeSearchGrid;

namespace Melradex.Shared.SchematicsControls.Paginator.Mock
{
    public class MockPaginatorViewModel : SchematicsGridViewModelBase<ISchematicsGridRow>, IPaginatedGridViewModel
    {
        private readonly ISmartPaginator<MockScopesTable> _smartPaginator;

        private Visibility _schematicsSearchModeVisibility;
        private bool _schematicSearchModeIsEnabled;
        private int _rowsPerPage;
        private SearchModeEnum _schematicsSearchModeDefaultValue;

        public MockPaginatorViewModel(int pageSize, int cacheSize)
        {
            // The paginator owns the tables it builds and disposes them through
            // DisposeScopesTable.
            _smartPaginator = new SmartPaginator<MockScopesTable>
                (pageSize, cacheSize,
                    MakeNewScopesTable,
                    AddRowToScopesTable,
                    FinalizeScopesTable,
                    DisposeScopesTable,
                    new PaginatorDataService()
                );

            // MakeView is async void, so the constructor returns before the first page arrives.
            // RowsPerPage is set to 150 at once, whatever pageSize was passed.
            MakeView();
            RowsPerPage = 150;
        }

        private async void MakeView()
        {
            await _smartPaginator.Prepare(false, true);
            SchematicsSearchModeDefaultValue = SearchModeEnum.And;

            // PaginatorVisibility is set only when the paginator derives from SmartPaginatorBase;
            // any other implementation skips this step.
            if (_smartPaginator is SmartPaginatorBase sp)
            {
                sp.PaginatorVisibility = true;
            }

            // GetPage runs on the thread pool so a blocking read stays off the UI thread. The code
            // after the await resumes on the captured context before it touches bound properties.
            var scopesTable = await Task.Run(() => _smartPaginator.GetPage(0));

            // A failed first read gives a null table, handled as SetPage handles it.
            if (scopesTable == null)
            {
                if (_smartPaginator.LastException != null)
                {
                    MessagesManager.NotifyRegistrants(CommonMessages.OpportunityClosed, "Failed to reading from database");
                }
                return;
            }

            await _smartPaginator.SetPageCount();
            // Search-mode controls are enabled and shown only when page 0 has two or more rows.
            // For example, a one-row page leaves them disabled and collapsed.
            if (scopesTable.Rows.Count > 1)
            {
                SchematicSearchModeIsEnabled = true;
                SchematicsSearchModeVisibility = Visibility.Visible;
            }
            else
            {
                SchematicSearchModeIsEnabled = false;
                SchematicsSearchModeVisibility = Visibility.Collapsed;
            }

            await SetTableAsync(scopesTable);
        }

        #region Paginated Properties
        public Visibility SchematicsSearchModeVisibility
        {
            get { return _schematicsSearchModeVisibility; }
            set
            {
                _schematicsSearchModeVisibility = value; RaisePropertyChanged("SchematicsSearchModeVisibility");
            }
        }

        public int RowsPerPage
        {
            get { return _rowsPerPage; }
            set { _rowsPerPage = value; RaisePropertyChanged(nameof(RowsPerPage)); }
        }

        public SearchModeEnum SchematicsSearchModeDefaultValue
        {
            get { return _schematicsSearchModeDefaultValue; }
            set
            { _schematicsSearchModeDefaultValue = value; RaisePropertyChanged("SchematicsSearchModeDefaultValue"); }
        }

        public bool SchematicSearchModeIsEnabled
        {
            get { return _schematicSearchModeIsEnabled; }
            set { _schematicSearchModeIsEnabled = value; RaisePropertyChanged("SchematicSearchModeIsEnabled"); }
        }

        #endregion

        #region IPaginatedGridViewModel Members



        public ISmartPaginatorBase Paginator => _smartPaginator;

        public bool CanSetPage => true;

        /// <summary>
        /// Callers cannot await this async void method. The page is read on a pool thread, and
        /// Table is assigned after the await on the captured context.
        /// </summary>
        public async void SetPage(int pageNumber)
        {
            var scopesTable = await Task<MockScopesTable>.Factory.StartNew(() =>
            {
                return _smartPaginator.GetPage(pageNumber);
            });

            if (scopesTable == null)
            {
                if (_smartPaginator.LastException != null)
                {
                    MessagesManager.NotifyRegistrants(CommonMessages.OpportunityClosed, "Failed to reading from database");
                }
                return;
            }
            Table = scopesTable;
        }

        #endregion


        public IEnumerable<object> GetDistictValuesForColumn(string uniqueName)
        {
            return null;
        }

        #region Internal Methods

        #region Call-backs for Paginator
        private MockScopesTable MakeNewScopesTable(IList<MetaColumn> columns)
        {
            return new MockScopesTable();
        }

        /// <summary>
        /// Copies ColumnName and Value into a new row rather than storing the incoming object. Any
        /// exception becomes false: a non-MockScopesRow argument throws on the cast, and a null
        /// argument passes the cast but throws on row.ColumnName.
        /// </summary>
        private bool AddRowToScopesTable(MockScopesTable scopesTable, object mockScopesRow)
        {
            try
            {
                var row = (MockScopesRow)mockScopesRow;
                scopesTable.Rows.Add(new MockScopesRow
                {
                    ColumnName = row.ColumnName,
                    Value = row.Value
                });
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// No post-processing is needed for this table type, so finalizing always reports success.
        /// </summary>
        private bool FinalizeScopesTable(MockScopesTable mockScopesTable)
        {
            return true;
        }

        /// <summary>
        /// Only empties the table's Rows collection; the table object itself stays usable.
        /// </summary>
        private bool DisposeScopesTable(MockScopesTable mockScopesTable)
        {
            mockScopesTable.Dispose();
            return true;
        }
        #endregion

        #endregion
        
    }

    #region MockScopes*

    /// <summary>
    /// Enumerating a table yields its Rows in order. If Rows has been set to null, an empty
    /// enumerator is returned, so a foreach over the table still works.
    /// </summary>
    public class MockScopesTable : IEnumerable<MockScopesRow>
    {

        public System.Collections.ObjectModel.ObservableCollection<MockScopesRow> Rows { get; set; } = new System.Collections.ObjectModel.ObservableCollection<MockScopesRow>();

        #region IEnumerable<MockScopesRow> Members

        public IEnumerator<MockScopesRow> GetEnumerator()
        {
            if (Rows != null)
            {
                return Rows.GetEnumerator();
            }
            else
            {
                return new List<MockScopesRow>().GetEnumerator();
            }
        }
        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Clears the rows and skips the call when Rows is null.
        /// </summary>
        internal void Dispose()
        {
            Rows?.Clear();
        }
        #endregion
    }
    #endregion
}
