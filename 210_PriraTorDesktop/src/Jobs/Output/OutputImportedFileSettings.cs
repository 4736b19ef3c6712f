namespace PriraTor.Desktop.Jobs.Output
{
  /// <summary>
  /// Behaviour settings when outputting the original imported file
  /// </summary>
  public enum DocumentOutputTypes
  {
    /// <summary>
    /// The configured document output type from the profiler 
    /// </summary>
    ConfiguredType,

    /// <summary>
    /// the originally opened file
    /// </summary>
    OriginalImportedFile,

    /// <summary>
    /// Output as a Multipage TIFF file
    /// </summary>
    MultiPageTiff,

    // Names the output targets use: the original file alone is the member above; an original file whose type
    // differs from the configured type is a state of its own.
    OriginalFileOnly = OriginalImportedFile,
    OriginalFileInconsistentType = 3,
    // Names the KFI and plug-in outputs use: the configured (rendered) output and the original file alone.
    RenderKfiOutput = ConfiguredType,
    StandardOutputs = ConfiguredType,
    OriginalDocumentOnly = OriginalImportedFile,
  }

  /// <summary>
  /// The action to take if a source file cannot be converted to another file type
  /// </summary>
  public enum OutputImportedFileFallbackAction
  {
    /// <summary>
    /// Use the configured output type
    /// </summary>
    OutputConfiguredType,

    /// <summary>
    /// Output the document as a multipage tiff
    /// </summary>
    OutputMultiPageTiff
  }
}
