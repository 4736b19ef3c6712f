/*
 * Names of document properties read by the extractor, such as the stored index-file path.
 */
namespace PriraTor.Connectors.FentaZoExtractor;

internal static class OutputDocumentPropertyNames
{
    public const string ImportedIndexFileStoredPath = "ImportedIndexFileStoredPath";
}
