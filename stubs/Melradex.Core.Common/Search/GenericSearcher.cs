// Stand-in for the maker's libraries: a free-text searcher over nodes that expose their
// searchable values as strings.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Melradex.Core.Common.MVVM;

namespace Melradex.Core.Common.Search
{
    public interface INode
    {
        string[] SearchProperties { get; }
    }

    public class FilteredNodeCollection : ReadOnlyCollection<INode>
    {
        public FilteredNodeCollection(IList<INode> nodes) : base(nodes)
        {
        }

        public bool IsEmpty
        {
            get { return Count == 0; }
        }
    }

    public class GenericSearcher : ObserveableObject
    {
        public FilteredNodeCollection FilteredViewCollection { get; private set; }

        /// <summary>
        /// Keeps the nodes any of whose search properties contains the text, ignoring case, then
        /// raises FilteredViewCollection.
        /// </summary>
        public async Task SearchAsyncAlgorithm(string text, IEnumerable<INode> nodes)
        {
            var found = await Task.Run(() => nodes
                .Where(node => node.SearchProperties != null && node.SearchProperties.Any(value =>
                    value != null && value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
                .ToList());

            FilteredViewCollection = new FilteredNodeCollection(found);
            RaisePropertyChanged("FilteredViewCollection");
        }
    }
}
