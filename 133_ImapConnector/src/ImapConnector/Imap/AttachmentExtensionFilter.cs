/*
 * Attachment filter that passes only files whose extension is in a configured list, ignoring case
 * and any leading dots.
 */
using System.Collections.Generic;
using System.Linq;

namespace ImapConnector.Imap;

/// <summary>
/// Allows only attachments with the specified extensions to be downloaded.
/// </summary>
internal class AttachmentExtensionFilter : IAttachmentFilter
{
    private readonly IReadOnlyList<string> _allowedExtensions;

    public AttachmentExtensionFilter(IReadOnlyList<string> allowed_attachments)
    {
        _allowedExtensions = allowed_attachments;
    }

    public bool IsMatch(EmailAttachment attachment) => IsMatchByFileExtension(attachment.Extension);

    public bool IsMatchByFileExtension(string extension)
    {
        // ".PDF" becomes "PDF" and matches an allowed "pdf"; a null extension, or any extension
        // when the list is empty, matches nothing.
        extension = extension?.TrimStart('.');
        return _allowedExtensions.Any(ext => ext.Equals(extension, System.StringComparison.CurrentCultureIgnoreCase));
    }
}
