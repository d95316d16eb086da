using System.Collections;
using System.Collections.Generic;

namespace Melradex.Shared.SchematicsControls.Paginator.Engine
{
    /// <summary>
    /// A column of a record schema, known by its name.
    /// </summary>
    public class MetaColumn
    {
        public MetaColumn(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// The columns of the records an enumerator streams, in order.
    /// </summary>
    public class Schema : IEnumerable<MetaColumn>
    {
        private readonly List<MetaColumn> _columns = new List<MetaColumn>();

        public IEnumerable<MetaColumn> Columns
        {
            get { return _columns; }
        }

        public void Add(MetaColumn column)
        {
            _columns.Add(column);
        }

        public IEnumerator<MetaColumn> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
