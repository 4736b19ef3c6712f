namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// Output format for documents sent to exceptions.
    /// </summary>
    public enum ExceptionDocumentOutputTypes
    {
        OriginalImportedFile,
        MultiPageTiff
    }
}
