/*
 * Exposes file metadata to filters as an object named "metadata", converted by
 * MetadataObjectBuilder.For.
 */
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Util.Filter;

public static class StoredMetadataContextBuilderExtensions
{
    public static FilterContextBuilder AddFileMetadata(this FilterContextBuilder builder, IReadOnlyMetadataCollection metadata)
    {
        var data = MetadataObjectBuilder.For("metadata", metadata);
        return builder.AddMember(data);
    }
}
