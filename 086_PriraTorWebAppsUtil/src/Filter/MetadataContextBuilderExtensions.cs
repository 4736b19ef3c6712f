/*
 * Exposes metadata to filters. AddMetadata wraps a whole collection as an object named "fields",
 * and AddCurrentFieldValue exposes one field, picked by Id, as "fieldValue".
 */
using System.Linq;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Util.Filter;

public static class MetadataContextBuilderExtensions
{
    public static FilterContextBuilder AddMetadata(this FilterContextBuilder builder, IReadOnlyMetadataCollection metadata)
    {
        var data = MetadataObjectBuilder.For("fields", metadata);
        return builder.AddMember(data);
    }

    public static FilterContextBuilder AddCurrentFieldValue(
        this FilterContextBuilder builder, 
        IReadOnlyMetadataCollection metadata, 
        string fieldId)
    {
        // Only the first item with a matching Id is used. When none matches, the builder is
        // returned without a "fieldValue" member.
        var item = metadata.Where(y => y.Id == fieldId).FirstOrDefault();
        if (item is null)
        {
            return builder;
        }
        
        var data = MetadataObjectBuilder.ForSingleItem("fieldValue", item);
        return builder.AddMember(data);
    }
}
