/*
 * ToolCommandContext holds the selected tool action and an argument object for each tool, each
 * created at construction so none starts out null, plus the parent log path. UploadTaskArguments
 * holds the upload command along with the integration id and the input and output file paths, and
 * those three strings default to empty.
 */
using PriraTor.Core.Requirements;
using PriraTor.Environment.CommandLine;

namespace PriraTor.Core.Tools;

public class ToolCommandContext
{
    public ToolActions Action { get; set; }
    public MergeOxisArguments MergeOxis { get; set; } = new MergeOxisArguments();
    public MergePdfsArguments MergePdfs { get; set; } = new MergePdfsArguments();
    public MergeTiffsArguments MergeTiffs { get; set; } = new MergeTiffsArguments();
    public RenderFileArguments RenderFile { get; set; } = new RenderFileArguments();
    public SplitPdfsArguments SplitPdfs { get; set; } = new SplitPdfsArguments();
    public UploadTaskArguments UploadTask { get; set; } = new UploadTaskArguments();
    public LargeOcrArguments LargeOcr { get; set; } = new LargeOcrArguments();
    public string ParentLogPath { get; set; } = string.Empty;
    public ExtractPdfWordsArguments ExtractPdfWords { get; set; } = new ExtractPdfWordsArguments();
}

public class UploadTaskArguments
{
    public UploadCommands Command { get; set; }
    public string IntegrationId { get; set; } = string.Empty;
    public string InputFile { get; set; } = string.Empty;
    public string OutputFile { get; set; } = string.Empty;
}
