namespace PriraTor.Documents
{
    /// <summary>
    /// Batch source type.
    /// </summary>
    public enum BatchSources
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Scanner.
        /// </summary>
        Scan = 1,

        /// <summary>
        /// Import file.
        /// </summary>
        ImportFile = 2,

        /// <summary>
        /// Import Folder.
        /// </summary>
        ImportFolder = 3,
        // Names Core (110) uses; new members.
        NewImportFile = 4,
        NewImportFolder = 5,
        WorkflowTask = 6,
        // Members Core uses (added for the build).
        WorkingForm,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        // Its job makes a file import's batch as ExchangeRepository and a folder import's as File.
        Automatic = 8,
        ExchangeRepository = ImportFile,
        ExistingFile = ImportFile,
        File = ImportFolder,
        FileOrFolder = 11,
        Folder = ImportFolder,
        Import = ImportFile,
        ImportImages = 13,
        KFI = 14,
        MultipleCaptureMobile = 15,
        OpenFile = 16,
        Scanned = Scan,
        Scanner = Scan,
        Scanning = Scan,
    }
}
