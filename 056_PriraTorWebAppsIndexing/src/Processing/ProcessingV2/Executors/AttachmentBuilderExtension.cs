/*
 * Adds an "attachment" member to a filter context builder, exposing the attachment's id, name
 * parts, size, MIME type and a fixed data placeholder, all as string primitives. A null attachment
 * instead gets a member from MetadataObjectBuilder.For under the same name.
 */
using System.IO;
using Aspose.Html;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

public static class AttachmentBuilderExtension
{
    public static FilterContextBuilder AddAttachment(this FilterContextBuilder context, IAttachment? attachment)
    {
        if (attachment == null)
        {
            return context.AddMember(MetadataObjectBuilder.For("attachment"));
        }

        var filterData = new FilterObjectData("attachment", [
            new FilterPrimitive<string>("id", attachment.Info.Id.ToString()),
            new FilterPrimitive<string>("name", attachment.Info.Name),
            new FilterPrimitive<string>("nameNoExtension", Path.GetFileNameWithoutExtension(attachment.Info.Name)),
            new FilterPrimitive<string>("extension", Path.GetExtension(attachment.Info.Name)),
            new FilterPrimitive<string>("extensionNoDot", Path.GetExtension(attachment.Info.Name).TrimStart('.')),
            new FilterPrimitive<string>("size", attachment.Info.Length.ToString()),
            new FilterPrimitive<string>("mimeType", MimeType.FromFileExtension(attachment.Info.Name).ToString()),
            new FilterPrimitive<string>("data", "{attachmentData}")
        ]);

        return context.AddMember(filterData);
    }
}
