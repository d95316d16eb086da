// Stand-in for the vendor's grid suite: plain controls and event arguments with the members the
// library reads; they do no layout, paging or selection of their own.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class RadGridView : GridViewDataControl
    {
        public ObservableCollection<GridViewColumn> Columns { get; } = new ObservableCollection<GridViewColumn>();

        public IList<GridViewCellInfo> SelectedCells { get; } = new List<GridViewCellInfo>();

        /// <summary>
        /// This does nothing in this stub, whereas the vendor's RadGridView.ExpandAllGroups expands
        /// every group in the grid.
        /// </summary>
        public void ExpandAllGroups()
        {
        }

        /// <summary>
        /// This does nothing in this stub, whereas the vendor's ExpandGroup expands the given
        /// group.
        /// </summary>
        public void ExpandGroup(IGroup group)
        {
        }
    }

    public class ColumnFilterDescriptor
    {
        public bool IsActive { get; set; }
    }

    public class GridViewColumn
    {
        public string UniqueName { get; set; }

        public object Header { get; set; }

        public int DisplayIndex { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsVisible { get; set; } = true;

        public string FilterMemberPath { get; set; }

        public Type FilterMemberType { get; set; }

        public IFilteringControl FilteringControl { get; set; }

        public ColumnFilterDescriptor ColumnFilterDescriptor { get; } = new ColumnFilterDescriptor();

        public void ClearFilters()
        {
            ColumnFilterDescriptor.IsActive = false;
        }
    }

    public class GridViewBoundColumnBase : GridViewColumn
    {
        public Binding DataMemberBinding { get; set; }
    }

    public interface IFilteringControl
    {
    }

    public class GridViewAutoGeneratingColumnEventArgs : EventArgs
    {
        public ItemPropertyInfo ItemPropertyInfo { get; set; }

        public GridViewColumn Column { get; set; }
    }

    public class PageIndexChangingEventArgs : CancelEventArgs
    {
        public int NewPageIndex { get; set; }
    }

    public class RadDataPager : Control
    {
        /// <summary>
        /// This is never raised in this stub. The vendor's RadDataPager raises it before changing
        /// page and lets a handler cancel the change.
        /// </summary>
        public event EventHandler<PageIndexChangingEventArgs> PageIndexChanging;
    }

    public static class ParentOfTypeExtensions
    {
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (var parent = VisualTreeHelper.GetParent(element); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public enum GridViewSelectionUnit
    {
        FullRow,
        Cell,
        Mixed
    }

    public class GridViewItemCollection : ObservableCollection<object>
    {
        public IEnumerable<object> Groups { get; } = new List<object>();
    }

    public class GridViewDataControl : Control
    {
        public ObservableCollection<IFilterDescriptor> FilterDescriptors { get; } = new ObservableCollection<IFilterDescriptor>();

        public ObservableCollection<IGroupDescriptor> GroupDescriptors { get; } = new ObservableCollection<IGroupDescriptor>();

        public ObservableCollection<ISortDescriptor> SortDescriptors { get; } = new ObservableCollection<ISortDescriptor>();

        public GridViewItemCollection Items { get; } = new GridViewItemCollection();

        /// <summary>
        /// This always returns false in this stub, whereas the vendor's IsExpanded reports whether
        /// the given group is expanded.
        /// </summary>
        public bool IsExpanded(object group)
        {
            return false;
        }
    }

    public class GridViewCell : Control
    {
        public GridViewColumn Column { get; set; }

        public bool IsCurrent { get; set; }

        public bool IsSelected { get; set; }
    }

    public class GridViewCellInfo
    {
        public GridViewCellInfo(GridViewCell cell)
        {
            Column = cell.Column;
            Item = cell.DataContext;
        }

        public GridViewColumn Column { get; }

        public object Item { get; }
    }

    public class GridViewSelectedCellsChangedEventArgs : EventArgs
    {
    }
}

namespace Telerik.Windows.Controls.DragDrop
{
    public static class RadDragAndDropManager
    {
        private static readonly DependencyProperty AllowDropProperty =
            DependencyProperty.RegisterAttached("AllowDrop", typeof(bool), typeof(RadDragAndDropManager), new PropertyMetadata(false));

        public static void SetAllowDrop(DependencyObject element, bool value)
        {
            element.SetValue(AllowDropProperty, value);
        }
    }
}
