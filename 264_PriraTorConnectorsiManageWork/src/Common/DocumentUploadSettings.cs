/*
 * Holds the options that steer a document upload. SupervisedImportMode is required and init-only,
 * so every object initializer must set it, while the other flags and numbers can still be changed
 * afterwards.
 */
namespace PriraTor.Connectors.iManageWork.Common
{
    internal class DocumentUploadSettings
    {
        public bool AutoSearch { get; set; }

        public int ClientAttribute { get; set; }

        public int MatterAttribute { get; set; }

        public int MaxResults { get; set; }

        public bool CreateMissingFolders { get; set; }

        public bool BypassDocumentUpload { get; set; }

        public required bool SupervisedImportMode { get; init; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentUploadSettings" /> class.
        /// </summary>
        public DocumentUploadSettings()
        {
        }
    }
}
