namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// Output format for documents sent to exceptions.
    /// </summary>
    public enum ExceptionDocumentOutputTypes
    {
        OriginalImportedFile,
        MultiPageTiff,
        // Names Core (110) uses; new members.
        OriginalFile = OriginalImportedFile,
        Tiff = MultiPageTiff,
    }
}
