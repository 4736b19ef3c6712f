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
}

/// <summary>
/// Subcommands used by the UploadTask action.
/// </summary>
public enum UploadCommands
{
    GetConnectionSettings,
    GetDefaultProperties,
    UpdateProperties,
    UploadDocument
}
