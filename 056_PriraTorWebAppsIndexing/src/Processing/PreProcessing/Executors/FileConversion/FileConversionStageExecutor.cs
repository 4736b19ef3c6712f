/*
 * Runs the file-conversion preprocessing stage for one stored file: it turns the subject, and any
 * attachments, into PDF preview artefacts and extracted attachments. Execute loads the file and
 * picks a runner by file extension from the formats enabled on the stage. It resolves that runner
 * from the Autofac container and merges the runner's metadata into a deep copy of the file's
 * metadata. If no runner fits the subject, the file's existing attachments are converted instead.
 * With Recursive set, attachments produced by the subject are converted through a queue.
 * Repository changes are committed before a result naming the next stage is returned.
 */
using Autofac;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion.Runners;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using System.IO;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion;

public class FileConversionStageExecutor : PreProcessorStageExecutorBase<FileConversionStage>
{
    private readonly IFileStorageRepository _fileRepository;
    private readonly IStageResolverHelper _stageLocator;
    private readonly ILogger<FileConversionStageExecutor> _logger;
    /// <summary>
    /// Runner types are resolved from this container on every conversion, so each runner type must
    /// be registered or Resolve throws.
    /// </summary>
    private readonly IComponentContext _componentContext;

    public FileConversionStageExecutor(
        IFileStorageRepository fileRepository,
        IStageResolverHelper stageLocator, 
        IComponentContext componentContext,
        ILogger<FileConversionStageExecutor> logger
        )
    {
        _fileRepository = fileRepository;
        _stageLocator = stageLocator;
        _componentContext = componentContext;
        _logger = logger;
    }

