// Stand-in for the vendor's grid suite, data part: filter, sort and group descriptors, and the
// property descriptors of a DataTable's columns.
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace Telerik.Windows.Data
{
    public enum FilterOperator
    {
        IsLessThan,
        IsLessThanOrEqualTo,
        IsEqualTo,
        IsNotEqualTo,
        IsGreaterThanOrEqualTo,
        IsGreaterThan,
        StartsWith,
        EndsWith,
        Contains,
        DoesNotContain,
        IsNull,
        IsNotNull
    }

    public enum FilterCompositionLogicalOperator
    {
        And,
        Or
    }

    public enum SortingState
    {
        None,
        Ascending,
        Descending
    }

    public interface IFilterDescriptor
    {
    }

    public interface IGroupDescriptor
    {
    }

    public interface ISortDescriptor
    {
    }

    public interface IGroup
    {
    }

    public class FilterDescriptor : IFilterDescriptor
    {
        /// <summary>
        /// This stub ignores all three arguments and keeps no Member, Operator or Value, whereas
        /// Telerik's FilterDescriptor stores them and a grid filters its rows by them.
        /// </summary>
        public FilterDescriptor(string member, FilterOperator filterOperator, object value)
        {
        }
    }

    public static class DataTableExtensions
    {
        /// <summary>
        /// One descriptor per column; each reads and writes that column of the DataRow it is given.
        /// </summary>
        public static PropertyDescriptorCollection GetPropertyDescriptorCollection(this System.Data.DataTable table)
        {
            return new PropertyDescriptorCollection(table.Columns.OfType<DataColumn>()
                .Select(column => (PropertyDescriptor)new DataColumnPropertyDescriptor(column)).ToArray());
        }

        private class DataColumnPropertyDescriptor : PropertyDescriptor
        {
            private readonly DataColumn _column;

            public DataColumnPropertyDescriptor(DataColumn column) : base(column.ColumnName, null)
            {
                _column = column;
            }

            public override Type ComponentType
            {
                get { return typeof(DataRow); }
            }

            public override bool IsReadOnly
            {
                get { return _column.ReadOnly; }
            }

            public override Type PropertyType
            {
                get { return _column.DataType; }
            }

            public override object GetValue(object component)
            {
                var value = ((DataRow)component)[_column];
                return value == DBNull.Value ? null : value;
            }

            public override void SetValue(object component, object value)
            {
                ((DataRow)component)[_column] = value ?? DBNull.Value;
                OnValueChanged(component, EventArgs.Empty);
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override void ResetValue(object component)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }
}
