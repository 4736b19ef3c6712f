namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// ConfiguredType is the default value, so unset output uses the configured document type.
    /// </summary>
    public enum DocumentOutputTypes
    {
        ConfiguredType,
        OriginalImportedFile,
        OriginalImportedFileOrMultiPageTiff
    }
}