    public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, FileConversionStage configuration,
        CancellationToken cancellationToken)
    {
            var file = _fileRepository.Get(context.FileId);

            // The merge works on this deep copy, which is assigned back only on the success path,
            // so a failed conversion leaves the file's metadata unchanged and is never committed.
            var metadata = file.Metadata.CloneDeep();

            var result = await convertSubject(file, configuration, cancellationToken);


            // convertSubject returns null when no runner matches the subject's extension; the
            // file's existing attachments are then converted whether or not Recursive is set.
            if (result == null)
            {
                var attachments = Enumerable.Empty<IAttachment>();

                if (file.Attachments.Any())
                {
                    attachments = file.Attachments;
                }

                // With attachments, the stage counts as done. With none, it is marked IsSkip, but
                // NextStage is still set so the pipeline moves on.
                if (attachments.Any())
                {
                    await convertAttachments(attachments, configuration, file, cancellationToken);
                    await _fileRepository.Commit();
                    return new PreProcessorStageExecutionResult(context.JobId)
                    {
                        NextStage = getNextStage(context)
                    };
                }

                return new PreProcessorStageExecutionResult(context.JobId)
                {
                    IsSkip = true,
                    NextStage = getNextStage(context)
                };
            }

            if (!result.Success)
            {
                // The error result sets no NextStage and skips Commit, unlike every other path
                // here.
                return new PreProcessorStageExecutionResult(context.JobId)
                {
                    IsError = true
                };
            }

            metadata.Merge(result.Metadata);

            if (configuration.Recursive)
            {
                // Only attachments produced by this subject conversion are processed; the file's
                // pre-existing attachments are not revisited on this path.
                await convertAttachments(result.Attachments ?? Enumerable.Empty<IAttachment>(), configuration, file, cancellationToken);
            } 

            file.Metadata = metadata;

            await _fileRepository.Commit();

            return successResult(context);
    }

    private async Task convertAttachments(IEnumerable<IAttachment> attachments, FileConversionStage fileConversationStage, IFile file,
        CancellationToken cancellationToken)
    {
        _logger.LogInformation("Recursive conversion enabled. Running for produced attachments");

        // The queue converts breadth-first. Attachments produced by converting an attachment, such
        // as a message inside a message, are enqueued so nested content is reached. Each
        // sub-result's metadata and Success flag are ignored; only its attachments are used.
        var queue = new Queue<IAttachment>(attachments);
        while (queue.TryDequeue(out var att))
        {
            var subResult = await convertAttachment(file, att, fileConversationStage, cancellationToken);

            if (subResult != null)
                foreach (var subAttachemtn in subResult.Attachments ?? Enumerable.Empty<IAttachment>())
                    queue.Enqueue(subAttachemtn);
        }
    }

    private async Task<IConversionResult> convertAttachment(IFile file, IAttachment attachment, FileConversionStage fileConversationStage,
        CancellationToken cancellationToken)
    {
        _logger.LogInformation("Converting attachment {attachment}", attachment.Info.Name);
        if (!tryGetRunner(attachment.Info.Name, fileConversationStage, out var runner))
        {
            _logger.LogInformation("No runner rules match for {filename} or disabled. Not converting any files", attachment.Info.Name);
            return null;
        }

        _logger.LogDebug("Converting using {converter}", runner);

        var sw = new Stopwatch();
        sw.Start();

        // The stream stays open until the method returns, which is after Convert has finished
        // reading it.
        using var stream = attachment.Open();

        // Outputs are prefixed with the parent attachment's path. For attachment
        // "mail.msg/report.docx" and extension "pdf", the artefact becomes
        // "mail.msg/report.docx/report.pdf": the last segment "report.docx" has its extension
        // changed. A new attachment "x.png" becomes "mail.msg/report.docx/x.png".
        var result = await runner.Convert(stream, new ConversionContext(fileConversationStage, name => file.Attachments.Create(attachment.Info.Name + "/" + name), s => file.Artefacts.Create(attachment.Info.Name + "/" + Path.ChangeExtension(attachment.Info.Name.Split('/').Last(),s))), cancellationToken);

        sw.Stop();

        _logger.LogInformation("Subject file conversion completed in {timespan}", sw.Elapsed);
        return result;
    }

    private bool tryGetRunner(string filename, FileConversionStage stage, out IFileConversionRunner runner)
    {
        runner = null;

        // Path.GetExtension includes the leading dot, for example ".docx". The first enabled
        // runner whose Extension matches wins, so the order in getRunners sets priority.
        var conversionRunner = getRunners(stage)
            .FirstOrDefault(r => r.Extension.Matches(Path.GetExtension(filename)))
            ;

        if (conversionRunner == null)
            return false;

        runner = (IFileConversionRunner)_componentContext.Resolve(conversionRunner.Type);
        return true;
    }

    private async Task<IConversionResult> convertSubject(IFile file, FileConversionStage fileConversationStage, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Converting subject file {filename}", file.Subject.Name);
        if (!tryGetRunner(file.Subject.Name, fileConversationStage, out var runner))
        {
            _logger.LogInformation("No runner rules match for {filename}. Not converting any files", file.Subject.Name);
            return null;
        }

        _logger.LogDebug("Converting using {converter}", runner);
        
        var sw = new Stopwatch();
        sw.Start();
        IConversionResult result = null;
        using (var stream = file.Subject.Open())
        {
            // Subject attachments keep the names the runner gives them, while the artefact takes
            // the subject's name with a new extension: "report.docx" with "pdf" becomes
            // "report.pdf".
            result = await runner.Convert(stream, new ConversionContext(fileConversationStage, name => file.Attachments.Create(name), s => file.Artefacts.Create(Path.ChangeExtension(file.Subject.Name, s))),
                cancellationToken);
        }

        sw.Stop();

        _logger.LogInformation("Subject file conversion completed in {timespan}", sw.Elapsed);
        return result;
    }


    /// <summary>
    /// Every flag is set to false explicitly, so a success differs from the skip and error results
    /// only by these values and NextStage.
    /// </summary>
    private PreProcessorStageExecutionResult successResult(PreProcessorStageContext context)
    {
        return new PreProcessorStageExecutionResult(context.JobId)
        {
            Splits = false,
            NextStage = getNextStage(context),
            IsSkip = false,
            IsError = false,
            IsIndexed = false,
            External = false
        };
    }

    private Guid? getNextStage(PreProcessorStageContext context)
        => _stageLocator.GetNextStage(context, false);

    /// <summary>
    /// Yields one runner descriptor for each format flag enabled on the stage; the sequence is lazy
    /// and is rebuilt on each tryGetRunner call.
    /// </summary>
    private IEnumerable<ConversionRunner> getRunners(FileConversionStage stage)
    {
        if (stage.ConvertEmail)
            yield return new ConversionRunner<EmlConversionRunner>(new Extension("Email", "eml", "msg"));

        if (stage.ConvertWord)
            yield return new ConversionRunner<WordDocumentConversionRunner>(new Extension("Microsoft Word", "doc", "docx"));

        if (stage.ConvertPowerPoint)
            yield return new ConversionRunner<PowerpointPresentationConversionRunner>(new Extension("Microsoft Powerpoint", "ppt", "pptx"));

        if (stage.ConvertExcel)
            yield return new ConversionRunner<ExcelSpreadsheetConversionRunner>(new Extension("Microsoft Excel", "xls", "xlsx"));

        if (stage.ConvertCsv)
            yield return new ConversionRunner<CsvConversionRunner>(new Extension("Comma-separated Values", "csv"));

        if (stage.ConvertTiff)
            yield return new ConversionRunner<TiffConversionRunner>(new Extension("TIFF", "tif", "tiff"));

        if (stage.ConvertImages)
            yield return new ConversionRunner<ImageConversionRunner>(new Extension("Images", "png", "jpeg", "jpg"));
    }
}
