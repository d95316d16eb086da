/*
 * Attaching the boolean to a SearchGrid, FindItemGrid or SchematicsGridView arms handlers that run
 * on the element's first Loaded and subscribe to its ISchematicsGridViewModel data context, if it
 * has one. When that view model raises PropertyChanged for FilterAllRows, the element's inner
 * RadGridView gets a pair of EmptyTableFilterDescriptor entries on its first column if the flag is
 * true. If the flag is false, the grid loses all such entries. For a FindItemGrid, the inner
 * grid's own Loaded event and each QueryId change also clear column filters, filter descriptors
 * and group descriptors. Each Loaded handler detaches itself after one run, and Unloaded detaches
 * whichever handlers are still attached.
 */
using System.Linq;
using System.Windows;
using Melradex.Shared.SchematicsControls.SchematicsGrid.View;
using Melradex.Shared.SchematicsControls.SchematicsGrid.ViewModel;
using Melradex.UI.Common.WPF.CustomControls.FindItemGrid;
using Melradex.UI.Common.WPF.CustomControls.SearchGrid;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace Melradex.Shared.SchematicsControls.SchematicsGrid.Behaviors
{
    /// <summary>
    /// The remove empty table row behavior.
    /// </summary>
    public static class RemoveEmptyTableRowBehavior
    {
        /// <summary>
        ///     The remove empty table row behavior property.
        /// </summary>
        public static readonly DependencyProperty RemoveEmptyTableRowBehaviorProperty =
            DependencyProperty.RegisterAttached("RemoveEmptyTableRowBehavior", typeof(bool), typeof(RemoveEmptyTableRowBehavior), new PropertyMetadata(false, OnRemoveEmptyTableRowAttached));

        /// <summary>
        ///     Sets remove empty table row behavior value
        /// </summary>
        /// <param name="element">
        ///     The element.
        /// </param>
        public static void SetRemoveEmptyTableRowBehavior(DependencyObject element, bool value)
        {
            // A null element is ignored rather than throwing, so no change callback runs for it.
            if (element == null)
            {
                return;
            }
            element.SetValue(RemoveEmptyTableRowBehaviorProperty, value);
        }

        /// <summary>
        ///     The get remove empty table row behavior.
        /// </summary>
        /// <param name="element">
        ///     The element.
        /// </param>
        /// <returns>
        ///     The <see cref="bool" />.
        /// </returns>
        public static bool GetRemoveEmptyTableRowBehavior(DependencyObject element)
        {
            // Null reads as disabled, which matches the property's registered default of false.
            if (element == null)
            {
                return false;
            }
            return (bool)element.GetValue(RemoveEmptyTableRowBehaviorProperty);
        }

        /// <summary>
        ///     The remove empty table row behavior attached.
        /// </summary>
        /// <param name="d">
        ///     The d.
        /// </param>
        /// <param name="e">
        ///     The e.
        /// </param>
        private static void OnRemoveEmptyTableRowAttached(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Every change first removes the Loaded/Unloaded pair, so true adds it once and false
            // leaves it off. Elements of any other type are ignored.
            var enabled = (bool)e.NewValue;
            // The type tests run in this order and an element takes only the first branch it
            // matches.
            if (d is SearchGrid searchGrid)
            {
                searchGrid.Loaded -= SearchGridLoaded;
                searchGrid.Unloaded -= SearchGridUnloaded;
                if (enabled)
                {
                    searchGrid.Loaded += SearchGridLoaded;
                    searchGrid.Unloaded += SearchGridUnloaded;
                }
            }
            else if (d is FindItemGrid findItemGrid)
            {
                findItemGrid.Loaded -= FindItemLoaded;
                findItemGrid.Unloaded -= FindItemUnloaded;
                if (enabled)
                {
                    findItemGrid.Loaded += FindItemLoaded;
                    findItemGrid.Unloaded += FindItemUnloaded;
                }
            }
            else if (d is SchematicsGridView schematicsGridView)
            {
                schematicsGridView.Loaded -= SchematicsGridLoaded;
                schematicsGridView.Unloaded -= SchematicsGridUnloaded;
                if (enabled)
                {
                    schematicsGridView.Loaded += SchematicsGridLoaded;
                    schematicsGridView.Unloaded += SchematicsGridUnloaded;
                }
            }
        }

        /// <summary>
        /// After this runs, a later Loaded on the same element does nothing until the attached
        /// value actually changes again, since setting the same value raises no change callback.
        /// </summary>
        private static void SchematicsGridUnloaded(object sender, RoutedEventArgs e)
        {
            if (sender is SchematicsGridView schematicsGridView)
            {
                schematicsGridView.Loaded -= SchematicsGridLoaded;
                schematicsGridView.Unloaded -= SchematicsGridUnloaded;
            }
        }

        private static void FindItemUnloaded(object sender, RoutedEventArgs e)
        {
            if (sender is FindItemGrid findItemView)
            {
                if (findItemView.Grid != null)
                {
                    // This removes the LoadGrid subscription that FindItemLoaded made, provided
                    // Grid is still set at unload time.
                    findItemView.Grid.Loaded -= LoadGrid;
                }
                findItemView.Loaded -= FindItemLoaded;
                findItemView.Unloaded -= FindItemUnloaded;
            }
        }

        /// <summary>
        /// This runs each time the inner grid loads while subscribed, and wipes all of its
        /// filtering and grouping, including any empty-table descriptors.
        /// </summary>
        private static void LoadGrid(object sender, RoutedEventArgs e)
        {
            if (sender is RadGridView radGridView)
            {
                ClearAllFilters(radGridView);
            }
        }

        private static void SearchGridUnloaded(object sender, RoutedEventArgs e)
        {
            if (sender is SearchGrid searchGridView)
            {
                searchGridView.Loaded -= SearchGridLoaded;
                searchGridView.Unloaded -= SearchGridUnloaded;
            }
        }

        /// <summary>
        ///     The find item loaded.
        /// </summary>
        /// <param name="d">
        ///     The d.
        /// </param>
        /// <param name="e">
        ///     The e.
        /// </param>
        private static void FindItemLoaded(object d, RoutedEventArgs e)
        {
            if (d is FindItemGrid asFindItemView)
            {
                if (asFindItemView.Grid != null)
                {
                    // Only a Grid present at this moment is subscribed; a Grid assigned later
                    // never gets LoadGrid.
                    asFindItemView.Grid.Loaded += LoadGrid;
                }
                // Only Loaded is detached here, so Unloaded stays attached and FindItemUnloaded
                // can later undo the LoadGrid subscription.
                asFindItemView.Loaded -= FindItemLoaded;
                // A data context of another type, or one assigned after this load, gets no
                // subscription.
                if (asFindItemView.DataContext is ISchematicsGridViewModel asViewModel)
                {
                    // The handler reads asFindItemView.Grid each time the event fires, so it acts
                    // on whatever grid is current then.
                    asViewModel.PropertyChanged += (sender, args) =>
                    {
                        if (args.PropertyName == nameof(ISchematicsGridViewModel.FilterAllRows))
                        {
                            OnFilterAllRowsChanged(asViewModel, asFindItemView.Grid);
                        }
                        if (args.PropertyName == nameof(ISchematicsGridViewModel.QueryId))
                        {
                            // Each new query resets all filtering and grouping on the grid, not
                            // only the empty-table pair.
                            OnQueryIdChanged(asFindItemView.Grid);
                        }
                    };
                }
            }
        }

        private static void OnQueryIdChanged(RadGridView radGridView)
        {
            ClearAllFilters(radGridView);
        }

        /// <summary>
        /// A null grid is skipped. Column filters are cleared first, then every filter descriptor
        /// and every group descriptor.
        /// </summary>
        private static void ClearAllFilters(RadGridView radGridView)
        {
            if (radGridView != null)
            {
                foreach (var column in radGridView.Columns)
                {
                    // Only columns whose ColumnFilterDescriptor is active are cleared; the others
                    // are left as they are.
                    if (column.ColumnFilterDescriptor.IsActive)
                    {
                        column.ClearFilters();
                    }
                }
                // This also drops any EmptyTableFilterDescriptor entries, so the pair stays gone
                // even while FilterAllRows is still true, until that property is raised again.
                radGridView.FilterDescriptors.Clear();
                radGridView.GroupDescriptors.Clear();
            }
        }

        /// <summary>
        /// The current flag is read from the view model rather than from the event. For example,
        /// true leads to AddFilterToGrid replacing the pair, and false leads to ClearFilters
        /// removing it.
        /// </summary>
        private static void OnFilterAllRowsChanged(ISchematicsGridViewModel viewModel, RadGridView grid)
        {
            if (viewModel.FilterAllRows)
            {
                AddFilterToGrid(grid);
            }
            else
            {
                ClearFilters(grid);
            }
        }

        private static void SearchGridLoaded(object d, RoutedEventArgs e)
        {
            if (d is SearchGrid searchGrid)
            {
                // Like the other Loaded handlers, this detaches itself, so the view-model
                // subscription below is made once per Loaded handler attachment.
                searchGrid.Loaded -= SearchGridLoaded;
                if (searchGrid.DataContext is ISchematicsGridViewModel asViewModel)
                {
                    // For a SearchGrid only FilterAllRows is observed, and QueryId changes leave
                    // the grid's filters alone.
                    asViewModel.PropertyChanged += (sender, args) =>
                    {
                        if (args.PropertyName == nameof(ISchematicsGridViewModel.FilterAllRows))
                        {
                            OnFilterAllRowsChanged(asViewModel, searchGrid.Grid);
                        }
                    };
                }
            }
        }

        private static void SchematicsGridLoaded(object d, RoutedEventArgs e)
        {
            if (d is SchematicsGridView schematicsGridView)
            {
                schematicsGridView.Loaded -= SchematicsGridLoaded;
                if (schematicsGridView.DataContext is ISchematicsGridViewModel asViewModel)
                {
                    // A SchematicsGridView behaves like a SearchGrid: only FilterAllRows changes
                    // are handled, with no QueryId reset and no handler on the inner grid's Loaded
                    // event.
                    asViewModel.PropertyChanged += (sender, args) =>
                    {
                        if (args.PropertyName == nameof(ISchematicsGridViewModel.FilterAllRows))
                        {
                            OnFilterAllRowsChanged(asViewModel, schematicsGridView.Grid);
                        }
                    };
                }
            }
        }

        /// <summary>
        ///     The clear filters.
        /// </summary>
        /// <param name="radGridView">
        ///     The rad grid view.
        /// </param>
        private static void ClearFilters(FrameworkElement radGridView)
        {
            // Anything that is not a RadGridView, null included, is ignored.
            if (radGridView is RadGridView grid)
            {
                // ToArray takes a snapshot of the matching descriptors before any removal, because
                // removing items while the lazy OfType query is still enumerating the same
                // collection would break the enumeration. Descriptors of other types stay in
                // place.
                foreach (EmptyTableFilterDescriptor filter in grid.FilterDescriptors.OfType<EmptyTableFilterDescriptor>().ToArray())
                {
                    grid.FilterDescriptors.Remove(filter);
                }
            }
        }

        /// <summary>
        ///     The add filter to grid.
        /// </summary>
        /// <param name="radGridView">
        ///     The rad grid view.
        /// </param>
        private static void AddFilterToGrid(RadGridView radGridView)
        {
            // A missing grid, or one with no columns, gets no filter, and ClearFilters is then
            // skipped too.
            var firstColumn = radGridView?.Columns.OfType<GridViewColumn>().FirstOrDefault();
            if (firstColumn != null)
            {
                // Removing earlier pairs first means repeated true notifications replace the pair
                // instead of stacking more copies.
                ClearFilters(radGridView);
                // Both descriptors use the first column's UniqueName and a null value and differ
                // only in operator, IsNotNull here and IsNull next.
                radGridView.FilterDescriptors.Add(new EmptyTableFilterDescriptor(firstColumn.UniqueName, FilterOperator.IsNotNull, null));
                radGridView.FilterDescriptors.Add(new EmptyTableFilterDescriptor(firstColumn.UniqueName, FilterOperator.IsNull, null));
            }
        }
    }
}
