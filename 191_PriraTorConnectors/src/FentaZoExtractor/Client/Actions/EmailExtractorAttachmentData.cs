/*
 * Holds the name and measured size of one email attachment part.
 */
namespace PriraTor.Connectors.FentaZoExtractor.Client.Actions;

internal class EmailExtractorAttachmentData
{
    public string Name { get; set; } = null!;

    public long Size { get; set; }
}
