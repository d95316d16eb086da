/*
 * Keeps a grid's cell selection and its view model's selected cells, items and rows in step in
 * both directions, switched on by setting the attached SelectedCellsCount property. Attaching
 * registers the grid's handlers at once and again on Loaded. A weak table lets each grid be
 * registered only once, and an application Exit handler unhooks them. Grid cell changes clear and
 * refill the view model collections; view model row changes clear the grid and reselect those
 * rows. A per-grid token blocks one direction while the other runs, so they do not set each other
 * off.
 */
namespace Melradex.Shared.SchematicsControls.SchematicsGrid.Behaviors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Input;

    using Melradex.Core.Common.Collections;
    using Melradex.Core.Common.MVVM.Synergy;
    using Melradex.Services.Contracts.GridInterfaces.Schematics;
    using Melradex.UI.Common.WPF.CustomControls;
    using Melradex.UI.Common.WPF.CustomControls.FilterControl.MelradexFilterControl.Events;
    using Melradex.UI.Common.WPF.CustomControls.SearchGrid.ViewInterfaces;
    using Melradex.Shared.SchematicsControls.SchematicsGrid.ViewModel;

    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;

    public static class SelectedBehavior
    {
        #region Statics

        /// <summary>
        /// Static, so one token set is shared by every grid and both sync directions.
        /// </summary>
        private static readonly TokensFactory _tokensFactory = new TokensFactory();

        /// <summary>
        /// The grids whose handlers are set, each recorded once and held weakly, so a grid that is
        /// gone is not kept alive.
        /// </summary>
        private static readonly ConditionalWeakTable<ISelectableGrid, object> _registeredGrids = new ConditionalWeakTable<ISelectableGrid, object>();

        #endregion Statics

        #region Properties

        /// <summary>
        /// Typed Boolean with default false; the change callback runs on any change of the value,
        /// including back to false, and registers the grid either way, since it never reads the new
        /// value.
        /// </summary>
        public static readonly DependencyProperty SelectedCellsCountProperty =
            DependencyProperty.RegisterAttached(
                "SelectedCellsCount",
                typeof(Boolean),
                typeof(SelectedBehavior),
                new UIPropertyMetadata(false, OnSelectedCellsCountAttached));

        /// <summary>
        /// Static and shared by all grids: set when a grid registers, reset when a grid is attached
        /// or cleaned up. Whether a grid has its handlers is kept per grid, so this flag skips no
        /// grid.
        /// </summary>
        public static bool AreEventRegistrationsSet = false;

        #endregion Properties

        #region Public Methods and Operators

        public static void SetSelectedCellsCount(ISelectableGrid element, Boolean value)
        {
            var o = element as DependencyObject;
            // An element that is not a DependencyObject is silently ignored.
            o?.SetValue(SelectedCellsCountProperty, value);
        }

        public static Boolean GetSelectedCellsCount(ISelectableGrid element)
        {
            var o = element as DependencyObject;
            if (o != null)
            {
                return (Boolean)o.GetValue(SelectedCellsCountProperty);
            }
            // Unlike the setter, the getter throws ArgumentException for an element that is not a
            // DependencyObject.
            throw new ArgumentException("Cannot resolve element as Dependency Object");
        }

        #endregion Public Methods and Operators

        #region Methods

        /// <summary>
        /// Registers the attached grid now if it is found, and again on Loaded; a grid that already
        /// has its handlers is skipped.
        /// </summary>
        private static void OnSelectedCellsCountAttached(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AreEventRegistrationsSet = false;
            // Loaded and Exit handlers are hooked only when the object is a FrameworkElement and
            // an Application is running.
            var fe = d as FrameworkElement;
            if (fe != null && Application.Current != null)
            {
                fe.Loaded += GridLoaded;
                Application.Current.Exit += GridUnloaded;
            }

            var asGrid = fe as ISelectableGrid;
            if (asGrid == null && fe != null)
            {
                // When the element is not itself a grid, its children are searched for one through
                // WpfHelper.
                asGrid = WpfHelper.GetChildOfType<ISelectableGrid>(fe);
            }

            if (asGrid != null)
            {
                SetGridEventRegistrations(asGrid);
            }
        }

        private static void GridUnloaded(object sender, ExitEventArgs exitEventArgs)
        {
            //Grid is being unloaded
            //Remove all events
            var asGrid = sender as ISelectableGrid;
            if (asGrid != null)
            {
                // Removes the seven handlers that SetGridEventRegistrations adds directly to the
                // grid.
                asGrid.SelectedCellsChanged -= SelectedCellsChanged;
                asGrid.MouseRightButtonUp -= RightClickBehavior;
                asGrid.MouseHover -= OnMouseHover;
                asGrid.MouseEnter -= OnMouseEnter;
                asGrid.MouseLeave -= OnMouseLeave;
                asGrid.Filtered -= GridFiltering;
                asGrid.MouseLeftUp -= OnMouseLeftButtonUp;

                // Empties the grid's own selection on the way out.
                asGrid.SelectedCells.Clear();
                asGrid.SelectedItems.Clear();

                var frameworkElement = sender as FrameworkElement;
                if (frameworkElement != null)
                {
                    frameworkElement.Loaded -= GridLoaded;
                    Application.Current.Exit -= GridUnloaded;
                }
                AreEventRegistrationsSet = false;
                // Dropping the grid from the table lets a later SetGridEventRegistrations call
                // register it again.
                _registeredGrids.Remove(asGrid);
            }
        }

        private static void GridLoaded(object sender, RoutedEventArgs e)
        {
            // Finds the grid the same way as the attach callback; for a grid already in the table,
            // registering again does nothing.
            var asGrid = sender as ISelectableGrid;
            if (asGrid == null)
            {
                var frameworkElement = sender as FrameworkElement;
                if (frameworkElement != null)
                {
                    asGrid = WpfHelper.GetChildOfType<ISelectableGrid>(frameworkElement);
                }
            }

            if (asGrid != null)
            {
                SetGridEventRegistrations(asGrid);
            }
        }

        /// <summary>
        /// Each grid is registered once, so calling this again for the same grid does not add
        /// duplicate handlers, and another grid's registration never skips it.
        /// </summary>
        public static void SetGridEventRegistrations(ISelectableGrid asGrid)
        {
            if (asGrid != null)
            {
                object registered;
                // Only a grid missing from the table gets handlers, so repeated attach and Loaded
                // calls add each handler once.
                if (!_registeredGrids.TryGetValue(asGrid, out registered))
                {
                    asGrid.SelectedCellsChanged += SelectedCellsChanged;

                    asGrid.MouseRightButtonUp += RightClickBehavior;

                    asGrid.MouseHover += OnMouseHover;

                    asGrid.MouseEnter += OnMouseEnter;

                    asGrid.MouseLeave += OnMouseLeave;

                    asGrid.Filtered += GridFiltering;

                    asGrid.MouseLeftUp += OnMouseLeftButtonUp;

                    // Reads DataContext only now; if it is not yet a view model, no SelectedRows
                    // handler is added for this grid, and none is added later.
                    SetGridViewModelEventRegistration(asGrid);

                    // The value only marks presence, so the grid itself serves as both key and
                    // value.
                    _registeredGrids.Add(asGrid, asGrid);
                    AreEventRegistrationsSet = true;
                }
            }
        }

        private static void SetGridViewModelEventRegistration(ISelectableGrid asGrid)
        {
            var viewModel = asGrid.DataContext as ISchematicsGridViewModel;
            if (viewModel != null)
            {
                // The lambda captures the grid, so a change to the view model's SelectedRows
                // reselects rows in that grid.
                viewModel.SelectedRows.CollectionChanged += (a, b) => { ViewModelSelectedRowsChanged(asGrid); };
            }
        }

        private static void GridFiltering(object sender, SearchGridViewFilterArgs e)
        {
            var fe = sender as FrameworkElement;
            if (fe != null)
            {
                var viewModel = fe.DataContext as ISchematicsGridViewModel;
                // Filtering the grid empties the view model's selection.
                viewModel?.ClearSelected();
            }
        }

        private static void OnMouseHover(object sender, RoutedEventArgs e)
        {
        }

        private static void OnMouseEnter(object sender, MouseEventArgs e)
        {
        }

        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
        }

        // ReSharper disable once PossibleNullReferenceException
        // ReSharper disable once SuspiciousTypeConversion.Global
        private static void RightClickBehavior(object sender, MouseButtonEventArgs e)
        {
            // The grid is looked up from the sender upward, so a handler raised by a child element
            // still reaches its grid.
            var grid = WpfHelper.FindAncestorOrSelf<ISelectableGrid>(sender as DependencyObject);
            if (grid != null)
            {
                // The clicked cell is found from the element under the pointer; a click outside
                // any cell changes nothing.
                var cell = (e.OriginalSource as DependencyObject)?.ParentOfType<GridViewCell>();
                if (cell != null)
                {
                    // Right-clicking a cell outside the current selection replaces the selection
                    // with that cell; right-clicking inside it keeps the selection.
                    ClearRightClickCells(cell, grid);

                    var viewModel = grid.DataContext as ISchematicsGridViewModel;
                    if (viewModel != null)
                    {
                        if (!viewModel.IsReadOnly)
                        {
                            // An editable view model is announced with the "RCMopening" message
                            // before its menu is checked, so registrants may fill in the menu
                            // first.
                            MessagesManager.NotifyRegistrants("RCMopening", viewModel);
                            if (viewModel.RightClickMenu == null || viewModel.RightClickMenu.MenuItems == null)
                            {
                                // With no menu or no menu items the click is marked handled.
                                e.Handled = true;
                            }
                        }
                        else
                        {
                            // A read-only view model, or none at all, always marks the right click
                            // handled.
                            e.Handled = true;
                            return;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private static void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as RadGridView;
            // Acts only when the sender is a RadGridView that has at least one selected cell.
            if (grid != null && grid.SelectedCells != null && grid.SelectedCells.Count > 0 && e != null)
            {
                var viewModel = grid.DataContext as ISchematicsGridViewModel;

                Point position = new Point(0d, 0d);

                // If reading the pointer position or mapping it to the screen throws, the view
                // model gets (0,0).
                try
                {
                    var locationInGrid = e.GetPosition(grid);
                    position = grid.PointToScreen(locationInGrid);
                }
                catch
                {
                }

                // screen position
                if (viewModel != null)
                {
                    viewModel.MouseClickedAbsPoint = position;
                }
            }
        }

        private static void ClearRightClickCells(GridViewCell cell, ISelectableGrid asGridView)
        {
            var cellInfo = new GridViewCellInfo(cell);
            // A cell that is already selected ends the method here, keeping a multi-cell selection
            // for the right click.
            if (asGridView.SelectedCells.Contains(cellInfo))
            {
                return;
            }

            // The grid is cleared before the view model, and only then is the clicked cell made
            // current, selected and added.
            ClearGridViewSelections(asGridView);

            ClearViewModelSelections(asGridView, cellInfo, cell);
        }

        private static void ClearViewModelSelections(ISelectableGrid asGridView, GridViewCellInfo cellInfo, GridViewCell cell)
        {
            var viewModel = asGridView.DataContext as ISchematicsGridViewModel;
            if (viewModel != null)
            {
                viewModel.ClearSelected();

                // Without a view model the grid stays cleared and the clicked cell is not
                // selected.
                cell.IsCurrent = true;
                cell.IsSelected = true;

                asGridView.SelectedCells.Add(cellInfo);
            }
        }

        private static void ClearGridViewSelections(ISelectableGrid asGridView)
        {
            asGridView.SelectedCells.Clear();
            asGridView.SelectedItems.Clear();
            asGridView.UnselectAll();

            if (asGridView.CurrentCell != null)
            {
                asGridView.CurrentCell.IsCurrent = false;
                asGridView.CurrentCell.IsSelected = false;
            }
        }

        private static void SelectedCellsChanged(object sender, GridViewSelectedCellsChangedEventArgs e)
        {
            try
            {
                // An InvalidOperationException anywhere in the lookup or update is swallowed and
                // the selection is left as is.
                var asGridView = WpfHelper.FindAncestorOrSelf<ISelectableGrid>(sender as DependencyObject);
                if (asGridView != null)
                {
                    UpdateViewModelSelection(asGridView);
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        private static void UpdateViewModelSelection(ISelectableGrid asGridView)
        {
            var viewModel = asGridView.DataContext as ISchematicsGridViewModel;

            if (viewModel != null)
            {
                IDisposable token = null;
                try
                {
                    // A null token means this grid already has an update running in either
                    // direction, so the work is skipped.
                    token = _tokensFactory.MakeSelectedCellsNotificationToken(asGridView);
                    if (token != null)
                    {
                        ClearAndReAddCollections(viewModel, asGridView);
                    }
                }
                catch
                {
                    // do nothing
                }
                finally
                {
                    // Disposing the token frees the grid for the next update; finally makes this
                    // happen even after an exception.
                    token?.Dispose();
                }
            }
        }

        private static void ClearAndReAddCollections(
            ISchematicsGridViewModel melradexGridViewModelBase,
            ISelectableGrid asGridView)
        {
            // The view model is always cleared first, and then rebuilt from the grid's current
            // SelectedCells.
            melradexGridViewModelBase.ClearSelected();

            // If any of the three collections is null, the view model stays cleared.
            if (melradexGridViewModelBase.SelectedCells != null
                && (melradexGridViewModelBase.SelectedItems != null
                    && melradexGridViewModelBase.SelectedRows != null))
            {
                // These handles are disposed at the end of the using block, before
                // UpdateViewModelSelection disposes the token, so anything raised on their
                // disposal runs while the grid is still blocked for ViewModelSelectedRowsChanged.
                using (var delayedCells = melradexGridViewModelBase.SelectedCells.DelayNotifications())
                using (var delayedItems = melradexGridViewModelBase.SelectedItems.DelayNotifications())
                using (var delayedRows = melradexGridViewModelBase.SelectedRows.DelayNotifications())
                {
                    HandleAddedCells(
                        asGridView,
                        asGridView.SelectedCells,
                        delayedCells,
                        delayedItems,
                        delayedRows);
                }
            }
        }

        /// <summary>
        /// Adds Selected Grid Cells to SchematicsGridViewModel DelayedCollections
        /// </summary>
        /// <param name="grid">
        /// ISelectableGrid grid from view
        /// </param>
        /// <param name="cellsList">
        /// IList of GridViewCellInfo to add
        /// </param>
        /// <param name="delayedCells">
        /// DelayedNotifyObservableCollection for SelectedCells from SchematicsGridViewModel
        /// </param>
        /// <param name="delayedItems">
        /// DelayedNotifyObservableCollection for SelectedItems from SchematicsGridViewModel
        /// </param>
        /// <param name="delayedRows">
        /// DelayedNotifyObservableCollection for SelectedRows from SchematicsGridViewModel
        /// </param>
        private static void HandleAddedCells(
            ISelectableGrid grid,
            IList<GridViewCellInfo> cellsList,
            DelayedNotifyObservableCollection<ISchematicsGridAttribute> delayedCells,
            DelayedNotifyObservableCollection<ISchematicsGridItem> delayedItems,
            DelayedNotifyObservableCollection<ISchematicsGridRow> delayedRows)
        {
            // A null or empty list leaves the collections as ClearSelected left them and does not
            // touch CurrentItem.
            if (cellsList == null
                || cellsList.Count == 0)
            {
                return;
            }


            AddCellsAndItemsAndRowsToCollections(
                grid,
                cellsList,
                delayedCells,
                delayedItems,
                delayedRows);
        }

        private static void AddCellsAndItemsAndRowsToCollections(
            ISelectableGrid grid,
            IEnumerable<GridViewCellInfo> list,
            DelayedNotifyObservableCollection<ISchematicsGridAttribute> delayedCells,
            DelayedNotifyObservableCollection<ISchematicsGridItem> delayedItems,
            DelayedNotifyObservableCollection<ISchematicsGridRow> delayedRows)
        {
            //distinct collections for more efficiency
            var distinctItems = new HashSet<ISchematicsGridItem>();
            var distinctRows = new HashSet<ISchematicsGridRow>();

            //used for setting as the "current" grid row
            ISchematicsGridRow lastRow = null;

            // Only cells in visible columns are copied to the view model.
            var filteredCells = list
                .Where(gridCell => gridCell.Column.IsVisible);

            foreach (var cell in filteredCells)
            {
                try
                {
                    // A cell that fails to map throws, the assignment is skipped, and lastRow
                    // keeps the row from the previous good cell.
                    lastRow = AddSingleItem(cell, delayedCells, delayedItems, delayedRows, distinctItems, distinctRows);
                }
                catch
                {
                }
            }

            // The row of the last visible cell becomes current, or null when none mapped; cells
            // A1, A2, B1 (rows 1, 2, 1) leave row 1 current.
            grid.CurrentItem = lastRow;
        }

        private static ISchematicsGridRow AddSingleItem(
            GridViewCellInfo cell,
            DelayedNotifyObservableCollection<ISchematicsGridAttribute> delayedCells,
            DelayedNotifyObservableCollection<ISchematicsGridItem> delayedItems,
            DelayedNotifyObservableCollection<ISchematicsGridRow> delayedRows,
            HashSet<ISchematicsGridItem> distinctItems,
            HashSet<ISchematicsGridRow> distinctRows)
        {
            ISchematicsGridRow lastRow = null;

            // Throws ArgumentException for a cell that cannot be mapped, which the caller catches.
            var added = MakeViewModelFromView(cell);

            // Every cell's attribute is added, even two cells from one row.
            delayedCells.Add(added.Attribute);

            // Null items are skipped, and each item is added once, checked through the hash set.
            if (added.Item != null && distinctItems.Add(added.Item))
            {
                delayedItems.Add(added.Item);
            }

            // Each row is added once; a row seen before is returned without being added again.
            if (distinctRows.Add(added.Row))
            {
                lastRow = added.Row;
                delayedRows.Add(added.Row);
            }
            else
            {
                // Looks up the stored row by reference, which for the same row object returns
                // added.Row.
                lastRow = distinctRows.FirstOrDefault(x => x == added.Row);
            }

            return lastRow;
        }

        /// <summary>
        /// An immutable triple of a selected cell's item, its attribute and the row it came from.
        /// </summary>
        private struct ItemAttribute
        {
            #region Fields

            private readonly ISchematicsGridItem _item;
            private readonly ISchematicsGridAttribute _attribute;
            private readonly ISchematicsGridRow _gridRow;

            #endregion Fields

            #region Constructors and Destructors

            public ItemAttribute(ISchematicsGridItem item, ISchematicsGridAttribute attribute, ISchematicsGridRow gridRow)
            {
                _item = item;
                _attribute = attribute;
                _gridRow = gridRow;
            }

            #endregion Constructors and Destructors

            #region Public Properties

            public ISchematicsGridItem Item
            {
                get { return _item; }
            }

            public ISchematicsGridAttribute Attribute
            {
                get { return _attribute; }
            }

            public ISchematicsGridRow Row
            {
                get { return _gridRow; }
            }

            #endregion Public Properties
        }

        private static ItemAttribute MakeViewModelFromView(GridViewCellInfo gridViewCell)
        {
            // The cell's item must be a row, and the row's indexer, given the column's UniqueName,
            // must return an attribute; otherwise ArgumentException is thrown. The item may still
            // be null if the attribute's Item is null.
            var gridRow = gridViewCell.Item as ISchematicsGridRow;
            ISchematicsGridItem item = null;
            if (gridRow != null)
            {
                // For a MockScopesRow this always yields a new cell, so the attribute is never
                // null here.
                var attribute = gridRow[gridViewCell.Column.UniqueName];
                if (attribute != null)
                {
                    item = attribute.Item;
                }

                if (attribute != null)
                {
                    return new ItemAttribute(item, attribute, gridRow);
                }

                throw new ArgumentException("Not ISchematicsGridCell");
            }

            throw new ArgumentException("Not ISchematicsGridRow");
        }

        private static void ViewModelSelectedRowsChanged(ISelectableGrid grid)
        {
            try
            {
                var viewModel = grid.DataContext as ISchematicsGridViewModel;
                if (viewModel != null)
                {
                    IDisposable token = null;
                    try
                    {
                        // Same token check as UpdateViewModelSelection: when a grid-driven update
                        // holds the token, the resulting row changes do not reach back into the
                        // grid.
                        token = _tokensFactory.MakeSelectedCellsNotificationToken(grid);
                        if (token != null)
                        {
                            ClearCells(grid, viewModel);
                        }
                    }
                    catch
                    {
                        // do nothing
                    }
                    finally
                    {
                        token?.Dispose();
                    }
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        private static void ClearCells(ISelectableGrid grid, ISchematicsGridViewModel melradexGridViewModelBase)
        {
            // The grid is always cleared; rows are reselected only if the view model still has
            // some.
            ClearGrid(grid);

            if (melradexGridViewModelBase.SelectedRows.Count == 0)
            {
                return;
            }


            ReAddItemsToView(melradexGridViewModelBase, grid);
        }

        private static void ClearGrid(ISelectableGrid grid)
        {
            grid.SelectedCells.Clear();
            grid.SelectedItems.Clear();
            grid.UnselectAll();

            if (grid.CurrentCell != null)
            {
                grid.CurrentCell.IsCurrent = false;
                grid.CurrentCell.IsSelected = false;
            }
        }

        private static void ReAddItemsToView(ISchematicsGridViewModel melradexGridViewModelBase, ISelectableGrid grid)
        {
            object lastItem = null;
            // Each row is cast to ISchematicsGridRow; an element of another type throws, and the
            // catch in ViewModelSelectedRowsChanged swallows it.
            foreach (ISchematicsGridRow dataGridRow in melradexGridViewModelBase.SelectedRows)
            {
                // Whole rows are selected in the grid, not single cells.
                grid.SelectedItems.Add(dataGridRow);
                lastItem = dataGridRow;
            }
            // The last row becomes both current and selected item; rows r1, r2, r3 leave r3 in
            // both, and an empty list would set both to null.
            grid.CurrentItem = lastItem;

            grid.SelectedItem = lastItem;
        }

        #endregion Methods

        /// <summary>
        /// Marks a grid as busy syncing until disposed; disposal removes the token from the factory
        /// that issued it.
        /// </summary>
        private class SelectedCellsNotificationToken : IDisposable
        {
            #region Constructors and Destructors

            public SelectedCellsNotificationToken(ISelectableGrid grid, TokensFactory factory)
            {
                this.grid = grid;
                this.factory = factory;
            }

            #endregion Constructors and Destructors

            #region Explicit Interface Methods

            public void Dispose()
            {
                factory.RemoveToken(this);
            }

            #endregion Explicit Interface Methods

            internal ISelectableGrid Grid
            {
                get
                {
                    return grid;
                }
            }

            private ISelectableGrid grid;

            private TokensFactory factory;
        }

        /// <summary>
        /// Hands out at most one live token per grid; the lock guards the shared set across
        /// callers.
        /// </summary>
        private class TokensFactory
        {
            internal void RemoveToken(SelectedCellsNotificationToken token)
            {
                lock (_syncObj)
                {
                    _tokens.Remove(token);
                }
            }

            internal IDisposable MakeSelectedCellsNotificationToken(ISelectableGrid grid)
            {
                lock (_syncObj)
                {
                    // Grids are matched by reference against the live tokens.
                    var exists = _tokens.FirstOrDefault(item => item.Grid == grid);
                    if (exists == null)
                    {
                        var token = new SelectedCellsNotificationToken(grid, this);
                        _tokens.Add(token);
                        return token;
                    }
                    // Null tells the caller an update for this grid is already in progress.
                    return null;
                }
            }

            private readonly HashSet<SelectedCellsNotificationToken> _tokens = new HashSet<SelectedCellsNotificationToken>();

            private readonly Object _syncObj = new Object();
        }
    }
}
