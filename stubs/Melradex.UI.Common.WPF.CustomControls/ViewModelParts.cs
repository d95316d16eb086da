// Stand-in for the maker's UI library: the non-visual parts that view models use.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Melradex.UI.Common.WPF.CustomControls.FreeSearchGrid
{
    public enum SearchModeEnum
    {
        Contains,
        And,
        MetaData,
        InMemory,
        FreeSearchCurrentPage,
        FreeSearchAllPages
    }
}

namespace Melradex.UI.Common.WPF.CustomControls.SearchGrid.ViewInterfaces
{
    public interface ISearchGridViewModelBase
    {
        Guid QueryId { get; set; }
    }

    public interface IRightClickMenuItem
    {
    }

    public interface IRightClickMenuViewModel : IDisposable
    {
        ObservableCollection<IRightClickMenuItem> MenuItems { get; }
    }
}

namespace Melradex.UI.Common.WPF.CustomControls.SearchGrid
{
    public enum OperationOnGrid
    {
    }

    /// <summary>
    /// A grid column's descriptor with its header, position and read-only state.
    /// </summary>
    public abstract class ColumnPropertyDescriptor : PropertyDescriptor
    {
        protected ColumnPropertyDescriptor(string name) : base(name, null)
        {
        }

        public bool IsColumnReadOnly { get; set; }

        public string HeaderName { get; set; }

        public int Sequence { get; set; } = -1;
    }

    /// <summary>
    /// A combo box column's descriptor; GetStringValue gives the text shown for the row's value.
    /// </summary>
    public abstract class ComboBoxBoxColumnPropertyDescriptor : ColumnPropertyDescriptor
    {
        protected ComboBoxBoxColumnPropertyDescriptor(string name) : base(name)
        {
        }

        public virtual string GetStringValue(object row)
        {
            return Convert.ToString(GetValue(row));
        }
    }
}
