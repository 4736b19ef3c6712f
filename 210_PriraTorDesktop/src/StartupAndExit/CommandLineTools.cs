/*
 * Runs the single command-line tool action chosen in the startup context and turns its outcome
 * into a process exit code: 0 for success, 1 for failure. The actions cover merging, splitting and
 * rendering files, running an upload command, OCR, and extracting PDF words. StartTool must first
 * complete startup initialisation. Each action reads its own argument object from
 * _appContext.Startup.Tools, and most failures are shown to the user in a message box. An optional
 * file logger named "tool" is attached for the run and disabled in the finally block.
 */
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Logging;
using PriraTor.Core.Pdf;
using PriraTor.Core.Placeholders;
using PriraTor.IO;
using PriraTor.Core.Recognition.Text;
using PriraTor.Server;
using PriraTor.Core.Tools;
using PriraTor.Core;
using PriraTor.Core.Images;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.IntegrationServices;
using PriraTor.Core.IntegrationServices.Commands;
using PriraTor.Core.Common.Identity;
using PriraTor.Desktop.CommandLineTools;
using PriraTor.Placeholders;
using AppContext = PriraTor.Core.Common.AppContext;
using MessageBox = System.Windows.Forms.MessageBox;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.StartupAndExit;

internal class CommandLineTools
{
    private readonly AppContext _appContext;
    private readonly ExecutableInfo _applicationExecutable;
    private readonly IApplicationInfo _appInfo;
    private readonly IEventNotifier _eventNotifier;
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    public CommandLineTools(
        AppContext app_context,
        ExecutableInfo application_executable,
        IApplicationInfo app_info,
        IEventNotifier event_notifier,
        IMemoryServices memory_services,
        ILogger logger)
    {
        _appContext = app_context;
        _applicationExecutable = application_executable;
        _appInfo = app_info;
        _eventNotifier = event_notifier;
        _memoryServices = memory_services;
        _logger = logger;
    }

