/*
 * Holds the rows a grid shows (Table), the view actually bound (FilteredTable), the free-search
 * text and the selection lists, and keeps the view in step with text and row changes. Assigning
 * Table unhooks the old rows' change notices, raises GridSourceChanging, hooks the new rows and
 * searches them locally unless a server search is delivering them. A changed SearchText or row
 * collection reruns the search, either through the overridable SearchApplied or by running
 * GenericSearcher over SearchRowNode wrappers. The searcher's result reaches FilteredComplete
 * through a PropertyMonitor and is written to FilteredTable.
 */
using Melradex.Core.Common.Collections;
using Melradex.Core.Common.MVVM;
using Melradex.Core.Common.Reflection;
using Melradex.Core.Common.Search;
using Melradex.Services.Contracts.GridInterfaces.Schematics;
using Melradex.Services.Contracts.Query;
using Melradex.UI.Common.WPF.CustomControls.FreeSearchGrid;
using Melradex.UI.Common.WPF.CustomControls.SearchGrid.ViewInterfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Collections.Specialized;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Melradex.Services.Contracts.GridInterfaces;
using Melradex.Shared.SchematicsControls.SchematicsGrid.Behaviors;
using Melradex.UI.Common.WPF.CustomControls.SearchGrid;
using Melradex.Core.Locale.Localization;

namespace Melradex.Shared.SchematicsControls.SchematicsGrid.ViewModel
{
    public struct ColumnFilterData
    {
        public string ColumnName;
        public string TableName;

        public ColumnFilterData(string columnName, string tableName)
        {
            this.ColumnName = columnName;
            this.TableName = tableName;
        }
    }

