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
        ReplaceDocument,

        // The names the connector's service and web-app generations give the same two methods.
        Insert = NewDocument,
        UploadAsNew = NewDocument,
        Overwrite = ReplaceDocument,
        UploadAsVersion = ReplaceDocument
    }
}
