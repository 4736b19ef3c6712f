namespace PriraTor.Documents
{
    /// <summary>
    /// Source of a file.
    /// </summary>
    /// <remarks>
    /// What if a file is both extracted and another instance is repaired.
    /// In this case we can select the highest priority.
    /// </remarks>
    public enum FileSources
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Copied.
        /// </summary> 
        /// <remarks>Unlikely</remarks>
        Copied = 1,
        /// <summary>
        /// Moved.
        /// </summary> 
        Moved = 2,
        /// <summary>
        /// Scanned.
        /// </summary>
        Scanned = 3,
        /// <summary>
        /// Extracted.
        /// </summary>
        Extracted = 4,
        /// <summary>
        /// Generated
        /// </summary>
        /// <remarks> Contains information external ,therefore will not be able to rebuild from this file.</remarks>
        GeneratedImportant = 5,
        /// <summary>
        /// Generated
        /// </summary>
        /// <remarks> can be recreated from other files, but may take time or CPU, so we might want to recreate it.</remarks>
        GeneratedReproducible = 6,
        // Names Core (110) uses; new members.
        CurrentLocation = 7,
        CustomProperty = 8,
        File = 9,
        // A file taken from a watched folder's path, as File.
        FilePath = File,
        FileSystem = 11,
        Import = 12,
        ImportFiles = 13,
        ImportZipFile = 14,
        ImportedFile = 15,
        Integration = 16,
        Kfi = 17,
        LastLocation = 18,
        LocalBatchRerun = 19,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        // A folder import's file (and a file import's the job deletes after import) is a watched folder's file,
        // moved into the batch; the main viewer shows a batch whose first page was scanned as "(scanned)".
        ImportFile = ImportFiles,
        ImportFolder = File,
        Imported = ImportedFile,
        Recovery = Scanned,
    }
}
