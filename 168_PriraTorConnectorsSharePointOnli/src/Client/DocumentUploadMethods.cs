namespace PriraTor.Connectors.SharePointOnline.Client
{
    /// <summary>
    /// Decides what an upload does when a document with that name already exists.
    /// </summary>
    public enum DocumentUploadMethods
    {
        /// <summary>
        /// Create new document, error when exists
        /// </summary>
        NewDocument,

        /// <summary>
        /// Replace existing document / Create new when not found
        /// </summary>
        ReplaceDocument            
    }
}
