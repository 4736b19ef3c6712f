/*
 * Attachment filter that accepts everything: both IsMatch overloads, for Graph and index
 * attachments, return true without reading the attachment.
 */
namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client;

/// <summary>
/// Matches any attachment.
/// </summary>
internal class AnyAttachmentFilter : ApiLibrary.IAttachmentFilter
{
    public bool IsMatch(global::Microsoft.Graph.Attachment attachment)
    {
        return true;
    }
    
    public bool IsMatch(ApiLibrary.Models.Index.Attachment attachment)
    {
        return true;
    }
}