    /// <summary>
    /// Initialisation runs before the try block, so a failed setup returns 1 without the finally
    /// block disabling the "tool" logger.
    /// </summary>
    public int StartTool()
    {
        var setup_ok = StartupUtil.Initialise(_appInfo.InstanceNumber, null, _appContext, _applicationExecutable.ExeName, null, null, _memoryServices, _eventNotifier, _logger);
        if (!setup_ok)
        {
            return 1;
        }

        // Attach the parent file logger if necessary
        if (!string.IsNullOrEmpty(_appContext.Startup.Tools.ParentLogPath))
        {
            // The name "tool" must match the name passed to SetLoggerEnabled in the finally block,
            // or the logger stays enabled after the run.
            var file_logger = new RawFileLogger("tool");
            file_logger.FilePath = _appContext.Startup.Tools.ParentLogPath;
            OILogController.Instance.AttachLogger(file_logger, LogLevel.Trace, true, true);
        }

        try
        {
            // The placeholder replacer is built once and applied only to the output paths of the
            // three merge actions. Input paths and the split and render paths are used as given.
            var server_id = ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings);
            var placeholder_replacer = PlaceholderReplacerFactory.CreateSession(new UserSessionDetailsAdaptor(_appContext), server_id, _logger);
            // The combiners report through this logging wrapper, not through the _eventNotifier
            // passed to the constructor, which is used only for startup initialisation.
            var event_notifier = new EventNotifierWithLogging(_logger, new NullEventNotifier());

            switch (_appContext.Startup.Tools.Action)
            {
                case ToolActions.MergePdfs:
                    MergePdfsArguments merge_pdf = _appContext.Startup.Tools.MergePdfs;
                    // CombinePdfFiles reports failure by throwing, whereas the TIFF and OXI
                    // combiners return a bool. The catch returns 1, so source PDFs are deleted
                    // only after a merge that did not throw.
                    try
                    {
                        PdfCombiner.CombinePdfFiles(merge_pdf.FilePaths, placeholder_replacer.Replace(merge_pdf.OutputFilePath), merge_pdf.InsertSeparators, _logger);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Merge PDFs failed - " + ex.Message);
                        return 1;
                    }

                    if (merge_pdf.DeleteSourcePdfs)
                    {
                        FileUtil.SafeDeleteFiles(merge_pdf.FilePaths, new LoggedSafeFileDeleter(_logger));
                    }
                    return 0;

                case ToolActions.MergeTiffs:
                    MergeTiffsArguments merge_tif = _appContext.Startup.Tools.MergeTiffs;
                    // Source TIFFs are deleted only when the combine returns true. A failed merge
                    // keeps them and exits with 1.
                    if (TifCombiner.CombineTifFiles(merge_tif.FilePaths, placeholder_replacer.Replace(merge_tif.OutputFilePath), event_notifier, _logger))
                    {
                        if (merge_tif.DeleteSourceTiffs)
                        {
                            FileUtil.SafeDeleteFiles(merge_tif.FilePaths, new LoggedSafeFileDeleter(_logger));
                        }
                        return 0;
                    }
                    else
                    {
                        MessageBox.Show("Merge TIFs failed");
                        return 1;
                    }

                case ToolActions.MergeOxis:
                    MergeOxisArguments merge_oxi = _appContext.Startup.Tools.MergeOxis;
                    // The OXI merge writes into an output folder rather than a single file, and it
                    // never deletes its sources.
                    if (OxiFiles.Combine(merge_oxi.FilePaths, placeholder_replacer.Replace(merge_oxi.OutputFolderPath), event_notifier, _logger))
                    {
                        return 0;
                    }
                    else
                    {
                        MessageBox.Show("Merge OXIs failed");
                        return 1;
                    }

                case ToolActions.SplitPdfs:
                    SplitPdfsArguments split_pdf = _appContext.Startup.Tools.SplitPdfs;
                    // All split options, including which source files to delete, are passed
                    // straight through. The result is reduced to 0 or 1.
                    if (PdfSplitter.SplitPdfsBasedOnSize(split_pdf.InputFilePath, split_pdf.OutputFolder, split_pdf.FileSize, split_pdf.Type, split_pdf.DeleteSourcePdf, split_pdf.SplitTxt, split_pdf.DeleteSourceTxt, split_pdf.SplitCsv, split_pdf.DeleteSourceCsv, _logger))
                    {
                        return 0;
                    }
                    else
                    {
                        MessageBox.Show("Split PDFs failed");
                        return 1;
                    }

                case ToolActions.Render:
                    RenderFileArguments render = _appContext.Startup.Tools.RenderFile;
                    // Only the source and target files, render type, and resolution and bit-depth
                    // bounds are copied. Any other settable property keeps the value a new
                    // RenderFileArguments instance starts with, not the startup value.
                    var render_with_flags = new RenderFileArguments
                    {
                        SourceFile = render.SourceFile,
                        TargetFile = render.TargetFile,
                        RenderType = render.RenderType,
                        MinResolution = render.MinResolution,
                        MaxResolution = render.MaxResolution,
                        MinBitDepth = render.MinBitDepth,
                        MaxBitDepth = render.MaxBitDepth
                    };
                    var render_tool = new RenderTool(_memoryServices, _logger);
                    if (render_tool.RenderFile(render_with_flags, _appContext, new NullItemProgressFactory(_logger)))
                    {
                        return 0;
                    }
                    else
                    {
                        MessageBox.Show("Render File failed");
                        return 1;
                    }

                case ToolActions.Upload:
                    UploadTaskArguments upload_task = _appContext.Startup.Tools.UploadTask;
                    IUploadCommand? upload_command = UploadCommandFactory.Create(_appContext, _appContext.Integrations, upload_task.Command, _logger);
                    // A null command means the factory built none for upload_task.Command. That is
                    // reported, and the upload is never executed.
                    if (upload_command == null)
                    {
                        MessageBox.Show("Create upload command failed");
                        return 1;
                    }

                    if (upload_command.Execute(upload_task.IntegrationId, upload_task.InputFile, upload_task.OutputFile))
                    {
                        return 0;
                    }
                    else
                    {
                        MessageBox.Show("Execute upload command failed");
                        return 1;
                    }

                case ToolActions.LargeOcr:
                    var ocr_text = new CommandLineOcr(_logger);
                    // Both OCR actions read the same LargeOcr config path and differ only in the
                    // boolean passed here. Neither shows a message box on failure; only the exit
                    // code reports it.
                    if (ocr_text.OcrFile(_appContext.Startup.Tools.LargeOcr.ConfigPath, false))
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                case ToolActions.LargeOcrInterruptible:
                    var ocr_text_interruptible = new CommandLineOcr(_logger);
                    if (ocr_text_interruptible.OcrFile(_appContext.Startup.Tools.LargeOcr.ConfigPath, true))
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                case ToolActions.ExtractPdfWords:
                    // This case has no failure result: it returns 0 once the call returns. An
                    // exception propagates out of StartTool after the finally block runs.
                    PdfText.ExtractPageTextToJson(PdfPageSource.FromFilePageReference(_appContext.Startup.Tools.ExtractPdfWords.SourcePage),
                        _appContext.Startup.Tools.ExtractPdfWords.Dpi,
                        _appContext.Startup.Tools.ExtractPdfWords.TargetPath, _memoryServices, _logger);
                    return 0;

                default:
                    // Any action not handled above reaches this case, so StartTool returns 1 and
                    // names the action in the message.
                    MessageBox.Show($"There is currently no support for tool {_appContext.Startup.Tools.Action}");
                    return 1;
            }
        }
        finally
        {
            // Runs on every return and exception inside the try block. It is called even when no
            // "tool" logger was attached.
            OILogController.Instance.SetLoggerEnabled("tool", false);
        }
    }
}
