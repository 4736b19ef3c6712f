namespace PriraTor.Connectors.SharePoint2016.Library
{
    /// <summary>
    /// Chooses whether an upload adds a new document or overwrites an existing one.
    /// </summary>
    public enum DocumentUploadMethods
    {
        NewDocument,

        ReplaceDocument
    }
}
