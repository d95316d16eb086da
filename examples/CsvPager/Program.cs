/*
 * Reads a CSV file into a DataTable and pages it through SmartPaginator with the given page size.
 * It prints the row count, the page count and the rows of one page, and can then free-search that
 * page through the library's grid view model. CsvDataService feeds records to the paginator, while
 * MakePage and AddRow build each page table and copy a record into it. Search blocks on events
 * because the view model reports its result through them. The exit code is 0 on success, 1 when
 * the page is not found and 2 when arguments are missing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using Melradex.Services.Contracts.GridInterfaces.Melradex;
using Melradex.Shared.SchematicsControls.Paginator.Engine;
using Melradex.Shared.SchematicsControls.SchematicsGrid.DataTable;
using Melradex.UI.Common.WPF.CustomControls.FreeSearchGrid;

namespace CsvPager
{
    /// <summary>
    /// Pages a CSV file with the library's SmartPaginator and searches one page with its grid view
    /// model: CsvPager FILE.csv PAGESIZE PAGE [SEARCH]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // PAGESIZE and PAGE go to int.Parse without a check, so a non-number ends the program
            // with a FormatException.
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: CsvPager FILE.csv PAGESIZE PAGE [SEARCH]");
                return 2;
            }

            var table = ReadCsv(args[0]);
            using (var paginator = new SmartPaginator<DataTable>(int.Parse(args[1]), 1,
                MakePage, AddRow, page => true, page => { page.Dispose(); return true; },
                new CsvDataService(table)))
            {
                // Both tasks are waited on, in this order, before the counts are read. Wait
                // rethrows a failed task's exception wrapped in an AggregateException.
                paginator.Prepare(false, true).Wait();
                paginator.SetPageCount().Wait();
                Console.WriteLine("RowCount: " + paginator.RowCount);
                Console.WriteLine("PageCount: " + paginator.PageCount);

                var pageNumber = int.Parse(args[2]);
                // A null page is reported and ends the program with exit code 1.
                var rows = paginator.GetPage(pageNumber);
                if (rows == null)
                {
                    Console.WriteLine("No page " + pageNumber);
                    return 1;
                }

                Console.WriteLine("Page " + pageNumber + ":");
                foreach (DataRow row in rows.Rows)
                {
                    // A row with values Ann and 30 prints as "  Ann, 30".
                    Console.WriteLine("  " + string.Join(", ", row.ItemArray));
                }

                if (args.Length > 3)
                {
                    Search(rows, args[3]);
                }
            }
            return 0;
        }

        private static DataTable ReadCsv(string path)
        {
            // Blank lines are dropped first, so the first non-empty line is the header. A file
            // with no non-empty line makes lines[0] throw IndexOutOfRangeException.
            var lines = File.ReadAllLines(path).Where(line => line.Length > 0).ToArray();
            var table = new DataTable();
            foreach (var name in lines[0].Split(','))
            {
                // Columns are untyped, so every value is stored as a string. A repeated header
                // name makes Columns.Add throw DuplicateNameException.
                table.Columns.Add(name.Trim());
            }
            foreach (var line in lines.Skip(1))
            {
                // Values are split on commas and trimmed, so "a , b" gives ["a", "b"]. A line with
                // more fields than headers makes Rows.Add throw ArgumentException. A line with
                // fewer fields leaves the remaining columns at their default.
                table.Rows.Add(line.Split(',').Select(value => value.Trim()).ToArray<object>());
            }
            return table;
        }

        /// <summary>
        /// The page table takes the schema's column names in order, so the ItemArray that AddRow
        /// copies lines up by position.
        /// </summary>
        private static DataTable MakePage(IList<MetaColumn> columns)
        {
            var page = new DataTable();
            foreach (var column in columns)
            {
                page.Columns.Add(column.Name);
            }
            return page;
        }

        private static bool AddRow(DataTable page, object record)
        {
            // The record is the source table's own DataRow, and a DataRow cannot be added to a
            // second table. Its values are therefore copied through ItemArray.
            page.Rows.Add(((DataRow)record).ItemArray);
            return true;
        }

        private static void Search(DataTable page, string text)
        {
            var viewModel = new PageGridViewModel(page);
            // One of the two handlers below sets this event. The wait is bounded at 30 seconds,
            // and after that the program prints whatever state the view model holds.
            var done = new ManualResetEventSlim();
            // A match replaces FilteredTable with the found rows; no match keeps all rows and then
            // sets FilterAllRows.
            viewModel.GridSourceChanged += (sender, e) =>
            {
                if (viewModel.FilteredTable != null && viewModel.FilteredTable != viewModel.Table)
                    done.Set();
            };
            viewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "FilterAllRows" && viewModel.FilterAllRows)
                    done.Set();
            };

            // Both handlers are attached before SearchText is set, so an event raised while it is
            // being set is not missed.
            viewModel.SearchText = text;
            // An empty text is no change: no search starts, and FilteredTable already holds the page.
            if (text.Length > 0)
                done.Wait(TimeSpan.FromSeconds(30));

            Console.WriteLine("Search \"" + text + "\":");
            if (viewModel.FilterAllRows)
            {
                Console.WriteLine("  nothing matched");
                return;
            }

            // Column names are taken in page order, so each matched row prints its cells in the
            // same order as the page listing above.
            var columns = page.Columns.Cast<DataColumn>().Select(column => column.ColumnName).ToArray();
            foreach (var row in viewModel.FilteredTable)
            {
                // Each row of FilteredTable is indexed by column name, and its cell is read as an
                // IMelradexGridAttribute to print its Value.
                Console.WriteLine("  " + string.Join(", ", columns.Select(name => ((IMelradexGridAttribute)row[name]).Value)));
            }
        }

        /// <summary>
        /// Wraps a single page in the library's grid view model. The search mode is set to
        /// FreeSearchCurrentPage before the page is assigned as its table.
        /// </summary>
        private class PageGridViewModel : DataTableSchematicsGridViewModel
        {
            public PageGridViewModel(DataTable page)
            {
                SearchMode = SearchModeEnum.FreeSearchCurrentPage;
                TableAsDataTable = page;
            }
        }
    }
}
