/*
 * Holds a parsed email: the URL-decoded body searched for the id, the subject, and the
 * attachments.
 */
namespace PriraTor.Connectors.FentaZoExtractor.Client.Actions;

internal class EmailExtractorData
{
    public string Body { get; set; } = null!;

    public string? Subject { get; set; }

    public EmailExtractorAttachmentData[] Attachments { get; set; } = null!;
}
