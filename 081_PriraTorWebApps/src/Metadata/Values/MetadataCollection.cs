/*
 * Keeps metadata items in a dictionary keyed by item id, so each id maps to at most one item. The
 * constructor and the indexer setter overwrite an existing id, while Add rejects one.
 */
using PriraTor.WebApps.Logging;
using System.Collections.Generic;

namespace PriraTor.WebApps.Metadata.Values
{
    public class MetadataCollection : IMetadataCollection
    {
        #region Fields

        /// <summary>
        ///     Contains metadata hash table
        /// </summary>
        private readonly IDictionary<string, IMetaDataItem> _metadata =
            new Dictionary<string, IMetaDataItem>();

        private readonly ILog _logger = LogProvider.For<MetadataCollection>();

        #endregion

        /// <summary>
        /// A null sequence leaves the collection empty; when ids repeat, the later item replaces
        /// the earlier one and a warning is logged.
        /// </summary>
        public MetadataCollection (IEnumerable<IMetaDataItem> metadata = null)
        {
            if (metadata == null) return;
            foreach (var item in metadata)
            {
                if (_metadata.ContainsKey (item.Id))
                {
                    _logger.Warn ("Item {itemId} already exists. Overwriting", item.Id);
                }

                this[item.Id] = item;
            }
        }
        #region IMetadataCollection members

        public bool IsReadOnly => _metadata.IsReadOnly;

        public IMetaDataItem this[string id]
        {
            // A missing id returns null rather than throwing.
            get => _metadata.TryGetValue (id, out var val) ? val : null;
            set => _metadata[id] = value;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the id is already present, unlike the
        /// indexer setter.
        /// </summary>
        public void Add (IMetaDataItem item) => _metadata.Add (item.Id, item);

        public void Remove (string id) => _metadata.Remove (id);

        public void RemoveAll() => _metadata.Clear();

        public void Remove (IMetaDataItem item) => _metadata.Remove (item.Id);

        public int Count => _metadata.Count;

        /// <summary>
        /// A snapshot of the items: later changes to the collection are not seen through it.
        /// </summary>
        public IReadOnlyCollection<IMetaDataItem> Values => new List<IMetaDataItem> (_metadata.Values).AsReadOnly();
        /// <summary>
        /// Returns a new instance on each call, so changes made through one result never show in
        /// another.
        /// </summary>
        public static IMetadataCollection Empty => new MetadataCollection();

        /// <summary>
        /// Enumerates the dictionary's values, whose order Dictionary does not define.
        /// </summary>
        public IEnumerator<IMetaDataItem> GetEnumerator() => _metadata.Values.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() =>
            _metadata.Values.GetEnumerator();

        #endregion
    }
}
