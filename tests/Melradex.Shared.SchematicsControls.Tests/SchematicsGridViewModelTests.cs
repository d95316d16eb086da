/*
 * Tests the grid view models' free search, cell access and source lifecycle. A three-row DataTable
 * view model (Name, Qty) and a plain MockScopesRow collection are filtered by setting SearchText.
 * The filtered rows arrive asynchronously, so each check polls with Wait.Until instead of reading
 * the result straight after the setter. The all-pages mode is checked to pass the text through the
 * overridable SearchApplied hook. Replacing Table and disposing are checked for the events they
 * raise and for what they do to SelectedRows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Melradex.Services.Contracts.GridInterfaces.Melradex;
using Melradex.Shared.SchematicsControls.Paginator.Mock;
using Melradex.Shared.SchematicsControls.SchematicsGrid.DataTable;
using Melradex.Shared.SchematicsControls.SchematicsGrid.ViewModel;
using Melradex.UI.Common.WPF.CustomControls.FreeSearchGrid;
using Xunit;

namespace Melradex.Shared.SchematicsControls.Tests
{
    public class SchematicsGridViewModelTests
    {
        /// <summary>
        /// A caller's view model over a DataTable, as a host writes one.
        /// </summary>
        private class FruitGridViewModel : DataTableSchematicsGridViewModel
        {
            /// <summary>
            /// Every text handed to SearchApplied, in call order.
            /// </summary>
            public readonly List<string> Applied = new List<string>();

            public FruitGridViewModel(SearchModeEnum searchMode)
            {
                var table = new System.Data.DataTable();
                table.Columns.Add("Name", typeof(string));
                table.Columns.Add("Qty", typeof(int));
                // The rows are chosen so "12" matches only banana's Qty, "err" only cherry and
                // "kiwi" nothing.
                table.Rows.Add("apple", 3);
                table.Rows.Add("banana", 12);
                table.Rows.Add("cherry", 7);
                SearchMode = searchMode;
                TableAsDataTable = table;
            }

            protected override Task SearchApplied(string searchText)
            {
                Applied.Add(searchText);
                // Calls the base so the search still runs after it is recorded.
                return base.SearchApplied(searchText);
            }
        }

        private static string[] Names(IEnumerable<IDataRowGridRow> rows)
        {
            // Each cell of a row is an IMelradexGridAttribute, and its Value holds the column's
            // value.
            return rows.Select(row => (string)((IMelradexGridAttribute)row["Name"]).Value).ToArray();
        }

        [Fact]
        public void SearchTextKeepsTheMatchingRows()
        {
            var viewModel = new FruitGridViewModel(SearchModeEnum.FreeSearchCurrentPage);
            // With no search text, every row is shown in table order.
            Assert.Equal(new[] { "apple", "banana", "cherry" }, Names(viewModel.FilteredTable));

            // "12" occurs only in an int column, so the search matches a cell by its text.
            viewModel.SearchText = "12";

            Wait.Until(() => viewModel.FilteredTable != null && viewModel.FilteredTable.Count() == 1);
            var row = viewModel.FilteredTable.Single();
            Assert.Equal("banana", ((IMelradexGridAttribute)row["Name"]).Value);
            // The matched cell keeps its int type, not the text it was matched by.
            Assert.Equal(12, ((IMelradexGridAttribute)row["Qty"]).Value);
            Assert.False(viewModel.FilterAllRows);
        }

        [Fact]
        public void NoMatchShowsAllRowsWithFilterAllRowsAndClearingTheTextResetsIt()
        {
            var viewModel = new FruitGridViewModel(SearchModeEnum.FreeSearchCurrentPage);

            viewModel.SearchText = "kiwi";
            // With no match, FilterAllRows turns true and all three rows stay visible, not an
            // empty grid.
            Wait.Until(() => viewModel.FilterAllRows);
            Assert.Equal(3, viewModel.FilteredTable.Count());

            viewModel.SearchText = "";
            Wait.Until(() => !viewModel.FilterAllRows);
            Assert.Equal(3, viewModel.FilteredTable.Count());
        }

        [Fact]
        public void AllPagesSearchGoesThroughSearchApplied()
        {
            var viewModel = new FruitGridViewModel(SearchModeEnum.FreeSearchAllPages);

            viewModel.SearchText = "err";

            // Checked without waiting, so SearchApplied must run inside the SearchText setter,
            // before the filtered rows arrive.
            Assert.Equal(new[] { "err" }, viewModel.Applied);
            Wait.Until(() => viewModel.FilteredTable != null && Names(viewModel.FilteredTable).SequenceEqual(new[] { "cherry" }));
        }

        [Fact]
        public void ACellWritesAndReadsItsColumnOfTheDataRow()
        {
            var viewModel = new FruitGridViewModel(SearchModeEnum.FreeSearchCurrentPage);
            var row = viewModel.FilteredTable.First();
            // The row's descriptor for Qty is built from the DataTable column.
            var qty = row.GetProperties()["Qty"];

            // The write goes to the underlying DataRow, so both the descriptor and the row indexer
            // read back 30.
            qty.SetValue(row, 30);

            Assert.Equal(typeof(int), qty.PropertyType);
            Assert.Equal(30, qty.GetValue(row));
            Assert.Equal(30, ((IMelradexGridAttribute)row["Qty"]).Value);
        }

        [Fact]
        public void RowsWithoutTypeDescriptorAreSearchedByTheirPropertiesAndTableChangesSearchAgain()
        {
            var rows = new ObservableCollection<MockScopesRow>
            {
                new MockScopesRow { ColumnName = "first", Value = "17" },
                new MockScopesRow { ColumnName = "second", Value = "21" }
            };
            var viewModel = new SchematicsGridViewModelBase<MockScopesRow> { SearchMode = SearchModeEnum.FreeSearchCurrentPage, Table = rows };

            viewModel.SearchText = "7";
            // "7" is in "17" but not in "21", so only the first row stays.
            Wait.Until(() => viewModel.FilteredTable != null && viewModel.FilteredTable.Select(r => r.ColumnName).SequenceEqual(new[] { "first" }));

            // Adding to the observable source searches again without SearchText being set.
            rows.Add(new MockScopesRow { ColumnName = "third", Value = "70" });
            Wait.Until(() => viewModel.FilteredTable != null && viewModel.FilteredTable.Select(r => r.ColumnName).SequenceEqual(new[] { "first", "third" }));
            // The test expects the "Value" cell of a row wrapped this way to hold a null Value,
            // although the row's Value property is "70" or "17".
            Assert.Null(((IMelradexGridAttribute)viewModel.FilteredTable.First()["Value"]).Value);
        }

        [Fact]
        public void ANewSourceClearsTheSelectionAndDisposeRaisesDisposing()
        {
            var viewModel = new FruitGridViewModel(SearchModeEnum.FreeSearchCurrentPage);
            var events = new List<string>();
            viewModel.GridSourceChanging += (s, e) => events.Add("changing");
            viewModel.GridSourceChanged += (s, e) => events.Add("changed");
            viewModel.Disposing += (s, e) => events.Add("disposing");
            viewModel.SelectedRows.Add(viewModel.FilteredTable.First());

            // A new list holding the same rows still counts as a new source.
            viewModel.Table = viewModel.Table.ToList();

            // Each event fires once, changing before changed, and the selection is emptied.
            Assert.Equal(new[] { "changing", "changed" }, events);
            Assert.Empty(viewModel.SelectedRows);

            viewModel.Dispose();
            Assert.Equal("disposing", events[2]);
            // After Dispose, SelectedRows is null, not an empty collection.
            Assert.Null(viewModel.SelectedRows);
        }
    }
}
