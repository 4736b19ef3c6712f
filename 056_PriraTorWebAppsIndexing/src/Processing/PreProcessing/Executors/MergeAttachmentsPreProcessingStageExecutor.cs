/*
 * Merges PDF attachments into a file's main PDF as a preprocessing stage. Execute loads the file
 * and builds a placeholder filter from the global settings and the file metadata. IterateConfigs
 * then walks the stage's configs in order and hands each chosen attachment to AppendAttachment.
 * AppendAttachment reads the current main PDF and the attachment PDF, adds the pages with
 * Aspose.Pdf and writes the result back through savePdf. Each merge commits, and Execute commits
 * again at the end, so later merges build on earlier ones. A shared list of processed ids decides
 * what an Unassigned config still sees, so config order matters.
 */
using Aspose.Pdf;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

public class
    MergeAttachmentsPreProcessingStageExecutor : PreProcessorStageExecutorBase<MergeAttachmentsStage>
{
    /// <summary>
    /// Used only to work out the next stage for the result.
    /// </summary>
    private readonly IStageResolverHelper _stageLocator;
    private readonly ILogger<MergeAttachmentsPreProcessingStageExecutor> _logger;
    private readonly IFileStorageRepository _fileRepository;
    /// <summary>
    /// Supplies the global placeholders used when attachment ids are resolved from templates.
    /// </summary>
    private readonly SettingsModel _settingsModel;

    public MergeAttachmentsPreProcessingStageExecutor(IStageResolverHelper stageLocator,
        ILogger<MergeAttachmentsPreProcessingStageExecutor> logger, IFileStorageRepository fileRepository, SettingsModel settingsModel)
    {
        _stageLocator = stageLocator;
        _logger = logger;
        _fileRepository = fileRepository;
        _settingsModel = settingsModel;
    }

    public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context,
        MergeAttachmentsStage configuration, CancellationToken cancellationToken)
    {
        // A failure is logged and rethrown, but the finally block still commits, so merges,
        // overwrites and removals made before the failure are kept.
        try
        {
            var file = _fileRepository.Get(context.FileId);
            await IterateConfigs(configuration, context, file);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "An error occured when running modify configs");
            throw;
        }
        finally
        {
            await _fileRepository.Commit();
        }

        return successResult(context);
    }

    private Stream getFileStream(Guid fileId)
    {
        // If the subject is not a .pdf, the main PDF is the first non-thumbnail artefact whose
        // name has no '/' (getGeneratedParent returns the file id for it). If no such artefact
        // exists, the stage fails.
        var file = _fileRepository.Get(fileId);
        IArtefact? sourceAttachement = null;
        if (!string.Equals(Path.GetExtension(file.Subject.File.Info.Name), ".pdf",
                StringComparison.InvariantCultureIgnoreCase))
        {
            _logger.LogInformation("Unable to find supported pdf subject file");
            sourceAttachement = file.Artefacts.Where(y =>
                    getGeneratedParent(file, y) == file.Id && y.Info.Type != BundleConstants.ArtefactTypeThumbNail)
                .FirstOrDefault();
            if (sourceAttachement == null)
            {
                throw new Exception("Unable to find supported pdf subject file artefact. Failing stage");
            }
        }

        Stream? sourceFileStream = null;
        if (sourceAttachement != null)
        {
            sourceFileStream = sourceAttachement.Open();
        }
        else
        {
            sourceFileStream = file.Subject.Open();
        }

        return sourceFileStream;
    }

    private async Task IterateConfigs(MergeAttachmentsStage configuration, PreProcessorStageContext context,
        IFile file)
    {
        // The filter is built once and reused for every Single config in this run.
        var filter =
            await BuildFilter(context, file);
        // Ids gathered across all configs, including null entries from failed merges. An
        // Unassigned config uses this list to skip attachments that earlier configs already
        // merged.
        var processedAttachments = new List<string>();
        foreach (var config in configuration.Configs)
        {
            switch (config.AttachmentType)
            {
                case AttachmentType.Single:
                    // A null id (unparsable or not found) is still added to the list. It matches
                    // no attachment, so nothing is deleted.
                    var singleAttachmentId = await AppendAttachment(config, file, filter);
                    processedAttachments.Add(singleAttachmentId);
                    if (config.DeleteAttachment)
                    {
                        // This match is exact and case-sensitive, unlike the case-insensitive
                        // matching in the Unassigned and All branches.
                        var singleAttachment =
                            file.Attachments.Where(y => y.Info.Id == singleAttachmentId).FirstOrDefault();
                        if (singleAttachment != null)
                        {
                            file.Attachments.Remove(singleAttachment);
                        }
                    }

                    break;
                case AttachmentType.Unassigned:
                    // The snapshot is taken before merging, so only attachments left over by
                    // earlier configs are appended. For example, if a Single config merged A, then
                    // B and C are appended here.
                    var unassigned =
                        file.Attachments
                            .Where(y => !processedAttachments.Any(p =>
                                string.Equals(p, y.Info.Id, StringComparison.InvariantCultureIgnoreCase)))
                            .ToList();
                    var remainingProcessed = new List<string>();
                    foreach (var att in unassigned)
                    {
                        var id = await AppendAttachment(config, file, filter, att.Info.Id);
                        processedAttachments.Add(id);
                        remainingProcessed.Add(id);
                    }

                    if (config.DeleteAttachment)
                    {
                        // ToList makes a copy before removal, so file.Attachments is not changed
                        // while it is still being enumerated.
                        var attachmentsToDelete = file.Attachments.Where(y =>
                            remainingProcessed.Any(a => string.Equals(a, y.Info.Id,
                                StringComparison.InvariantCultureIgnoreCase))).ToList();
                        while (attachmentsToDelete.Any())
                        {
                            var attachment = attachmentsToDelete.First();
                            attachmentsToDelete.Remove(attachment);
                            file.Attachments.Remove(attachment);
                        }
                    }

                    break;
                case AttachmentType.All:
                    var allProcessed = new List<string>();
                    // The merge order follows the order of file.Attachments. Removal waits until
                    // after the loop because this foreach enumerates the live collection.
                    foreach (var att in file.Attachments)
                    {
                        var id = await AppendAttachment(config, file, filter, att.Info.Id);
                        processedAttachments.Add(id);
                        allProcessed.Add(id);
                    }


                    if (config.DeleteAttachment)
                    {
                        var attachmentsToDelete = file.Attachments.Where(y =>
                            allProcessed.Any(a => string.Equals(a, y.Info.Id,
                                StringComparison.InvariantCultureIgnoreCase))).ToList();
                        while (attachmentsToDelete.Any())
                        {
                            var attachment = attachmentsToDelete.First();
                            attachmentsToDelete.Remove(attachment);
                            file.Attachments.Remove(attachment);
                        }
                    }

                    break;
                case AttachmentType.Subject:
                    // Subject merges are rejected outright rather than skipped, so this config
                    // fails the whole stage.
                    throw new NotSupportedException("Unable to run frontend attachment merge for a preprocessor");
                default:
                    break;
            }
        }
    }

    private static Guid? getGeneratedParent(IFile file, IArtefact attachment)
    {
        // The parent is found from the '/'-separated name path. For example,
        // "report.docx/page.pdf" leads to the attachment named "report.docx", and its id is
        // returned. A name with no '/' belongs to the file itself.
        var splitAttachments = attachment.Info.Name.Split('/').ToList();
        if (splitAttachments.Count == 1)
        {
            return file.Id;
        }

        var parentName = string.Join('/', splitAttachments.Take(splitAttachments.Count - 1));
        var attachmentId = file.Attachments.Where(a => a.Info.Name == parentName)
            .FirstOrDefault()?.Info.Id;
        if (attachmentId != null)
        {
            // Guid.Parse throws if the parent attachment's id is not a valid GUID.
            return Guid.Parse(attachmentId);
        }

        // Returns null when no attachment carries the parent path name.
        return null;
    }

    private Stream getAttachmentFileStream(Guid fileId, IAttachment attachment)
    {
        IArtefact? sourceAttachement = null;
        // A non-PDF attachment is replaced by the artefact generated from it. The match compares
        // the Guid's default lowercase hyphenated text with the stored id as strings, so ids
        // stored in another format never match.
        if (!string.Equals(Path.GetExtension(attachment.Info.Name), ".pdf",
                StringComparison.InvariantCultureIgnoreCase))
        {
            _logger.LogInformation("Unable to find supported pdf subject file");
            var file = _fileRepository.Get(fileId);
            sourceAttachement = file.Artefacts
                .Where(y => getGeneratedParent(file, y)?.ToString() == attachment.Info.Id).FirstOrDefault();
            if (sourceAttachement == null)
            {
                throw new Exception("Unable to find supported pdf attachment file artefact. Failing stage");
            }
        }

        Stream? attachmentStream = null;
        if (sourceAttachement != null)
        {
            attachmentStream = sourceAttachement.Open();
        }
        else
        {
            attachmentStream = attachment.Open();
        }

        return attachmentStream;
    }

    private async Task<string?> AppendAttachment(MergeAttachmentsConfig config, IFile file, FilterHelper filter,
        string? inputAttachment = null)
    {
        // For Unassigned and All configs the id is passed in directly. For a Single config it
        // comes from the config's template with placeholders resolved.
        var attachmentId = inputAttachment ?? await filter.Process(config.AttachmentId);
        if (!Guid.TryParse(attachmentId, out var parsedId))
        {
            _logger.LogWarning("Unable to parse attachment id {0}, original input: {1}", attachmentId,
                config.AttachmentId);
            return null;
        }

        var attachmentToMerge =
            file.Attachments.Where(y => y.Info.Id == parsedId.ToString()).FirstOrDefault();
        if (attachmentToMerge == null)
        {
            _logger.LogWarning("Unable to find attachment with id: {0}", attachmentId);
            return null;
        }

        Stream? sourceFileStream = null;
        Stream? attachmentStream = null;
        using (var ms = new MemoryStream())
        {
            try
            {
                // Both streams are re-read from storage on every call, so each merge sees the
                // output of the previous one.
                sourceFileStream = getFileStream(file.Id);
                attachmentStream = getAttachmentFileStream(file.Id, attachmentToMerge);

                var sourcePdf = new Document(sourceFileStream);
                var attachmentPdf = new Document(attachmentStream);

                switch (config.AppendOptions)
                {
                    case AppendOptions.Append:
                        sourcePdf.Pages.Add(attachmentPdf.Pages);
                        break;
                    case AppendOptions.Prepend:
                        // Aspose page indexes start at 1. Inserting from the last page backwards
                        // at position 1 keeps the attachment's order. For three pages, inserting
                        // 3, then 2, then 1 gives 1,2,3 followed by the original pages.
                        for (int i = attachmentPdf.Pages.Count; i > 0; i--)
                        {
                            var page = attachmentPdf.Pages[i];
                            sourcePdf.Pages.Insert(1, page);
                        }

                        break;
                    // Any other option leaves the pages unchanged, but the source is still
                    // re-saved and written back.
                    default:
                        break;
                }

                sourcePdf.Save(ms);
                // The output is rewound before saving, although savePdf rewinds it again.
                ms.Position = 0;
            }
            finally
            {
                // The read streams are closed before savePdf reopens the same subject or artefact
                // for writing.
                sourceFileStream?.Dispose();
                attachmentStream?.Dispose();
            }

            await savePdf(file.Id, ms);
        }

        return attachmentId;
    }

    private async Task savePdf(Guid fileId, Stream outputStream)
    {
        var file = _fileRepository.Get(fileId);

        IArtefact? sourceAttachement = null;
        // The write target is chosen by the same rule getFileStream uses to pick the source, so
        // the merged PDF replaces what was read.
        if (!string.Equals(Path.GetExtension(file.Subject.File.Info.Name), ".pdf",
                StringComparison.InvariantCultureIgnoreCase))
        {
            sourceAttachement = file.Artefacts.Where(y =>
                    getGeneratedParent(file, y) == file.Id && y.Info.Type != BundleConstants.ArtefactTypeThumbNail)
                .FirstOrDefault();
            if (sourceAttachement == null)
            {
                // If there is no target, nothing is written. In practice getFileStream has already
                // thrown for this case before a save is reached.
                return;
            }
        }

        Stream? overwriteSourceStream = null;
        if (sourceAttachement != null)
        {
            try
            {
                overwriteSourceStream = sourceAttachement.Open();
                outputStream.Position = 0;
                await outputStream.CopyToAsync(overwriteSourceStream);
            }
            finally
            {
                if (overwriteSourceStream != null)
                {
                    await overwriteSourceStream.DisposeAsync();
                }
            }
        }
        else
        {
            try
            {
                overwriteSourceStream = file.Subject.Open();
                outputStream.Position = 0;
                await outputStream.CopyToAsync(overwriteSourceStream);
            }
            finally
            {
                if (overwriteSourceStream != null)
                {
                    await overwriteSourceStream.DisposeAsync();
                }
            }
        }

        // Commits after every merge so that the next merge reads the updated PDF.
        await _fileRepository.Commit();
    }


    private async Task<FilterHelper> BuildFilter(PreProcessorStageContext context, IFile file)
    {
        // Both AddMetadata and AddFileMetadata receive the same file metadata. The context
        // argument is not used when building the filter.
        var filterContextBuilder =
            new FilterContextBuilderFactory().Default()
                .AddGlobalPlaceholders(_settingsModel).AddMetadata(file.Metadata).AddFileMetadata(file.Metadata)
                .Build();

        var filter = new FilterHelper(filterContextBuilder);
        return filter;
    }

    private PreProcessorStageExecutionResult skipResult(PreProcessorStageContext context)
    {
        return new PreProcessorStageExecutionResult(context.JobId)
        {
            External = false,
            IsError = false,
            IsIndexed = false,
            IsSkip = true,
            NextStage = getNextStage(context),
            Splits = false
        };
    }

    private Guid? getNextStage(PreProcessorStageContext context)
    {
        // The next stage comes only from the stage resolver. The configs have no influence on it.
        var nextStage = _stageLocator.GetNextStage(context);
        return nextStage;
    }

    private PreProcessorStageExecutionResult successResult(PreProcessorStageContext context)
    {
        // Every flag is false, so the job continues to NextStage as a normal, non-split,
        // non-indexed step.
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
}
