/*
 * Immutable upload options covering folder creation, naming conflict handling and whether to skip
 * the upload itself.
 */
namespace PriraTor.Connectors.SharePointOnline.Client.Actions
{
    using Model;

    internal record UploadDocumentProviderSettings
    {
        public bool CreateMissingFolders { get; init; }

        public NamingConflictActions NamingConflictAction { get; init; }

        public bool BypassDocumentUpload { get; init; }
    }
}
