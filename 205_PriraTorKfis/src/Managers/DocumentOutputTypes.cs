namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// ConfiguredType is the default value, so unset output uses the configured document type.
    /// </summary>
    public enum DocumentOutputTypes
    {
        ConfiguredType,
        OriginalImportedFile,
        OriginalImportedFileOrMultiPageTiff,
        // Names Core (110) uses (added for the build): outputting the original document is the
        // member above; the two generated-PDF outputs are new.
        GeneratePdfDocument,
        GeneratePdfWithChildFolder,
        OriginalFormat = OriginalImportedFile,
        OriginalDocument = OriginalImportedFile,
        // The name the desktop client (210) uses for the configured, rendered output.
        RenderedOutput = ConfiguredType,
    }
}
