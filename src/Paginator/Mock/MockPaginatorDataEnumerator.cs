/*
 * Serves a fixed in-memory list of 10000 mock rows to the paginator through the enumerator
 * contract, one row at a time. The constructor builds the list and keeps only its enumerator, so
 * MoveNext has to advance before Current or CurrentRecord refer to a row. Reset throws, so a pass
 * cannot be restarted. Cancel and Dispose both dispose that same enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Melradex.Shared.SchematicsControls.Paginator.Engine;
using Melradex.Shared.SchematicsControls.Paginator.Interfaces;

namespace Melradex.Shared.SchematicsControls.Paginator.Mock
{
    internal class MockPaginatorDataEnumerator : IPaginatorDataEnumerator
    {
        #region Constructors and Destructors

        public MockPaginatorDataEnumerator()
        {
            var list = new List<MockScopesRow>();

            // Row i gets a ColumnName that embeds i and a Value of i as text; row 42, for example,
            // has Value "42".
            for (int i = 0; i < 10000; i++)
            {
                list.Add(new MockScopesRow()
                    {
                        ColumnName = "The value of cell number " + i + "is: ", Value = i.ToString()
                    });
            }

            _enumerable = list.GetEnumerator();
        }

        #endregion Constructors and Destructors

        #region Public Properties

        /// <summary>
        /// Returns the same object as CurrentRecord, the row the enumerator is on.
        /// </summary>
        public object Current
        {
            get
            {
                return CurrentRecord;
            }
        }

        public object CurrentRecord
        {
            get
            {
                return _enumerable.Current;
            }

            set
            {
                // Writes the string form of the assigned object into the current row's Value; a
                // null value throws NullReferenceException from ToString.
                _enumerable.Current.Value = value.ToString();
            }
        }

        public Exception LastException
        {
            get
            {
                // The getter returns null and the setter throws.
                return null;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public Schema Schema
        {
            get
            {
                // Each read builds a new Schema with two columns, Name and Value.
                return new Schema()
                    {
                        new MetaColumn("Name"), new MetaColumn("Value")
                    };
            }
        }

        #endregion Public Properties

        #region Public Methods and Operators

        public void Cancel()
        {
            Dispose();
        }

        public void Dispose()
        {
            _enumerable.Dispose();
        }

        public bool MoveNext()
        {
            return _enumerable.MoveNext();
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }

        #endregion Public Methods and Operators

        #region Fields

        private IEnumerator<MockScopesRow> _enumerable;

        #endregion Fields
    }
}
