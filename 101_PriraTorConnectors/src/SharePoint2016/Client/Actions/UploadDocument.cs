/*
 * Settings for uploading a document: whether to create missing folders, whether to bypass the
 * upload, and what to do on a naming conflict.
 */
namespace PriraTor.Connectors.SharePoint2016.Client.Actions
{
    internal enum NamingConflictActions
    {
        NewVersion,
        AbortUpload
    }

    internal record UploadDocumentProviderSettings
    {
		public bool CreateMissingFolders { get; init; }
        public NamingConflictActions NamingConflictAction { get; init; }
		public bool BypassDocumentUpload { get; init; }
    }
}
