/*
 * Holds the settings for one email download run, with init-only values built by
 * EmailDownloadOptionsManager.From.
 */
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Common;

public record EmailDownloadOptions {
    public string DocumentBaseName { get; init; }
    public IAttachmentFilter AttachmentFilter { get; init; }
    public bool CreateEmailIndexFile { get; init; }
    public bool ConvertHtmlBodyToXml { get; init; }
    /// <summary>
    /// Tag names split on ';' from a single setting; null when that setting has no value.
    /// </summary>
    public string[] HtmlTagsToRemove { get; init; }
    public bool GenerateEmlFile { get; init; }
    public string MailboxId { get; init; }
    public string SourceFolderId { get; init; }
    public string MoveToFolderId { get; init; }
    public bool MarkAsReadAfterMove { get; init; }
    public bool LoadSignedAttachments { get; init; }
    public string FilesystemSubfolder { get; init; }
    /// <summary>
    /// Groups ordering, count limit, attachment search filter and parsed filter expression.
    /// </summary>
    public MessageFilterOptions MessageFilterOptions { get; init; }
}
