/*
 * A mock grid row that holds a column name and a value. Its indexer passes the requested name and
 * null to a new ValueGridCell on every lookup, ignoring ColumnName and Value.
 */
using System.Windows;

using Melradex.Services.Contracts.GridInterfaces.Schematics;
using Melradex.Shared.SchematicsControls.SchematicsGrid.DataTable;

namespace Melradex.Shared.SchematicsControls.Paginator.Mock
{
    public class MockScopesRow : ISchematicsGridRow
    {
        #region Public Properties

        public ISchematicsGridAttribute this[string uniqueName]
        {
            get
            {
                return new ValueGridCell(uniqueName, null);
            }
        }

        public string ColumnName { get; set; }

        public string Value { get; set; }

        #endregion Public Properties
    }
}
