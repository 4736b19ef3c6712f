/*
 * Abstract base for attachment settings, where each subclass gives its TypeId. XmlInclude lets
 * XmlSerializer handle the two listed subclasses through this base type.
 */
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing.Attachments;

[XmlInclude(typeof(PdfAttachmentConfiguration))]
[XmlInclude(typeof(HtmlPdfAttachmentConfiguration))]
public abstract class CustomActionsAttachmentConfiguration
{
    public abstract string TypeId { get; }
}
