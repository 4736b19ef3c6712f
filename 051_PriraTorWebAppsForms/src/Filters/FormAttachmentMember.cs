/*
 * Wraps an attachment as a filter object under the caller's name, exposing its name, id, size and
 * a data field.
 */
using System.Diagnostics.CodeAnalysis;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Forms.Filters;

public class FormAttachmentMember : FilterObjectData
{
    public FormAttachmentMember([NotNull] string name, IAttachment attachment) : base(name)
    {
        AddForBundle(attachment);
    }

    /// <summary>
    /// The data field is the literal {attachmentData} text rather than the attachment's bytes, so
    /// the attachment content is never opened here.
    /// </summary>
    private void AddForBundle(IAttachment attachment)
    {
        var info = attachment.Info;
            
        Add(new FilterPrimitive<string>("name", info.Name));
        Add(new FilterPrimitive<string>("id", info.Id));
        Add(new FilterPrimitive<long>("size", info.Length));
        Add(new FilterPrimitive<string>("data", "{attachmentData}")); // placeholder for filterstack attachment filter
    }
}