    public class SchematicsGridViewModelBase<T> : ObserveableObject, ISchematicsGridViewModel, IDisposable, ISearchGridViewModelBase
        where T : ISchematicsGridRow
    {

        #region Fields

        private SearchModeEnum _searchMode;
        private Guid _queryId;

        protected string _searchString = string.Empty;
        /// <summary>
        /// Shared by every current-page search; its results come back through its
        /// FilteredViewCollection property, not as a return value.
        /// </summary>
        readonly GenericSearcher _searcher = new GenericSearcher();
        IRightClickMenuViewModel _rightClickMenuViewModel;

        private IEnumerable<T> _table;
        /// <summary>
        /// The three selection lists are set to null by Dispose, which is why ClearSelected checks
        /// them for null.
        /// </summary>
        DelayedNotifyObservableCollection<ISchematicsGridItem> _selectedItemsList = new DelayedNotifyObservableCollection<ISchematicsGridItem>();
        DelayedNotifyObservableCollection<ISchematicsGridRow> _selectedRowsList = new DelayedNotifyObservableCollection<ISchematicsGridRow>();
        DelayedNotifyObservableCollection<ISchematicsGridAttribute> _selectedAttributesList = new DelayedNotifyObservableCollection<ISchematicsGridAttribute>();
        private IEnumerable<T> _filteredTable;

        private PropertyMonitor<GenericSearcher> _searchMonitor;

        private EventHandler _gridSourceChanging;
        private EventHandler _gridSourceChanged;
        private EventHandler _finishInit;
        private EventHandler _disposing;
        private Point _mouseClickedAbsPoint;

        private ApplyFiltersStatus _gridFilterStatus;
        /// <summary>
        /// True while the search matched nothing and FilteredTable holds the whole, unfiltered
        /// table.
        /// </summary>
        private bool _filterAllRows = false;
        private bool _serverSearchRunning;

        protected IEnumerable<string> SearchFields;

        public ColumnFilterData ColumnFilterData;

        private Dictionary<string, bool> _columnsFilterVisibility = new Dictionary<string, bool>();

        protected Dictionary<string, string> CurrentAttIds = new Dictionary<string, string>();
        protected Dictionary<string, string> ColumnsAttrIdToItemattrId = new Dictionary<string, string>();

        #endregion Fields

        public SchematicsGridViewModelBase()
        {
            // The monitor is how asynchronous search results reach FilteredTable; Dispose
            // unregisters the handler again.
            _searchMonitor = new PropertyMonitor<GenericSearcher>(_searcher).RegisterHandler("FilteredViewCollection", FilteredComplete);
            this.GridFilterStatus = ApplyFiltersStatus.Idle;
            SearchFields = null;
        }

        protected Dictionary<string, bool> ColumnsFilterVisibility
        {
            get { return _columnsFilterVisibility; }
            set { _columnsFilterVisibility = value; }
        }

        public IEnumerable<T> Table
        {
            get { return _table; }
            // The task is not awaited, so the setter returns at the first await and the search may
            // still be running afterwards.
            set { SetTableAsync(value); }
        }

        public async Task SetTableAsync(IEnumerable<T> table)
        {
            // The flag describes the previous table's no-match state, so it is cleared before the
            // new rows arrive.
            if (FilterAllRows)
            {
                FilterAllRows = false;
            }

            // Unhooking first stops changes to the old collection from triggering searches,
            // because TableCollectionChanged always searches the current Table.
            if (_table != null)
            {
                RemoveTableRegistrations();
            }

            if (_gridSourceChanging != null)
            {
                _gridSourceChanging(this, null);
            }

            _table = table;

            AddTableRegistrations();

            // While a server search is running, the table it delivers is shown as is; searching it
            // again locally would re-filter rows the server already filtered.
            if (!_serverSearchRunning)
            {
                // Passing false keeps this a local search: empty text or all-pages mode goes
                // through ServerDataSearch(false), which ends in PerformCurrentPageSearch.
                await PerformSearchOnTable(false);
            }
            else
            {
                FilteredTable = Table;
            }
        }


        public event EventHandler GridSourceChanging
        {
            add { _gridSourceChanging += value; }
            remove
            {
                if (_gridSourceChanging != null)
                {
                    _gridSourceChanging -= value;
                }
            }
        }

        public virtual SearchModeEnum SearchMode
        {
            get { return _searchMode; }
            set
            {
                _searchMode = value;
                this.RaisePropertyChanged("SearchMode");
            }
        }

        /// <summary>
        /// Identifies the query whose rows are shown; a new value tells the grid behaviours that a
        /// new query started.
        /// </summary>
        public Guid QueryId
        {
            get { return _queryId; }
            set
            {
                _queryId = value;
                this.RaisePropertyChanged("QueryId");
            }
        }

        /// <summary>
        /// Does nothing in this class; subclasses may override it.
        /// </summary>
        public virtual void FindColumnsFilterVisibility(object resultTable)
        {

        }

        public event EventHandler GridSourceChanged
        {
            add { _gridSourceChanged += value; }
            remove
            {
                if (_gridSourceChanged != null)
                {
                    _gridSourceChanged -= value;
                }
            }
        }

        public event EventHandler FinishInit
        {
            add { _finishInit += value; }
            remove
            {
                if (_finishInit != null)
                {
                    _finishInit -= value;
                }
            }
        }

        public IRightClickMenuViewModel RightClickMenu
        {
            get { return _rightClickMenuViewModel; }
            set { _rightClickMenuViewModel = value; }
        }

        public string SearchText
        {
            get { return _searchString; }
            set
            {
                // A null text is treated as empty, and assigning the text that is already set runs
                // no search; the search started here is not awaited and may start a server search.
                if (value == null)
                {
                    value = String.Empty;
                }

                if (this._searchString != value)
                {
                    _searchString = value;
                    PerformSearchOnTable();
                }
            }
        }

        public IEnumerable<T> FilteredTable
        {
            get { return _filteredTable; }
            set
            {
                // Save and Load bracket the swap so listeners can store and restore grid filter
                // state around it.
                GridFilterStatus = ApplyFiltersStatus.Save;
                // Raising the change first with null and then with the value means listeners see a
                // change even when the same sequence is assigned again, as CreateEmptyTable does
                // with Table.
                _filteredTable = null;
                RaisePropertyChanged("FilteredTable");
                _filteredTable = value;
                RaisePropertyChanged("FilteredTable");

                if (_gridSourceChanged != null)
                {
                    _gridSourceChanged(this, null);
                }
                GridFilterStatus = ApplyFiltersStatus.Load;

                // The old selection may refer to rows not in the new view, so it is dropped on
                // every assignment.
                ClearSelected();
            }
        }

        public ObservableCollection<IRightClickMenuItem> MenuItems
        {
            get
            {
                // Null when no right-click menu view model has been set.
                ObservableCollection<IRightClickMenuItem> ret = null;

                if (_rightClickMenuViewModel != null)
                {
                    ret = _rightClickMenuViewModel.MenuItems;
                }

                return ret;
            }
        }

        public virtual bool FilterAllRows
        {
            get { return _filterAllRows; }
            // Only real changes raise a notice, so assigning the current value is silent.
            protected set
            {
                if (_filterAllRows != value)
                {
                    _filterAllRows = value;
                    RaisePropertyChanged("FilterAllRows");
                }
            }
        }

        public virtual bool CanApplyLayoutChange(OperationOnGrid operation)
        {
            return true;
        }

        public DelayedNotifyObservableCollection<ISchematicsGridItem> SelectedItems
        {
            get { return _selectedItemsList; }
        }

        public DelayedNotifyObservableCollection<ISchematicsGridAttribute> SelectedCells
        {
            get
            {
                return _selectedAttributesList;
            }
        }

        public DelayedNotifyObservableCollection<ISchematicsGridRow> SelectedRows
        {
            get
            {
                return _selectedRowsList;
            }
        }

        /// <summary>
        /// Each list is cleared only if it is non-null and non-empty, so calling this after Dispose
        /// has nulled the lists does nothing.
        /// </summary>
        public void ClearSelected()
        {
            if (_selectedAttributesList != null && _selectedAttributesList.Count > 0)
            {
                _selectedAttributesList.Clear();
            }

            if (_selectedItemsList != null && _selectedItemsList.Count > 0)
            {
                _selectedItemsList.Clear();
            }

            if (SelectedRows != null && SelectedRows.Count > 0)
            {
                _selectedRowsList.Clear();
            }
        }

        /// <summary>
        /// Cells are added without a duplicate check, unlike AddSelectedItems, and a single
        /// SelectedCellsCount notice follows the whole batch.
        /// </summary>
        internal void AddSelectedCells(ISchematicsGridAttribute[] list)
        {
            foreach (ISchematicsGridAttribute id in list)
            {
                _selectedAttributesList.Add(id);
            }
            RaisePropertyChanged("SelectedCellsCount");
        }

        internal void RemoveSelectedCells(ISchematicsGridAttribute[] list)
        {
            foreach (ISchematicsGridAttribute id in list)
            {
                _selectedAttributesList.Remove(id);
            }
            RaisePropertyChanged("SelectedCellsCount");
        }

        /// <summary>
        /// Items already selected are skipped, so the list holds each item once.
        /// </summary>
        internal void AddSelectedItems(ISchematicsGridItem[] schematicsGridItems)
        {
            foreach (ISchematicsGridItem id in schematicsGridItems)
            {
                if (!_selectedItemsList.Contains(id))
                {
                    _selectedItemsList.Add(id);
                }
            }
        }

        internal void RemoveSelectedItems(ISchematicsGridItem[] schematicsGridItems)
        {
            foreach (ISchematicsGridItem id in schematicsGridItems)
            {
                _selectedItemsList.Remove(id);
            }
        }

        public Point MouseClickedAbsPoint
        {
            get { return _mouseClickedAbsPoint; }
            set
            {
                _mouseClickedAbsPoint = value;
                this.RaisePropertyChanged("MouseClickedAbsPoint");
            }
        }

        public void RaiseFinishInit(EventArgs args)
        {
            if (_finishInit != null)
            {
                _finishInit(this, args);
            }
        }

        private void RaiseDisposing()
        {
            if (_disposing != null)
            {
                _disposing(this, null);
            }
        }

        public event EventHandler Disposing
        {
            add { _disposing += value; }
            remove
            {
                if (_disposing != null)
                {
                    _disposing -= value;
                }
            }
        }

        /// <summary>
        /// Results are ignored while the text is empty, because that path assigns FilteredTable
        /// directly. Example: text "xyz" matching no row leads to CreateEmptyTable, so the full
        /// table is shown with FilterAllRows true; otherwise the matched SearchRowNode wrappers are
        /// unwrapped back to their rows.
        /// </summary>
        private void FilteredComplete(GenericSearcher obj)
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                if (obj.FilteredViewCollection.IsEmpty)
                {
                    CreateEmptyTable();
                    return;
                }

                FilterAllRows = false;
                FilteredTable = obj.FilteredViewCollection.OfType<SearchRowNode<T>>().Select(row => row.Row);
            }
        }

        private void CreateEmptyTable()
        {
            // Clearing the flag first makes the later true a real change, so its notice is raised
            // even when the flag was already true.
            FilterAllRows = false;
            FilteredTable = Table;
            FilterAllRows = true;
        }

        private void RemoveTableRegistrations()
        {
            // Only tables that raise collection-change notices are hooked, so a plain sequence is
            // never re-searched when its contents change.
            if (Table is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)Table).CollectionChanged -= TableCollectionChanged;
            }
        }

        private void AddTableRegistrations()
        {
            if (Table is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)Table).CollectionChanged += TableCollectionChanged;
            }
        }

        private void TableCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to the rows reruns the search, with server search allowed, without
            // awaiting it.
            PerformSearchOnTable();
        }

        /// <summary>
        /// Does nothing until a table is set; empty text takes the server path, and non-empty text
        /// is routed by SearchMode, so a mode matching neither case leaves the view unchanged.
        /// </summary>
        private async Task PerformSearchOnTable(bool performServerSearch = true)
        {
            string asString = _searchString ?? String.Empty;
            if (Table == null)
                return;

            if (String.IsNullOrEmpty(asString))
            {
                await ServerDataSearch(performServerSearch, asString);
            }
            else
            {
                await PerformGenericSearch(performServerSearch, asString);
            }
        }

        private async Task PerformGenericSearch(bool performServerSearch, string asString)
        {
            switch (SearchMode)
            {
                case SearchModeEnum.FreeSearchCurrentPage:
                    await PerformCurrentPageSearch(asString);
                    break;

                case SearchModeEnum.FreeSearchAllPages:
                    await ServerDataSearch(performServerSearch, asString);
                    break;
            }
        }

        private async Task ServerDataSearch(bool performServerSearch, string asString)
        {
            // When a server search is not allowed, this falls back to searching the loaded rows.
            if (performServerSearch)
            {
                // True only while SearchApplied is awaited; SetTableAsync reads it to skip a local
                // re-search.
                _serverSearchRunning = true;
                await SearchApplied(asString);
                _serverSearchRunning = false;
            }
            else
            {
                await PerformCurrentPageSearch(asString);
            }
        }

        private async Task PerformCurrentPageSearch(string searchString)
        {
            // Non-empty text over a non-empty table starts the searcher, and its result arrives
            // later through FilteredComplete. Otherwise the whole table is shown at once, and
            // empty text also clears FilterAllRows; for example, clearing the text after a
            // no-match search restores the plain full view.
            if (Table.Any() && !string.IsNullOrEmpty(searchString))
            {
                await _searcher.SearchAsyncAlgorithm(searchString, Table.Select(row => new SearchRowNode<T>(row, SearchFields)));
            }
            else
            {
                if ((string.IsNullOrEmpty(searchString) && FilterAllRows))
                {
                    FilterAllRows = false;
                }

                FilteredTable = Table;
            }
        }

        /// <summary>
        /// This is the hook for a server search; the base version searches only the loaded rows,
        /// since with performServerSearch false both modes end in PerformCurrentPageSearch.
        /// </summary>
        protected virtual async Task SearchApplied(string searchText)
        {
            await PerformGenericSearch(false, searchText);
        }


        public virtual void Dispose()
        {
            // Disposing is raised first, while the selection, menu and table are still in place
            // for listeners.
            RaiseDisposing();

            if (SelectedItems != null)
            {
                _selectedItemsList = null;
            }
            if (SelectedCells != null)
            {
                _selectedAttributesList = null;
            }
            if (SelectedRows != null)
            {
                _selectedRowsList = null;
            }
            if (_rightClickMenuViewModel != null)
            {
                _rightClickMenuViewModel.Dispose();
            }
            if (_searchMonitor != null)
            {
                // After this, later changes in the searcher no longer reach FilteredComplete.
                _searchMonitor.UnregisterHandler("FilteredViewCollection", FilteredComplete);
                _searchMonitor = null;
            }

            RemoveTableRegistrations();
            // The setter still raises its notices and GridSourceChanged, and calls ClearSelected
            // on the already nulled lists, which that method skips.
            this.FilteredTable = null;
        }

        public ApplyFiltersStatus GridFilterStatus
        {
            get { return _gridFilterStatus; }
            set
            {
                _gridFilterStatus = value;
                this.RaisePropertyChanged("GridFilterStatus");
            }
        }

        public virtual bool IsReadOnly
        {
            // Always false; assigned values are ignored.
            get { return false; }
            set { }
        }
    }

    /// <summary>
    /// Wraps a row for GenericSearcher, turning its values into strings once, at construction, so
    /// later edits to the row are not reflected in SearchProperties.
    /// </summary>
    class SearchRowNode<T> : INode
    {
        private T _row;
        private readonly IEnumerable<string> _searchFields;

        public SearchRowNode(T row, IEnumerable<String> searchFields)
        {
            _searchFields = searchFields;
            MakeSearchStrings(row);
            _row = row;
        }

        public string[] SearchProperties { get; private set; }

        internal T Row
        {
            get { return _row; }
        }

        private void MakeSearchStrings(T row)
        {
            List<string> list = new List<string>();
            // Rows with type descriptors, such as DataRowGridRow, use their descriptors and ignore
            // SearchFields; other rows are read by reflection.
            ICustomTypeDescriptor customRow = row as ICustomTypeDescriptor;
            if (customRow != null)
            {
                HandleCustomTypeDescriptorRow(list, customRow);
            }
            else
            {
                HandleReflectedRow(list, row);
            }
           
            SearchProperties = list.ToArray();

        }

        private void HandleReflectedRow(List<string> list, T row)
        {
            if (_searchFields != null)
            {
                foreach (string propertyName in _searchFields)
                {
                    // GetProperty finds only public properties, so a listed name with no such
                    // property adds no entry.
                    PropertyInfo prop = row.GetType().GetProperty(propertyName);
                    if (prop != default(PropertyInfo))
                    {
                        AddToStringObject(prop.GetValue(row, null), list);
                    }
                }
            }
            else if (_searchFields == null)
            {
                //do reflection
                foreach (PropertyInfo prop in row.GetType().GetProperties())
                {
                    // Indexers are left out because GetValue with no index arguments cannot read
                    // them.
                    if (prop.GetGetMethod(true).IsPublic && prop.GetIndexParameters().Length == 0)
                    {
                        DisplayAttribute displayAttribute = Attribute.GetCustomAttributes(prop, typeof(DisplayAttribute)).FirstOrDefault() as DisplayAttribute;
                        if (displayAttribute != null)
                        {
                            // A property is skipped only when AutoGenerateField is set to false;
                            // unset or true keeps it.
                            if (displayAttribute.GetAutoGenerateField().HasValue && (displayAttribute.GetAutoGenerateField().Value != true))
                            {
                                continue;
                            }
                        }
                        AddToStringObject(prop.GetValue(row, null), list);
                    }
                }
            }
        }

        private void AddToStringObject(object obj, List<string> list)
        {
            // Null becomes an empty string, so each property read adds exactly one entry.
            list.Add(obj == null ?  string.Empty : obj.ToString());
        }

        private void HandleCustomTypeDescriptorRow(List<string> list, ICustomTypeDescriptor row)
        {
            foreach (PropertyDescriptor propDesc in row.GetProperties())
            {
                object propVal = GetStringValueFromProperty(propDesc, row);
                AddToStringObject(propVal, list);
            }
        }

        private object GetStringValueFromProperty(PropertyDescriptor property, object row)
        {
            // Descriptors of this type are asked for GetStringValue instead of GetValue.
            ComboBoxBoxColumnPropertyDescriptor cbProperty = property as ComboBoxBoxColumnPropertyDescriptor;
            if (cbProperty != null)
            {
                return cbProperty.GetStringValue(row);
            }
            else
            {
                return property.GetValue(row);
            }
        }
    }
}
