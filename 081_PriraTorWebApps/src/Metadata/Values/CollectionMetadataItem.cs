/*
 * A list-backed, ordered collection of child metadata items with its own id, name and attributes,
 * implementing ICollection so callers can enumerate, add and remove children. Duplicates are
 * allowed, and Contains and Remove rely on the list's default equality for the item type.
 */
namespace PriraTor.WebApps.Metadata.Values
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    public class CollectionMetadataItem : IMetaDataItem, ICollection<IMetaDataItem>
    {
        public ICollection<IMetaDataItemAttribute> Attributes { get; internal set; } = new List<IMetaDataItemAttribute>();
        public CollectionMetadataItem()
        {
            _values = new List<IMetaDataItem>();
        }
        /// <summary>
        /// The given values are copied into a new list at construction, so a lazy sequence is
        /// enumerated here and later changes to the caller's sequence do not reach this item. A
        /// null sequence gives an empty list, and the parameterless constructor leaves Id null.
        /// </summary>
        public CollectionMetadataItem(string id, IEnumerable<IMetaDataItem> values = null)
        {
            Id = id;

            _values = values?.ToList() ?? new List<IMetaDataItem>();
        }
        public IEnumerator<IMetaDataItem> GetEnumerator()
        {
            return _values.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _values.GetEnumerator();
        }
        public void Add(IMetaDataItem item)
        {
            _values.Add(item);
        }
        public void Clear()
        {
            _values.Clear();
        }
        public bool Contains(IMetaDataItem item)
        {
            return _values.Contains(item);
        }
        public void CopyTo(IMetaDataItem[] array, int arrayIndex)
        {
            _values.CopyTo(array, arrayIndex);
        }
        public bool Remove(IMetaDataItem item)
        {
            return _values.Remove(item);
        }
        public int Count => _values.Count;
        public bool IsReadOnly => ((ICollection<IMetaDataItem>)_values).IsReadOnly;
        public string Id { get; set; }
        public string Name { get; set; }

        private readonly List<IMetaDataItem> _values;
    }
}
