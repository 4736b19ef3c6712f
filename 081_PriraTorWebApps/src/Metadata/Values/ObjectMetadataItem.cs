/*
 * Holds an object metadata item: an ordered list of child items kept unique by Id, plus
 * attributes. One attribute, keyed entityType, is exposed as the EntityType property.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Metadata.Values
{
    public class ObjectMetadataItem
        : IMetaDataItem, ICollection<IMetaDataItem>
    {
        private const string EntityTypeKey = "entityType";

        private readonly List<IMetaDataItem> _metadata = new();

        public ICollection<IMetaDataItemAttribute> Attributes { get; set; } = new List<IMetaDataItemAttribute>();

        public ObjectMetadataItem (string id) => Id = id;

        public string EntityType
        {
            // SingleOrDefault throws if more than one entityType attribute is present; the setter
            // below keeps the count to one.
            get => Attributes.SingleOrDefault (attribute => attribute.Key == EntityTypeKey)?.Value;
            set
            {
                // Every existing entityType attribute is removed first, and ToList copies the
                // matches so Attributes can change during the loop; a null value only clears it.
                foreach (var attribute in Attributes.Where (a => a.Key == EntityTypeKey).ToList())
                {
                    Attributes.Remove (attribute);
                }

                if (value != null)
                    Attributes.Add (new MetaDataItemAttribute (EntityTypeKey, value));
            }
        }

        /// <summary>
        /// Returns the first child with that id, or null if there is none.
        /// </summary>
        public IMetaDataItem this[string key] =>
            _metadata.Find (item => item.Id == key);

        public IEnumerator<IMetaDataItem> GetEnumerator() => _metadata.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _metadata.GetEnumerator();

        public void Add (IMetaDataItem item)
        {
            if (item == null) return;
            // Removes any child with the same id first, so the new item replaces it and moves to
            // the end of the list.
            _metadata.RemoveAll (dataItem => dataItem.Id == item?.Id);
            _metadata.Add (item);
        }

        public void Clear() => _metadata.Clear();

        /// <summary>
        /// Contains and Remove compare using the items' own equality, not their Id.
        /// </summary>
        public bool Contains (IMetaDataItem item) => _metadata.Contains (item);

        public void CopyTo (IMetaDataItem[] array, int arrayIndex) => _metadata.CopyTo (array, arrayIndex);

        public bool Remove (IMetaDataItem item) => _metadata.Remove (item);

        public int Count => _metadata.Count;

        public bool IsReadOnly => false;

        public string Id { get; set; }

        public string Name { get; set; }

        public ObjectMetadataItem AddAttribute (string key, string value)
        {
            // Only the first attribute with the key is removed before the new one is appended at
            // the end.
            var att = Attributes.FirstOrDefault (y => y.Key == key);

            if (att != null) Attributes.Remove (att);

            Attributes.Add (new MetaDataItemAttribute (key, value));

            return this;
        }
    }
}
