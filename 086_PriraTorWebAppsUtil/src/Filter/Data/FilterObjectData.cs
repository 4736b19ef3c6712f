/*
 * Wraps a FilterMemberCollection under a required, fixed name, so a group of named filter values
 * can be handled as one object. The indexer, Add and enumeration all forward to that inner
 * collection, so its rules on unique names and null results for missing keys apply here too.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;

namespace PriraTor.WebApps.Util.Filter.Data
{
    public class FilterObjectData : IFilterObjectData, IFilterMemberCollection
    {
        private readonly FilterMemberCollection _internal;

        public FilterObjectData([NotNull] string name, IEnumerable<IFilterData> data = null, string displayName = null)
        {
            // A null name throws at once, before the inner collection is built.
            Name = name ?? throw new ArgumentNullException(nameof(name));
            _internal = new FilterMemberCollection(data);
            DisplayName = displayName;
        }

        // Allow LiquidLib to access the values as either Headers[x] or Headers.First
        public IFilterData this[string key]
        {
            get => _internal[key];
            set => _internal[key] = value;
        }

        public bool Add(IFilterData data)
        {
            return _internal.Add(data);
        }

        public string Name { get; }

        public string DisplayName { get; }

        public IEnumerator<IFilterData> GetEnumerator()
        {
            return _internal.GetEnumerator();
        }

        [ExcludeFromCodeCoverage]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
