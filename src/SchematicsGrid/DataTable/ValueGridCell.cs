/*
 * One cell of a DataRowGridRow, addressed by column name; it keeps only the row and the name and
 * reads the DataRow when Value is asked for, so it shows the row's current content.
 */
using Melradex.Services.Contracts.GridInterfaces.Schematics;
using Melradex.Services.Contracts.GridInterfaces.Melradex;

namespace Melradex.Shared.SchematicsControls.SchematicsGrid.DataTable
{
    class ValueGridCell : IMelradexGridAttribute, ISchematicsGridAttribute
    {
        private DataRowGridRow _dataRowGridRow;
        private string _uniqueName;

        public ValueGridCell(string uniqueName, DataRowGridRow dataRowGridRow)
        {
            _dataRowGridRow = dataRowGridRow;
            _uniqueName = uniqueName;
        }

        public ISchematicsGridItem Item
        {
            get { return _dataRowGridRow; }
        }

        public object AttributeUniqueIdentifier
        {
            get { return _uniqueName; }
            // A value that is not a string is stored as null.
            set { _uniqueName = value as string; }
        }

        public bool IsIdentityAttribute
        {
            get { return false; }
        }

        public object Value
        {
            // A null row gives null; a name that is not a column of the row's table makes the
            // DataRow indexer throw.
            get { return _dataRowGridRow?.Row[_uniqueName]; }
        }
    }
}
