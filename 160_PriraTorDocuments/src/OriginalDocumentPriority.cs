namespace PriraTor.Documents
{
    /// <summary>
    /// Priority for Original Document Loader.
    /// </summary>
    public enum OriginalDocumentPriority
    {
        /// <summary>
        /// High
        /// </summary>
        High = -1,
        /// <summary>
        /// Regular
        /// </summary>
        Regular = 0,
        /// <summary>
        /// Low 
        /// </summary>
        Low = 1,
        /// <summary>
        /// No Priority.
        /// </summary>
        None = 99,
        // Names Core (110) uses; new members.
        IsolatedHighPriority = 100,
        LowPriority = Low,
    }
}
