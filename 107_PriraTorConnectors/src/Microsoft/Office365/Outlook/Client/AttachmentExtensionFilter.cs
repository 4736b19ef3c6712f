/*
 * Accepts an attachment when its extension, with the leading dot removed, equals one of the
 * configured extensions ignoring case under the current culture. Graph attachments get the
 * extension from GetFileExtensionWithoutDot, and index attachments from their Extension property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Extensions;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client;

/// <summary>
/// Matches attachments with a file extension in a list of allowed extensions.
/// </summary>
internal class AttachmentExtensionFilter : ApiLibrary.IAttachmentFilter
{
    /// <summary>
    /// The caller's list is kept by reference, so later changes to it change what matches. Entries
    /// must omit the dot, because ".pdf" never equals the trimmed "pdf".
    /// </summary>
    private readonly IList<string> _allowedExtensions;

    public AttachmentExtensionFilter(IList<string> allowed_attachments)
    {
        _allowedExtensions = allowed_attachments;
    }

    public bool IsMatch(global::Microsoft.Graph.Attachment attachment)
    {
        string target_extension = attachment.GetFileExtensionWithoutDot();
        return _allowedExtensions.Any(ext => ext.Equals(target_extension, StringComparison.CurrentCultureIgnoreCase));
    }

    public bool IsMatch(ApiLibrary.Models.Index.Attachment attachment)
    {
        // TrimStart removes every leading dot, so "..pdf" becomes "pdf".
        string target_extension = attachment.Extension?.TrimStart('.');
        return _allowedExtensions.Any(ext => ext.Equals(target_extension, StringComparison.CurrentCultureIgnoreCase));
    }
}
