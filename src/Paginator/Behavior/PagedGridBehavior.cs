/*
 * Switching the attached boolean on for a FrameworkElement hooks its Loaded and Unloaded events.
 * On load, the first SearchGrid found under the element gets a DistinctValuesLoading handler. That
 * handler asks the grid's DataContext, when it is an IPaginatedGridViewModel, for the distinct
 * values of the requested column. Unload removes that handler again. The private converters map
 * Telerik filter, logic and sort enums to Melradex ones, with a fallback value for anything not
 * listed.
 */
using System.Linq;
using System.Windows;
using Melradex.Services.Contracts.Contracts;
using Melradex.Services.Contracts.Query;
using Melradex.Shared.SchematicsControls.Paginator.Interfaces;
using Melradex.Shared.SchematicsControls.SchematicsGrid.ViewModel;
using Melradex.UI.Common.WPF.CustomControls;
using Melradex.UI.Common.WPF.CustomControls.FilterControl.MelradexFilterControl.Events;
using Melradex.UI.Common.WPF.CustomControls.SearchGrid;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace Melradex.Shared.SchematicsControls.Paginator.Behavior
{
    public static class PagedGridBehavior
    {
        /// <summary>
        /// Defaults to false, and every change of value runs OnPagedGridBehaviorAttached.
        /// </summary>
        public static readonly DependencyProperty PagedGridBehaviorProperty = DependencyProperty.RegisterAttached(
            "PagedGridBehavior",
            typeof(bool),
            typeof(PagedGridBehavior),
            new PropertyMetadata(false, OnPagedGridBehaviorAttached));


        /// <summary>
        /// Every change detaches the hooks first, so true attaches them once and false leaves them
        /// off.
        /// </summary>
        private static void OnPagedGridBehaviorAttached(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Loaded and Unloaded exist only on FrameworkElement, so any other target is ignored
            // and the property does nothing.
            var frameworkElement = d as FrameworkElement;
            if (frameworkElement != null)
            {
                frameworkElement.Loaded -= GridLoaded;
                frameworkElement.Unloaded -= GridUnloaded;
                if ((bool)e.NewValue)
                {
                    frameworkElement.Loaded += GridLoaded;
                    frameworkElement.Unloaded += GridUnloaded;
                }
            }
        }

        private static void GridUnloaded(object sender, RoutedEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                // Stays hooked, so every unload after a reload detaches again.
                var grid = WpfHelper.GetChildOfType<SearchGrid>(frameworkElement);
                // If no SearchGrid exists below the element at this point, nothing is detached.
                if (grid != null)
                {
                    grid.DistinctValuesLoading -= GridViewDistinctValuesLoading;
                }
            }
        }

        private static void GridLoaded(object sender, RoutedEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement != null)
            {
                // Stays hooked, so a reload (for example after switching tabs) subscribes the grid
                // again; unsubscribing first keeps a second Loaded from subscribing it twice.
                var grid = WpfHelper.GetChildOfType<SearchGrid>(frameworkElement);
                // If the SearchGrid is not yet in the tree when Loaded fires, nothing is
                // subscribed until the next Loaded.
                if (grid != null)
                {
                    grid.DistinctValuesLoading -= GridViewDistinctValuesLoading;
                    grid.DistinctValuesLoading += GridViewDistinctValuesLoading;
                }
            }
        }

        /// <summary>
        /// Fills the grid's distinct-value list from the view model. It only does so when the
        /// sender is a FrameworkElement, its DataContext is an IPaginatedGridViewModel, a column is
        /// present and the view model returns non-null values. In every other case
        /// e.DistinctValueItems is left as it was.
        /// </summary>
        private static void GridViewDistinctValuesLoading(object sender, SearchGridViewDistinctValuesLoadingEventArgs e)
        {
            var asFrameworkElem = sender as FrameworkElement;
            if (asFrameworkElem != null)
            {
                IPaginatedGridViewModel asVm = null;
                // DataContext is read through Dispatcher.Invoke, which blocks until the read runs
                // on the element's own thread, so the handler can be raised from another thread.
                asFrameworkElem.Dispatcher.Invoke(() => asVm = asFrameworkElem.DataContext as IPaginatedGridViewModel);
                if (asVm != null)
                {
                    // Only the first entry of e.Column is used, and the view model receives that
                    // column's UniqueName.
                    var gridViewColumn = e.Column.FirstOrDefault();
                    if (gridViewColumn != null)
                    {
                        var values = asVm.GetDistictValuesForColumn(gridViewColumn.UniqueName);
                        if (values != null)
                            e.DistinctValueItems = values;
                    }
                }
            }
        }

        /// <summary>
        /// Setter paired with GetPagedGridBehavior so the property can be set from XAML.
        /// </summary>
        public static void SetPagedGridBehavior(UIElement element, bool value)
        {
            element.SetValue(PagedGridBehaviorProperty, value);
        }

        public static bool GetPagedGridBehavior(UIElement element)
        {
            return (bool)element.GetValue(PagedGridBehaviorProperty);
        }

        /// <summary>
        /// Or and And map to their namesakes; any other value yields Invalid.
        /// </summary>
        private static MelradexFilterCompositionLogicalOperator ConvertTelerikToMelradexLogicalOperator(FilterCompositionLogicalOperator logicalOperator)
        {
            switch (logicalOperator)
            {
                case FilterCompositionLogicalOperator.Or:
                    return MelradexFilterCompositionLogicalOperator.Or;
                case FilterCompositionLogicalOperator.And:
                    return MelradexFilterCompositionLogicalOperator.And;
                default:
                    {
                        return MelradexFilterCompositionLogicalOperator.Invalid;
                    }
            }
        }

        /// <summary>
        /// Maps each of the eleven listed operators name for name; any operator not listed yields
        /// Invalid.
        /// </summary>
        private static MelradexFilterOperator ConvertTelerikToMelradexFilterOperator(FilterOperator telerikOperator)
        {
            switch (telerikOperator)
            {
                case FilterOperator.IsNotNull:
                    return MelradexFilterOperator.IsNotNull;
                case FilterOperator.IsNull:
                    return MelradexFilterOperator.IsNull;
                case FilterOperator.IsNotEqualTo:
                    return MelradexFilterOperator.IsNotEqualTo;
                case FilterOperator.IsLessThanOrEqualTo:
                    return MelradexFilterOperator.IsLessThanOrEqualTo;
                case FilterOperator.IsLessThan:
                    return MelradexFilterOperator.IsLessThan;
                case FilterOperator.IsGreaterThanOrEqualTo:
                    return MelradexFilterOperator.IsGreaterThanOrEqualTo;
                case FilterOperator.IsEqualTo:
                    return MelradexFilterOperator.IsEqualTo;
                case FilterOperator.IsGreaterThan:
                    return MelradexFilterOperator.IsGreaterThan;
                case FilterOperator.Contains:
                    return MelradexFilterOperator.Contains;
                case FilterOperator.DoesNotContain:
                    return MelradexFilterOperator.DoesNotContain;
                case FilterOperator.EndsWith:
                    return MelradexFilterOperator.EndsWith;
                default:
                    {
                        return MelradexFilterOperator.Invalid;
                    }
            }
        }


        /// <summary>
        /// Ascending and Descending map to the sorted options; None and any unlisted state both
        /// yield Unsorted.
        /// </summary>
        private static SortOptions ConvertTelerikToMelradexSortState(SortingState newSortingState)
        {
            switch (newSortingState)
            {
                case SortingState.None:
                    return SortOptions.Unsorted;
                case SortingState.Ascending:
                    return SortOptions.SortedAscending;
                case SortingState.Descending:
                    return SortOptions.SortedDescending;
                default:
                    return SortOptions.Unsorted;
            }
        }
    }

}
