/*
 * Holds the settings of one attachment built from Html text or an HtmlTemplateId and named by
 * FileName. TypeId returns the fixed Name.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing.Attachments;

public class HtmlPdfAttachmentConfiguration : CustomActionsAttachmentConfiguration
{
    public const string Name = $"PriraTor.Indexing.Attachment.HtmlPdf";
    public override string TypeId => Name;

    public string FileName { get; set; }
    public string Html { get; set; }
    public Guid? HtmlTemplateId { get; set; }
}
