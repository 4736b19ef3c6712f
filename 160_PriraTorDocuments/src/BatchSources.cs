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
    }
}
