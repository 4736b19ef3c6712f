// Written for the build: the read-only view of a metadata collection that the update-metadata stage
// hands to its filter context (a collection is already its own read-only view).
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

internal static class MetadataReadOnlyExtensions
{
    public static IReadOnlyMetadataCollection AsReadOnly(this IMetadataCollection metadata) => metadata;
}
