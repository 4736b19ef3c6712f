/*
 * Wraps a bundle attachment as an IItemFile with the fixed type label "attachment".
 */
using System;
using System.IO;
using System.Linq;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Web.Areas.Apps.Indexing.Converters.Main.Indexing;

internal class AttachmentFile : IItemFile
{
    public IAttachment Attachment { get; }

    public AttachmentFile(IAttachment attachment)
    {
        Attachment = attachment;
    }

    public string Type => "attachment";

    /// <summary>
    /// Parsed on every access, and throws if Info.Id is not a GUID string.
    /// </summary>
    public Guid Id => Guid.Parse(Attachment.Info.Id);

    /// <summary>
    /// Keeps only the text after the last '/': "docs/2/report.pdf" gives "report.pdf", a name with
    /// no slash is kept whole, and a trailing slash gives an empty name.
    /// </summary>
    public string Name => Attachment.Info.Name.Split('/').Last();

    public Stream Open()
    {
        return Attachment.Open();
    }

    public Guid? Parent { get; set; }
}
