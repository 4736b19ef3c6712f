namespace ImapConnector.Imap;

/// <summary>
/// Allows all attachment types to be downloaded.
/// </summary>
internal class AnyAttachmentFilter : IAttachmentFilter
{
    /// <summary>
    /// Used when every attachment type should be downloaded.
    /// </summary>
    public bool IsMatch(EmailAttachment attachment) => true;

    public bool IsMatchByFileExtension(string extension) => true;
}
