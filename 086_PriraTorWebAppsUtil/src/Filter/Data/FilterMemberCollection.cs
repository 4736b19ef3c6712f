/*
 * Stores filter data keyed by its Name and rejects duplicates. The constructor throws on a
 * repeated name, Add reports a clash by returning false, and lookups by a missing key return null
 * instead of throwing. Enumeration yields the stored values in the dictionary's own order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Util.Filter.Data
{
    /// <summary>
    /// Custom collection compatible with LiquidLib's DropObjectWithCapitalCase for auto
    /// property lookup
    /// </summary>
    public class FilterMemberCollection : IFilterMemberCollection
    {
        private readonly Dictionary<string, IFilterData> _dict = new Dictionary<string, IFilterData>();

        public FilterMemberCollection(IEnumerable<IFilterData> data = null)
        {
            data = data?.ToList() ?? new List<IFilterData>();

            // Counting distinct names against the total catches duplicates before anything is
            // stored, so bad input leaves no partial state. For example, names a, b, a give 2
            // distinct against 3 in all, and the constructor throws.
            if (data.Select(d => d.Name).Distinct().Count() != data.Count())
            {
                throw new ArgumentException("Provided collection requires values with unique names", nameof(data));
            }

            foreach (var filterData in data)
            {
                _dict.Add(filterData.Name, filterData);
            }
        }

        public IEnumerator<IFilterData> GetEnumerator()
        {
            return _dict.Values.GetEnumerator();
        }

        public bool Add(IFilterData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // Dictionary.Add throws on a duplicate or null key, and either case is turned into a
            // false result here.
            try
            {
                _dict.Add(data.Name, data);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool Remove(string name)
        {
            if (!_dict.TryGetValue(name, out _))
            {
                return false;
            }

            _dict.Remove(name);

            return true;
        }

        public IFilterData this[string key]
        {
            get => GetValue(key);
            // Unlike Add, this setter overwrites an existing entry with the same key instead of
            // failing.
            internal set => _dict[key] = value;
        }

        private IFilterData GetValue(string key)
        {
            var success = _dict.TryGetValue(key, out var value);

            return success ? value : null;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public string Name { get; set; }
    }

}
