// Written for the build: the forms indexing output (051's Output/Indexing/IndexingOutputStrategy.cs) calls
// MetadataHelpers' attachment lookups in extension form.
using System.Collections.Generic;
using PriraTor.WebApps.Metadata;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Util.Metadata
{
    public static class MetadataExtensions
    {
        public static IMetaDataItem FindAttachmentMetadataItemWithId(this IMetadataCollection bundleMetadata, string attachmentId, ILogger logger) =>
            MetadataHelpers.FindAttachmentMetadataItemWithId(bundleMetadata, attachmentId, logger);

        public static List<string> GetAttachmentIdsFromMetadata(this IMetaDataItem item, ILogger logger) =>
            MetadataHelpers.GetAttachmentIdsFromMetadata(item, logger);
    }
}
