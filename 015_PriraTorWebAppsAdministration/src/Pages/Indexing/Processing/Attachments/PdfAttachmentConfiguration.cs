/*
 * Holds the settings of one PDF attachment: its FileName, lists of fields to include and exclude,
 * and header and footer switches. TypeId returns the fixed Name.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing.Attachments;

public class PdfAttachmentConfiguration : CustomActionsAttachmentConfiguration
{
    public const string Name = $"PriraTor.Indexing.Attachment.Pdf";
    public override string TypeId => Name;

    public string FileName { get; set; }

    /// <summary>
    /// Both arrays start null.
    /// </summary>
    public string[] IncludeFields { get; set; }
    public string[] ExcludeFields { get; set; }

    public bool DisableHeader { get; set; }

    public bool DisableFooter { get; set; }
}
