namespace PriraTor.Connectors.SharePoint2016.Library
{
    /// <summary>
    /// Chooses whether an upload adds a new document or overwrites an existing one.
    /// </summary>
    public enum DocumentUploadMethods
    {
        NewDocument,

        ReplaceDocument,
        // Names the connector (101) uses: add (a new version where the document exists), replace the named document.
        Add = NewDocument,
        AddNew = NewDocument,
        Replace = ReplaceDocument,
        ReplaceNamedDocument = ReplaceDocument,
        Overwrite = ReplaceDocument,
    }
}
