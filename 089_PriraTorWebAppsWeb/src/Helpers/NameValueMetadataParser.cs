/*
 * Converts between a NameValueCollection and a metadata collection, using one single-value item
 * per name.
 */
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using System.Collections.Specialized;

namespace PriraTor.WebApps.Web.Helpers;

public class NameValueMetadataParser {
    public static IMetadataCollection Parse(NameValueCollection values) {
        var collection = new MetadataCollection();

        foreach (string key in values) {
            // The indexer joins several values under one key with commas, so they end up as a
            // single item.
            collection.Add(new SingleMetadataItem(key, values[key]));
        }

        return collection;
    }

    public static NameValueCollection ToNameValueCollection(IMetadataCollection metadata) {
        var nameValueCollection = new NameValueCollection();

        // Every item must be a SingleMetadataItem or the cast throws. If names repeat, the indexer
        // assignment keeps the last value.
        foreach (SingleMetadataItem item in metadata) {
            nameValueCollection[item.Name] = item.Value;
        }

        return nameValueCollection;
    }
}
