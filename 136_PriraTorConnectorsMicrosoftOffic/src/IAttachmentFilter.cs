using Attachment = PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Models.Index.Attachment;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;

/// <summary>
/// Filters attachments for extraction to Index Documents.
/// </summary>
public interface IAttachmentFilter
{
    /// <summary>
    /// Evaluates a matched Attachment entity
    /// </summary>
    /// <param name="attachment">the attachment to evaluate</param>
    /// <returns>true if this attachment should be filtered out/skipped</returns>
    bool IsMatch(global::Microsoft.Graph.Attachment attachment);

    /// <summary>
    /// Evaluates a matched Attachment entity
    /// </summary>
    /// <param name="attachment">the attachment to evaluate</param>
    /// <returns>true if this attachment should be filtered out/skipped</returns>
    bool IsMatch(Attachment attachment);
}
