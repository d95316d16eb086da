// Stand-in for the maker's UI library: the search grid control and its parts. They hold the
// settings that the schematics grid view hands them and raise no events of their own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Melradex.UI.Common.WPF.CustomControls.FilterControl.MelradexFilterControl.Events;
using Melradex.UI.Common.WPF.CustomControls.Footer;
using Melradex.UI.Common.WPF.CustomControls.FreeSearchGrid;
using Melradex.UI.Common.WPF.CustomControls.SearchGrid.Columns;
using Melradex.UI.Common.WPF.CustomControls.SearchGrid.Events;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

namespace Melradex.UI.Common.WPF.CustomControls.SearchGrid
{
    public class SearchGrid : UserControl
    {
        public static readonly DependencyProperty SelectedCellsCountProperty =
            DependencyProperty.Register("SelectedCellsCount", typeof(int), typeof(SearchGrid), new PropertyMetadata(0));

        public RadGridView Grid { get; } = new RadGridView();

        public FreeSearchControl Search { get; } = new FreeSearchControl();

        public GridColumnConverter ColumnConverter { get; set; }
        public Visibility RowIndicatorVisibility { get; set; }
        public string SearchFreeControlText { get; set; }
        public string DisplayingRowsText { get; set; }
        public string SelectedCellsText { get; set; }
        public string SearchFilterText { get; set; }
        public string ShowRowText { get; set; }
        public string CancelButtonText { get; set; }
        public string FilterButtonText { get; set; }
        public string AddButtonFilterText { get; set; }
        public string RemoveButtonFilterText { get; set; }
        public string SelectAllText { get; set; }
        public int FooterRowsPerPage { get; set; }
        public string FooterRowsPerPageText { get; set; }
        public Visibility FooterRowsPerPageVisibility { get; set; }
        public Visibility FooterFoundRowsTextVisibility { get; set; }
        public Visibility FooterFoundRowsTextVisibilityCount { get; set; }
        public SelectionDisplay DisplaySelectedMode { get; set; }
        public bool IsReadOnly { get; set; }
        public SelectionMode SelectionMode { get; set; }
        public bool AutoGenerateColumns { get; set; }
        public GridViewSelectionUnit SelectionUnit { get; set; }
        public IFilteringControl ExtendedFilterControl { get; set; }
        public object SearchGridMacroKey1 { get; set; }
        public object SearchGridMacroVal1 { get; set; }
        public object SearchGridMacroKey2 { get; set; }
        public object SearchGridMacroVal2 { get; set; }
        public object SearchGridMacroKey3 { get; set; }
        public object SearchGridMacroVal3 { get; set; }
        public object SearchGridMacroKey4 { get; set; }
        public object SearchGridMacroVal4 { get; set; }
        public bool IsCalculatedPages { get; set; }
        public SearchModeEnum SearchModeValue { get; set; }
        public Visibility SearchModeVisibility { get; set; }
        public bool SearchModeIsEnabled { get; set; }
        public int RoundDecimalFilterTo { get; set; }
        public bool IsDistinctValuesProgressEnabled { get; set; }

        public event EventHandler<GridEditingEventArgs> GridEditActivated;
        public event EventHandler<SearchGridViewFilterArgs> Filtered;
        public event EventHandler<SearchGridViewGroupArgs> Grouped;
        public event EventHandler<SearchGridViewSortArgs> Sorted;
        public event EventHandler<SearchGridViewDistinctValuesLoadingEventArgs> DistinctValuesLoading;
        public event EventHandler<GridViewAutoGeneratingColumnEventArgs> AutoGeneratingColumns;
    }
}

namespace Melradex.UI.Common.WPF.CustomControls.SearchGrid.ViewInterfaces
{
    public interface ISelectableGrid
    {
        object DataContext { get; }
        IList<GridViewCellInfo> SelectedCells { get; }
        IList<object> SelectedItems { get; }
        object SelectedItem { get; set; }
        object CurrentItem { get; set; }
        GridViewCell CurrentCell { get; }

        void UnselectAll();

        event EventHandler<GridViewSelectedCellsChangedEventArgs> SelectedCellsChanged;
        event MouseButtonEventHandler MouseRightButtonUp;
        event MouseButtonEventHandler MouseLeftUp;
        event RoutedEventHandler MouseHover;
        event MouseEventHandler MouseEnter;
        event MouseEventHandler MouseLeave;
        event EventHandler<SearchGridViewFilterArgs> Filtered;
    }
}

namespace Melradex.UI.Common.WPF.CustomControls.SearchGrid.Columns
{
    public class GridColumnConverter
    {
        public virtual GridViewColumn MakeGridColumn(SearchGrid grid, PropertyDescriptor descriptor, GridViewColumn generated)
        {
            return new GridViewBoundColumnBase { Header = descriptor.DisplayName, DataMemberBinding = new Binding(descriptor.Name) };
        }
    }
}

namespace Melradex.UI.Common.WPF.CustomControls.SearchGrid.Events
{
    public class GridEditingEventArgs : EventArgs
    {
    }
}

namespace Melradex.UI.Common.WPF.CustomControls.FreeSearchGrid
{
    public class FreeSearchControl : UserControl
    {
        public SearchModeEnum SearchModeValue { get; set; }

        public void FreeSearchControlFocus()
        {
            Focus();
        }
    }
}

namespace Melradex.UI.Common.WPF.CustomControls.FindItemGrid
{
    public class FindItemGrid : UserControl
    {
        public RadGridView Grid { get; } = new RadGridView();
    }
}

namespace Melradex.UI.Common.WPF.CustomControls.Footer
{
    public enum SelectionDisplay
    {
        Cells,
        Items,
        Rows
    }
}

namespace Melradex.UI.Common.WPF.CustomControls.FilterControl.MelradexFilterControl
{
    public class MelradexFilterControl : UserControl, IFilteringControl
    {
        public int RoundDecimalFilterTo { get; set; }
    }
}

namespace Melradex.UI.Common.WPF.CustomControls.FilterControl.MelradexFilterControl.Events
{
    public class SearchGridViewFilterArgs : EventArgs
    {
    }

    public class SearchGridViewGroupArgs : EventArgs
    {
    }

    public class SearchGridViewSortArgs : EventArgs
    {
    }

    public class SearchGridViewDistinctValuesLoadingEventArgs : EventArgs
    {
        public IEnumerable<GridViewColumn> Column { get; set; }

        public IEnumerable DistinctValueItems { get; set; }
    }
}
