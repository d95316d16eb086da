/*
 * Wraps a DataTable as the paginator's data service. Both factory methods return a new enumerator
 * over the same table, and each one starts at the first row and gives the table's own DataRow
 * objects as records. The enumerator reports the table's column names, in column order, as its
 * schema.
 */
using System;
using System.Collections;
using System.Data;
using Melradex.Shared.SchematicsControls.Paginator.Engine;
using Melradex.Shared.SchematicsControls.Paginator.Interfaces;

namespace CsvPager
{
    /// <summary>
    /// The host's data service: each enumerator streams the rows of one DataTable from the start.
    /// </summary>
    internal class CsvDataService : IPaginatorDataService
    {
        private readonly DataTable _table;

        public CsvDataService(DataTable table)
        {
            _table = table;
        }

        public IPaginatorDataEnumerator MakePaginatorDataEnumerator()
        {
            return new CsvDataEnumerator(_table);
        }

        public IPaginatorDataEnumerator MakeTemporarySessionPaginatorDataEnumerator()
        {
            return new CsvDataEnumerator(_table);
        }
    }

    internal class CsvDataEnumerator : IPaginatorDataEnumerator
    {
        private readonly DataTable _table;
        /// <summary>
        /// This field is not readonly because Reset replaces it, and a fresh GetEnumerator starts
        /// again at the first row.
        /// </summary>
        private IEnumerator _rows;

        public CsvDataEnumerator(DataTable table)
        {
            _table = table;
            _rows = table.Rows.GetEnumerator();
        }

        public Exception LastException { get; set; }

        public Schema Schema
        {
            get
            {
                // A new Schema is built on every read, with one MetaColumn per table column in
                // order. For example, columns Name and Age give the schema [Name, Age].
                var schema = new Schema();
                foreach (DataColumn column in _table.Columns)
                {
                    schema.Add(new MetaColumn(column.ColumnName));
                }
                return schema;
            }
        }

        public object CurrentRecord
        {
            get { return _rows.Current; }
            set { throw new NotSupportedException(); }
        }

        public object Current
        {
            get { return CurrentRecord; }
        }

        public bool MoveNext()
        {
            return _rows.MoveNext();
        }

        public void Reset()
        {
            _rows = _table.Rows.GetEnumerator();
        }

        public void Cancel()
        {
        }

        public void Dispose()
        {
        }
    }
}
