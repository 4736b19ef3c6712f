namespace ImapConnector.Imap
{
    /// <summary>Which attachments of a message are saved (AnyAttachmentFilter, AttachmentExtensionFilter).</summary>
    internal interface IAttachmentFilter
    {
        bool IsMatch(EmailAttachment attachment);

        bool IsMatchByFileExtension(string extension);
    }

    /// <summary>Which messages of the mailbox's search result are listed: all, those with attachments, those without.</summary>
    internal enum EmailSearchFilter
    {
        None,
        HasAttachments,
        NoAttachments
    }
}

namespace ImapConnector.Imap.Authentication
{
    /// <summary>Signs the IMAP connection in (LOGIN with a password, or XOAUTH2 with a token).</summary>
    internal interface IAuthenticationHandler
    {
        Task<bool> AuthenticateAsync(Chilkat.Imap imap, CancellationToken cancellation_token);
    }
}
