/*
 * Presents a System.Data DataRow as a grid row whose columns are found through type-descriptor
 * calls instead of reflection. The constructor wraps each descriptor of the supplied collection in
 * a DataRowPropertyDescriptor. When given the grid row as its component, that wrapper forwards
 * reads, writes and resets to the underlying DataRow; given any other object it reads null and
 * ignores writes. The indexer hands out a ValueGridCell, which reads a column by name only when
 * its value is asked for.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Data;
using Melradex.Services.Contracts.GridInterfaces.Schematics;
using Melradex.Services.Contracts.GridInterfaces.Melradex;

namespace Melradex.Shared.SchematicsControls.SchematicsGrid.DataTable
{
    class DataRowGridRow : IDataRowGridRow
    {
        readonly DataRow _row;
        readonly PropertyDescriptorCollection _propertyDescriptorCollection;

        public DataRowGridRow(DataRow row, PropertyDescriptorCollection propertyDescriptorCollection)
        {
            _row = row;
            // The descriptors are wrapped once per row here, so descriptors added to the source
            // collection later are not seen by this row.
            _propertyDescriptorCollection = new PropertyDescriptorCollection(MakeDataPropertyDescriptors(propertyDescriptorCollection));
        }

        private PropertyDescriptor[] MakeDataPropertyDescriptors(PropertyDescriptorCollection propertyDescriptorCollection)
        {
            return propertyDescriptorCollection.OfType<PropertyDescriptor>().Select(MakeDataPropertyDescriptor).ToArray();
        }

        private PropertyDescriptor MakeDataPropertyDescriptor(PropertyDescriptor property)
        {
            return new DataRowPropertyDescriptor(property);
        }

        /// <summary>
        /// Each lookup builds a new cell, so two lookups of the same name give distinct objects;
        /// the name is not checked against the table's columns here.
        /// </summary>
        public ISchematicsGridAttribute this[string uniqueName]
        {
            get { return new ValueGridCell(uniqueName, this); }
        }

        internal DataRow Row
        {
            get { return _row; }
        }

        /// <summary>
        /// Only GetProperties supplies data; the other descriptor members answer null or an empty
        /// name, so callers see no attributes, events, converter or editor.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return null;
        }

        public string GetClassName()
        {
            return "DataRowGridRow";
        }

        public string GetComponentName()
        {
            return string.Empty;
        }

        public TypeConverter GetConverter()
        {
            return null;
        }

        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        public EventDescriptorCollection GetEvents()
        {
            return null;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return null;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return _propertyDescriptorCollection;
        }

        /// <summary>
        /// The attribute filter is ignored and every wrapped column is returned.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return null;
        }
    }

    /// <summary>
    /// Adapts a column descriptor of the DataTable so it can be applied to a DataRowGridRow: each
    /// operation unwraps the grid row and runs the original descriptor on its DataRow.
    /// </summary>
    class DataRowPropertyDescriptor : PropertyDescriptor
    {
        readonly PropertyDescriptor _dataPropertyDescriptor;

        /// <summary>
        /// Name and attributes are copied so the wrapper looks like the column it wraps to anything
        /// that inspects descriptors.
        /// </summary>
        public DataRowPropertyDescriptor(PropertyDescriptor dataPropertyDescriptor)
            : base(dataPropertyDescriptor.Name, dataPropertyDescriptor.Attributes.OfType<Attribute>().ToArray())
        {
            _dataPropertyDescriptor = dataPropertyDescriptor;
        }

        public override bool CanResetValue(object component)
        {
            DataRowGridRow gridRow = component as DataRowGridRow;
            return gridRow != null && _dataPropertyDescriptor.CanResetValue(gridRow.Row);
        }

        public override Type ComponentType
        {
            // Reports the wrapped descriptor's component type, not DataRowGridRow.
            get { return _dataPropertyDescriptor.ComponentType; }
        }

        public override object GetValue(object component)
        {
            // For a DataRowGridRow the column value comes from its DataRow; for null or any other
            // component the result is null.
            DataRowGridRow gridRow = component as DataRowGridRow;
            if (gridRow != null)
            {
                return _dataPropertyDescriptor.GetValue(gridRow.Row);
            }
            return null;
        }

        public override bool IsReadOnly
        {
            get { return _dataPropertyDescriptor.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return _dataPropertyDescriptor.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            DataRowGridRow gridRow = component as DataRowGridRow;
            if (gridRow != null)
            {
                _dataPropertyDescriptor.ResetValue(gridRow.Row);
            }
        }

        public override void SetValue(object component, object value)
        {
            // Writes to anything but a DataRowGridRow are dropped without notice.
            DataRowGridRow gridRow = component as DataRowGridRow;
            if (gridRow != null)
            {
                _dataPropertyDescriptor.SetValue(gridRow.Row, value);
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            DataRowGridRow gridRow = component as DataRowGridRow;
            return gridRow != null && _dataPropertyDescriptor.ShouldSerializeValue(gridRow.Row);
        }
    }
}
