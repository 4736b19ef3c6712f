using System.Collections.Generic;

namespace PriraTor.WebApps.Metadata
{
    /// <summary>
    /// Metadata items keyed by their Id; enumerating gives the items.
    /// </summary>
    public interface IMetadataCollection : IReadOnlyMetadataCollection, IWriteOnlyMetadataCollection
    {
        /// <summary>
        /// A missing id reads as null; setting adds or replaces the item under that id.
        /// </summary>
        new IMetaDataItem this[string id] { get; set; }

        void RemoveAll();

        /// <summary>
        /// IReadOnlyCollection offers no Add or Remove, so callers can only enumerate and count
        /// items.
        /// </summary>
        IReadOnlyCollection<IMetaDataItem> Values { get; }
    }

    /// <summary>
    /// The reading side of a metadata collection.
    /// </summary>
    public interface IReadOnlyMetadataCollection : IEnumerable<IMetaDataItem>
    {
        int Count { get; }

        IMetaDataItem this[string id] { get; }
    }

    /// <summary>
    /// The writing side of a metadata collection.
    /// </summary>
    public interface IWriteOnlyMetadataCollection
    {
        void Add(IMetaDataItem item);

        void Remove(string id);

        void Remove(IMetaDataItem item);
    }
}
