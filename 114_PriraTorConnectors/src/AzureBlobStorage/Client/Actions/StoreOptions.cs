/*
 * Display strings for the Store upload setting. DocumentUpload lists ALL as choices, defaults to
 * BOTH, and maps each to flags.
 */
namespace PriraTor.Connectors.AzureBlobStorage.Client.Actions
{
    internal static class StoreOptions
    {
        public const string BOTH = "Document and Index File";
        public const string DOCUMENT = "Document Only";
        public const string INDEX_FILE = "Index File Only";

        public static readonly string[] ALL = { BOTH, DOCUMENT, INDEX_FILE };
    }
}
