/*
 * Names the document property that holds the imported index file's stored path.
 */
namespace PriraTor.Connectors.EmailLinkExtractor;
internal static class OutputDocumentPropertyNames
{
    public const string ImportedIndexFileStoredPath = "ImportedIndexFileStoredPath";
}
