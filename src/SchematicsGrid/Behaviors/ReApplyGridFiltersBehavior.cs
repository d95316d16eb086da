/*
 * Lets a SearchGrid or FindItemGrid save and later restore the filter, group and sort descriptors
 * of its inner RadGridView, driven by the view model's GridFilterStatus. Setting the attached
 * property to true defers the wiring to Loaded. There, a PropertyChanged handler on an
 * ISchematicsGridViewModel data context reacts to each GridFilterStatus change, and Disposing
 * drops the saved lists. A Save status copies the grid's descriptors into static lists and clears
 * the grid; a Load status clears the grid and adds the saved descriptors back. The lists are
 * static, so every grid using the behavior shares one snapshot, and the last save wins.
 */
using Melradex.Shared.SchematicsControls.SchematicsGrid.ViewModel;
using Melradex.UI.Common.WPF.CustomControls.FindItemGrid;
using Melradex.UI.Common.WPF.CustomControls.SearchGrid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Melradex.Shared.SchematicsControls.SchematicsGrid.Behaviors
{
    public class ReApplyGridFiltersBehavior
    {
        public static readonly DependencyProperty ReApplyGridFiltersProperty = DependencyProperty.RegisterAttached(
               "ReApplyGridFilters",
               typeof(bool),
               typeof(ReApplyGridFiltersBehavior),
               new PropertyMetadata(false, OnReApplyFiltersAttached));

        /// <summary>
        /// Static and shared by all grids, so a save from one grid replaces what any other grid
        /// would load. The lists hold the descriptor objects taken from the grid; nothing here
        /// copies them.
        /// </summary>
        private static List<IFilterDescriptor> _filtersDescriptor = new List<IFilterDescriptor>();
        private static List<IGroupDescriptor> _groupsDescriptor = new List<IGroupDescriptor>();
        private static List<ISortDescriptor> _sortsDescriptor = new List<ISortDescriptor>();
        /// <summary>
        /// Filled with the groups found expanded at save time; the load path expands every group
        /// instead of reading this list.
        /// </summary>
        private static List<IGroup> _expandGroup = new List<IGroup>();

        /// <summary>
        /// The setters accept any list, including null; each Get method below makes a new list when
        /// it finds null.
        /// </summary>
        public static List<IFilterDescriptor> CurrentFiltersDescriptor
        {
            get
            {
                return _filtersDescriptor;
            }
            set
            {
                _filtersDescriptor = value;
            }
        }

        public static List<IGroupDescriptor> CurrentGroupsDescriptor
        {
            get
            {
                return _groupsDescriptor;
            }
            set
            {
                _groupsDescriptor = value;
            }
        }

        public static List<ISortDescriptor> CurrentSortsDescriptor
        {
            get
            {
                return _sortsDescriptor;
            }
            set
            {
                _sortsDescriptor = value;
            }
        }

        public static List<IGroup> CurrentExpandGroups
        {
            get
            {
                return _expandGroup;
            }
            set
            {
                _expandGroup = value;
            }
        }

        /// <summary>
        /// Unhooks Loaded on every change of the property and hooks it again only for true; the
        /// real wiring waits until the element has loaded.
        /// </summary>
        private static void OnReApplyFiltersAttached(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FrameworkElement)d).Loaded -= OnLoad;
            if ((bool)e.NewValue)
                ((FrameworkElement)d).Loaded += OnLoad;
        }

        /// <summary>
        /// Only SearchGrid and FindItemGrid are handled, and only when the data context is an
        /// ISchematicsGridViewModel at load time; otherwise nothing is wired, and the handler still
        /// removes itself.
        /// </summary>
        private static void OnLoad(object sender, RoutedEventArgs e)
        {
            var searchGrid = sender as SearchGrid;
            if (searchGrid != null)
            {
                var gridViewModel = searchGrid.DataContext as ISchematicsGridViewModel;
                if (gridViewModel != null)
                {
                    // The lambda captures the grid and reacts only to GridFilterStatus. It passes
                    // the inner Grid, whose own DataContext is read later to get the status.
                    gridViewModel.PropertyChanged += (object s, PropertyChangedEventArgs args) =>
                    {
                        if (args.PropertyName == nameof(gridViewModel.GridFilterStatus))
                        {
                            OnReApplyFiltersChanged(searchGrid.Grid);
                        }
                    };
                    // Disposing drops the shared snapshot.
                    gridViewModel.Disposing += GridUnloaded;
                }
            }
            else
            {
                var findItemGrid = sender as FindItemGrid;
                if (findItemGrid != null)
                {
                    var gridViewModel = findItemGrid.DataContext as ISchematicsGridViewModel;
                    if (gridViewModel != null)
                    {
                        gridViewModel.PropertyChanged += (object s, PropertyChangedEventArgs args) =>
                        {
                            if (args.PropertyName == nameof(gridViewModel.GridFilterStatus))
                            {
                                OnReApplyFiltersChanged(findItemGrid.Grid);
                            }
                        };
                        gridViewModel.Disposing += GridUnloaded;
                    }
                }              
            }

            ((FrameworkElement)sender).Loaded -= OnLoad;
        }

        /// <summary>
        /// The filter, group and sort lists are set to null. The next save creates new lists, and a
        /// load skips a null list.
        /// </summary>
        private static void GridUnloaded(object sender, EventArgs e)
        {
            CurrentFiltersDescriptor = null;
            CurrentGroupsDescriptor = null;
            CurrentSortsDescriptor = null;
        }

        public static void SetReApplyGridFilters(UIElement element, bool value)
        {
            element.SetValue(ReApplyGridFiltersProperty, value);
        }

        public static bool GetReApplyGridFilters(UIElement element)
        {
            return (bool)element.GetValue(ReApplyGridFiltersProperty);
        }

        /// <summary>
        /// Reads the status from the RadGridView's own DataContext, so the inner grid must inherit
        /// the same view model; if it is not a RadGridView or is not bound to such a view model,
        /// nothing happens.
        /// </summary>
        private static void OnReApplyFiltersChanged(DependencyObject d)
        {
            var asGrid = d as RadGridView;
            if (asGrid != null)
            {
                var gridViewModel = asGrid.DataContext as ISchematicsGridViewModel;
                if (gridViewModel != null)
                {
                    ReapplyGridFilters(asGrid, gridViewModel.GridFilterStatus);
                }
            }
        }

        /// <summary>
        /// Save takes a snapshot and then clears the grid so it shows unfiltered, ungrouped and
        /// unsorted data. Load clears the grid too, then adds the saved descriptors, so a repeated
        /// load does not add them twice. Any other status does nothing.
        /// </summary>
        private static void ReapplyGridFilters(RadGridView asGrid, ApplyFiltersStatus status)
        {
            switch (status)
            {
                case ApplyFiltersStatus.Save:
                    {
                        // The saves must run before the clears, because each Get method copies
                        // from the grid's live collections.
                        SaveGridFilters(asGrid);
                        SaveGridGroups(asGrid);
                        SaveGridSorts(asGrid);
                        ClearFilters(asGrid);
                        ClearGroups(asGrid);
                        ClearSorts(asGrid);
                        break;
                    }
                case ApplyFiltersStatus.Load:
                    {
                        ClearFilters(asGrid);
                        ClearGroups(asGrid);
                        ClearSorts(asGrid);
                        LoadGridFilters(asGrid);
                        LoadGridGroups(asGrid);
                        LoadGridSorts(asGrid);
                        break;
                    }
            }

        }

        private static void ClearFilters(RadGridView asGrid)
        {
            asGrid.FilterDescriptors.Clear();
        }

        private static void ClearGroups(RadGridView asGrid)
        {
            asGrid.GroupDescriptors.Clear();
        }

        private static void ClearSorts(RadGridView asGrid)
        {
            asGrid.SortDescriptors.Clear();
        }

        /// <summary>
        /// Null-guard wrappers around the Get methods, which do the copying.
        /// </summary>
        private static void SaveGridFilters(GridViewDataControl asGrid)
        {
            if (asGrid != null)
            {
                GetGridFilters(asGrid);
            }
        }

        private static void SaveGridGroups(GridViewDataControl asGrid)
        {
            if (asGrid != null)
            {
                GetGridGroups(asGrid);
            }
        }

        private static void SaveGridSorts(GridViewDataControl asGrid)
        {
            if (asGrid != null)
            {
                GetGridSorts(asGrid);
            }
        }

        /// <summary>
        /// Adds each saved filter in saved order. Any exception is swallowed, so a failure part way
        /// leaves the filters added before it in place.
        /// </summary>
        private static void LoadGridFilters(RadGridView asGrid)
        {
            try
            {
                if (CurrentFiltersDescriptor != null)
                {
                    foreach (var item in CurrentFiltersDescriptor)
                    {
                        asGrid.FilterDescriptors.Add(item);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// After the groups are added back, all groups are expanded, whatever state they had at
        /// save time.
        /// </summary>
        private static void LoadGridGroups(RadGridView asGrid)
        {
            try
            {
                if (CurrentGroupsDescriptor != null)
                {
                    foreach (var item in CurrentGroupsDescriptor)
                    {
                        asGrid.GroupDescriptors.Add(item);
                    }
                }
                asGrid.ExpandAllGroups();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Expands each saved group in turn; errors are ignored as in the other load steps.
        /// </summary>
        private static void LoadExpandGroups(RadGridView asGrid)
        {
            try
            {
                if (CurrentExpandGroups != null)
                {
                    foreach (var item in CurrentExpandGroups)
                    {
                        asGrid.ExpandGroup(item);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sorts are added back in saved order, so the first saved descriptor stays the primary
        /// sort.
        /// </summary>
        private static void LoadGridSorts(RadGridView asGrid)
        {
            try
            {
                if (CurrentSortsDescriptor != null)
                {
                    foreach (var item in CurrentSortsDescriptor)
                    {
                        asGrid.SortDescriptors.Add(item);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the existing list or creates one when it is null after Disposing. The reset
        /// happens before the null-grid check, so a null grid leaves an empty snapshot. Null
        /// descriptors are skipped. Example: two filters on the grid give a list of two, and a
        /// later save with no filters empties it.
        /// </summary>
        private static void GetGridFilters(GridViewDataControl gridData)
        {
            try
            {

                if (CurrentFiltersDescriptor == null)
                {
                    CurrentFiltersDescriptor = new List<IFilterDescriptor>();
                }
                else
                {
                    CurrentFiltersDescriptor.Clear();
                }

                if (gridData == null)
                {
                    return;
                }

                foreach (var item in gridData.FilterDescriptors)
                {
                    if (item != null)
                    {
                        CurrentFiltersDescriptor.Add(item);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Follows the same reset-then-copy pattern as the filters, then records which groups are
        /// expanded.
        /// </summary>
        private static void GetGridGroups(GridViewDataControl gridData)
        {
            try
            {
                if (CurrentGroupsDescriptor == null)
                {
                    CurrentGroupsDescriptor = new List<IGroupDescriptor>();
                }
                else
                {
                    CurrentGroupsDescriptor.Clear();
                }

                if (gridData == null)
                {
                    return;
                }

                foreach (var item in gridData.GroupDescriptors)
                {
                    if (item != null)
                    {
                        CurrentGroupsDescriptor.Add(item);
                    }
                }

                GetExpandGroups(gridData);
            }
            catch (Exception)
            {
            }
        }

        private static void GetExpandGroups(GridViewDataControl gridData)
        {
            try
            {
                if (CurrentExpandGroups == null)
                {
                    CurrentExpandGroups = new List<IGroup>();
                }
                else
                {
                    CurrentExpandGroups.Clear();
                }

                // Only groups listed directly in Items.Groups are checked. A group is kept only if
                // the grid reports it expanded and it is an IGroup.
                if (gridData.Items == null || gridData.Items.Groups == null)
                {
                    return;
                }

                foreach (var item in gridData.Items.Groups)
                {
                    if (item != null)
                    {
                        if (gridData.IsExpanded(item))
                        {
                            var groupItem = item as IGroup;
                            if (groupItem != null)
                            {
                                CurrentExpandGroups.Add(groupItem);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Follows the same pattern as the filters, but the early return is guarded on
        /// SortDescriptors being null rather than on the grid.
        /// </summary>
        private static void GetGridSorts(GridViewDataControl gridData)
        {
            try
            {
                if (CurrentSortsDescriptor == null)
                {
                    CurrentSortsDescriptor = new List<ISortDescriptor>();
                }
                else
                {
                    CurrentSortsDescriptor.Clear();
                }

                if (gridData.SortDescriptors == null)
                {
                    return;
                }

                foreach (var item in gridData.SortDescriptors)
                {
                    if (item != null)
                    {
                        CurrentSortsDescriptor.Add(item);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
