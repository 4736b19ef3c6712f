using PriraTor.Connectors.FileSystem.Library.Models;

namespace PriraTor.Connectors.FileSystem.Client.Actions
{
    /// <summary>
    /// The settings provided by the user for uploading a file
    /// </summary>
    internal record FileUploadSettings()
    {
        /// <summary>
        /// Gets or sets the option for what will be uploaded (Default options)
        /// </summary>
        public FileUploadStoreOption FileUploadStore { get; init; }

        /// <summary>
        /// Gets or sets whether a temporary extension is used whilst the document is being uploaded
        /// </summary>
        public bool UseTemporaryExtension { get; init; }

        /// <summary>
        /// Gets or sets whether missing folders are created (Commission Framework)
        /// </summary>
        public bool CreateMissingFolders { get; init; }

        /// <summary>
        /// Gets or sets the conflict resolution option for when the file already exists in the output folder.
        /// </summary>
        public OutputFileConflictOptions FileConflictOption { get; init; }
    }
}
