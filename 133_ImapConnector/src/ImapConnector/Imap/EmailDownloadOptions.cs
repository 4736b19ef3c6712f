/*
 * Settable options for one download run: count limit, document base name, attachment and search
 * filters, which output forms to produce, HTML tags to remove, the mailbox names and the
 * filesystem subfolder.
 */
namespace ImapConnector.Imap;

internal class EmailDownloadOptions
{
    public int DownloadCountLimit { get; set; }

    public string DocumentBaseName { get; set; }

    public IAttachmentFilter AttachmentFilter { get; set; }

    public EmailSearchFilter SearchResultFilter { get; set; }

    public bool CreateEmailIndexFile { get; set; }

    public bool ConvertHtmlBodyToXml { get; set; }

    public string[] HtmlTagsToRemove { get; set; }

    public bool GenerateEmlFile { get; set; }

    public string Mailbox { get; set; } // This is the name of the mailbox to download emails from

    public string MoveToMailbox { get; set; }

    public string FilesystemSubfolder { get; set; }
}
