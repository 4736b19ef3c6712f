namespace PriraTor.Core.Tools;

public enum ToolActions
{
    /// <summary>
    /// Zero is the default, so an unset tool action does nothing; later members count up from 1.
    /// </summary>
    None = 0,
    MergeTiffs,
    MergeOxis,
    MergePdfs,
    SplitPdfs,
    RenderFile,
    UploadTask,
    LargeOcr,
    LargeRotateOcr,
    ExtractPdfWords,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    LargeOcrInterruptible = 10,
    Render = RenderFile,
    Upload = UploadTask,
    ValidateClassificationConfig = 11,
}

/// <summary>
/// Subcommands used by the UploadTask action.
/// </summary>
public enum UploadCommands
{
    GetConnectionSettings,
    GetDefaultProperties,
    UpdateProperties,
    UploadDocument,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    GetDefaultUploadProperties = GetDefaultProperties,
    UpdateUploadProperties = UpdateProperties,
}
