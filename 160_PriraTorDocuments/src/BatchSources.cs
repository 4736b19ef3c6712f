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
    }
}
