/*
 * Holds a named, ordered list of filter data that can be enumerated or read by integer position.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Util.Filter.Data
{
    public class FilterCollectionData : IFilterCollectionData

    {
        private readonly List<IFilterData> _internalList;

        public FilterCollectionData(string name, IEnumerable<IFilterData> data = null, string displayName = null) 
        {
            Name = name;
            // The source sequence is copied once here, so later changes to it are not seen. A null
            // sequence gives an empty list, and an out-of-range index throws from the list.
            _internalList = data?.ToList() ?? new List<IFilterData>();
            DisplayName = displayName;
        }

        public IEnumerator<IFilterData> GetEnumerator() => _internalList.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public string Name { get; set; }

        public string DisplayName { get; set; }

        // Allow LiquidLib to access the values as either Headers[x] or Headers.First
        public IFilterData this[int index] => _internalList[index];
    }
}
