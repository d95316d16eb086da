/*
 * Feeds a System.Data DataTable into the generic grid view model: setting TableAsDataTable stores
 * the table and assigns Table a sequence of DataRowGridRow wrappers, which starts the base class's
 * table swap and search.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Melradex.Services.Contracts.GridInterfaces.Melradex;
using Melradex.Shared.SchematicsControls.SchematicsGrid.ViewModel;
using Telerik.Windows.Data;

namespace Melradex.Shared.SchematicsControls.SchematicsGrid.DataTable
{
    public class DataTableSchematicsGridViewModel : SchematicsGridViewModelBase<IDataRowGridRow>
    {
        private System.Data.DataTable _tableAsDataTable;

        protected System.Data.DataTable TableAsDataTable
        {
            get { return _tableAsDataTable; }
            set
            {
                _tableAsDataTable = value;
                this.Table = MakeCollection(value);
            }
        }

        private IEnumerable<DataRowGridRow> MakeCollection(System.Data.DataTable data)
        {
            // Rows is read at once, so the value must not be null; the wrappers are built lazily,
            // so each enumeration creates new ones and fetches the descriptor collection once per
            // row.
            return data.Rows.OfType<DataRow>().Select(row => new DataRowGridRow(row, data.GetPropertyDescriptorCollection()));
        }
    }
}
