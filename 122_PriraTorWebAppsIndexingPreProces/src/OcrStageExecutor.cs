/*
 * Runs OCR pre-processing over a stored file's PDF content: the subject, the attachments and the
 * generated artefacts, with each group switched on by a stage setting. For each PDF item, the
 * content is copied to a temporary source file. A page-filter pipeline then transforms that source
 * into a temporary target, which is written back over the stored item and committed, and both
 * temporaries are deleted. The filters are built from the stage settings. The rotate, deskew and
 * OCR filters share one engine factory that loads data from a tessdata folder under the
 * application's base directory. Execute replaces the shared logger field, so every later helper
 * logs through the caller's logger, and the result names the next stage from the stage resolver.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Ocr;
using PriraTor.WebApps.Ocr.Tesseract;
using PriraTor.WebApps.Pdf;
using PriraTor.WebApps.Pdf.Filters;
using Serilog;
using Serilog.Extensions.Logging;
using IFile = PriraTor.WebApps.FileManagement.IFile;

namespace PriraTor.WebApps.Indexing.PreProcessor.OCR
{
    /// <summary>
    /// Holds the storage, file-system and stage-resolver dependencies plus a mutable logger.
    /// Because Execute overwrites that logger, all helpers on the same instance use whichever
    /// logger was passed last.
    /// </summary>
    public class OcrStageExecutor : PreProcessorStageExecutorBase<OcrStage>
    {
        private readonly IFileStorageRepository _fileStorage;
        private readonly IFileSystem _fileSystem;
        private readonly IStageResolverHelper _stageLocator;
        /// <summary>
        /// This default logger is used only until the first call to Execute assigns the caller's
        /// logger.
        /// </summary>
        private ILogger _logger = Log.ForContext<OcrStageExecutor>();

        public OcrStageExecutor(IFileStorageRepository fileStorage, IFileSystem fileSystem,
            IStageResolverHelper stageLocator)
        {
            _fileStorage = fileStorage;
            _fileSystem = fileSystem;
            _stageLocator = stageLocator;
        }

        // The stage framework calls the typed overload; this executor takes its stage from the
        // context and logs through its own logger.
        public override Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context,
            OcrStage configuration, CancellationToken cancellationToken) =>
            Execute(context, _logger, cancellationToken);

        /// <summary>
        /// The stage settings come from context.Stage, not from a parameter. Groups run in a fixed
        /// order: subject, then attachments, then artefacts, each awaited in turn. There is no
        /// catch here, so an exception from any item propagates. Items already written and
        /// committed by earlier steps stay updated, and later items are not processed.
        /// </summary>
        public async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, ILogger logger,
            CancellationToken cancellationToken)
        {
            _logger = logger;
            
            // The `as` cast yields null for a stage of any other type, or for a null stage, and
            // the check below turns that into an exception.
            var configuration = context.Stage as OcrStage;
            
            if (configuration == null)
            {
                throw new InvalidOperationException("Stage configuration is not valid");
            }

            // The file is fetched once, and the same instance serves the skip check and every
            // later write and commit.
            var file = _fileStorage.Get(context.FileId);

            // A skipped stage still reports the next stage, so the pipeline continues past it.
            if (shouldSkip(configuration, file))
            {
                return skipResult(context);
            }

            if (configuration.ProcessSubject)
            {
                await processSubject(file, configuration);
            }

            if (configuration.ProcessAttachments)
            {
                await processAttachments(file, configuration);
            }

            if (configuration.ProcessGenerated)
            {
                await processGenerated(file, configuration);
            }

            return completedResult(context);
        }

        /// <summary>
        /// Existence and extension are checked again here because shouldSkip can let the stage run
        /// on the strength of another group. For example, a missing subject still reaches this
        /// method when an attachment is a PDF.
        /// </summary>
        private async Task processSubject(IFile file, OcrStage configuration)
        {
            if (!file.Subject.Exists)
            {
                _logger.Debug("Skipping processing subject file as it does not exist.");
                return;
            }

            if (!fileIsPdf(file.Subject.Name))
            {
                _logger.Debug("Skipping processing subject file '" + file.Subject.Name + "' as it is not supported.");
                return;
            }

            _logger.Debug("Attempting to process subject file '" + file.Subject.Name + "'");

            // Both are declared outside the try so that the finally block can delete whatever was
            // created before a failure. A temporary that was never created stays null and is
            // ignored by cleanUp.
            IFileInfo? source = null;
            IFileInfo? target = null;

            try
            {
                // The subject's underlying File goes through the same copy helper used for
                // attachments.
                source = await createTemporarySource(file.Subject.File);
                target = await createTemporaryTarget();
                
                await ocr(source, target, configuration);
                // The stored subject is replaced only after OCR finishes. If ocr throws, the
                // original subject is left as it was.
                await updateSubjectFile(file, target);
            }
            finally
            {
                cleanUp(source, target);
            }
        }

        /// <summary>
        /// Each attachment is copied, transformed, written back and committed on its own. A failure
        /// on the third of five attachments leaves the first two updated and never reaches the last
        /// two.
        /// </summary>
        private async Task processAttachments(IFile file, OcrStage configuration)
        {
            foreach (var attachment in file.Attachments)
            {
                if (!fileIsPdf(attachment.Info.Name))
                {
                    _logger.Debug("Skipping processing attachment '" + attachment.Info.Name + "' as it is not supported.");
                    continue;
                }

                _logger.Debug("Attempting to process attachment '" + attachment.Info.Name + "'");

                IFileInfo? source = null;
                IFileInfo? target = null;
                
                try
                {
                    source = await createTemporarySource(attachment);
                    target = await createTemporaryTarget();
                    
                    await ocr(source, target, configuration);
                    await updateAttachmentFile(file, attachment, target);
                }
                finally
                {
                    cleanUp(source, target);    
                }
            }
        }

        /// <summary>
        /// Mirrors processAttachments for generated artefacts, using the artefact copy helper and
        /// the artefact overwrite.
        /// </summary>
        private async Task processGenerated(IFile file, OcrStage configuration)
        {
            foreach (var artefact in file.Artefacts)
            {
                if (!fileIsPdf(artefact.Info.Name))
                {
                    _logger.Debug("Skipping processing artefact '" + artefact.Info.Name + "' as it is not supported.");
                    continue;
                }

                _logger.Debug("Attempting to process artefact '" + artefact.Info.Name + "'");

                IFileInfo? source = null;
                IFileInfo? target = null;
                
                try
                {
                    source = await createTemporaryArtefacSource(artefact);
                    target = await createTemporaryTarget();
                    
                    await ocr(source, target, configuration);
                    await updateGeneratedFile(file, artefact, target);
                }
                finally
                {
                    cleanUp(source, target);    
                }
            }
        }
        
        /// <summary>
        /// Each deletion has its own try, so failing to delete the source does not stop the target
        /// from being deleted. Failures are only logged, which keeps cleanup inside a finally block
        /// from replacing the exception that caused it to run.
        /// </summary>
        private void cleanUp(IFileInfo? source, IFileInfo? target)
        {
            _logger.Debug("Cleaning up temporary files");
            try
            {
                if (source != null && source.Exists)
                {
                    source.Delete();
                }
            }
            catch (Exception ex)
            {
                _logger.Debug(ex, "Failed to clean up source file {path}", source?.FullName);
            }

            try
            {
                if (target != null && target.Exists)
                {
                    target.Delete();
                }
            }
            catch (Exception ex)
            {
                _logger.Debug(ex, "Failed to clean up target file {path}", target?.FullName);
            }
        }

        /// <summary>
        /// The subject is recreated under its current name before being opened for writing, and the
        /// OCR output is then streamed into it.
        /// </summary>
        private async Task updateSubjectFile(IFile file, IFileInfo target)
        {
            _logger.Debug("Updating subject for file {fileId} from temporary source {source}", file.Id,
                target.FullName);

            await file.Subject.Create(file.Subject.Name, true);

            await using (var updateStream = file.Subject.Open())
            {
                await using (var sourceStream = target.OpenRead())
                {
                    await sourceStream.CopyToAsync(updateStream);
                }
            }

            // Committing after each item persists every update independently of the items that
            // follow.
            await _fileStorage.Commit();

            _logger.Debug("File {fileId} successfully updated", file.Id);
        }
        
        /// <summary>
        /// The target stream is closed before the commit, so the overwrite has read all of the OCR
        /// output by the time storage is committed.
        /// </summary>
        private async Task updateAttachmentFile(IFile file, IAttachment attachment, IFileInfo target)
        {
            _logger.Debug("Updating attachment {attachment} for file {fileId} from temporary source {source}",
                attachment.Info.Name, file.Id, target.FullName);

            await using (var sourceStream = target.OpenRead())
            {
                await attachment.OverwriteFrom(sourceStream);
            }

            await _fileStorage.Commit();

            _logger.Debug("File {fileId} successfully updated", file.Id);
        }
        
        /// <summary>
        /// Same steps as updateAttachmentFile, applied to a generated artefact.
        /// </summary>
        private async Task updateGeneratedFile(IFile file, IArtefact artefact, IFileInfo target)
        {
            _logger.Debug("Updating artefact {artefact} for file {fileId} from temporary source {source}",
                artefact.Info.Name, file.Id, target.FullName);

            await using (var sourceStream = target.OpenRead())
            {
                await artefact.OverwriteFrom(sourceStream);
            }

            await _fileStorage.Commit();

            _logger.Debug("File {fileId} successfully updated", file.Id);
        }

        /// <summary>
        /// The stage is skipped only when no enabled group has a PDF to process. A later
        /// group with at least one PDF clears a skip set by an earlier group: a missing subject
        /// still runs if any attachment is a PDF. An enabled group with no items leaves the earlier
        /// decision unchanged. If nothing is enabled, or no enabled group has items, the stage runs
        /// and does nothing.
        /// </summary>
        private bool shouldSkip(OcrStage configuration, IFile file)
        {
            _logger.Debug("Checking if process stage should skip.");

            // Worked case: subject enabled but missing, and attachments [a.docx, b.pdf]. The
            // subject sets skip to true with hasPdf false, a.docx keeps skip true, and b.pdf sets
            // skip false and hasPdf true. The result is that the stage runs.
            var skip = false;
            var hasPdf = false;
            if (configuration.ProcessSubject)
            {
                _logger.Debug("Processing subject file is enabled.");
                if (!file.Subject.Exists)
                {
                    _logger.Debug("Subject file does not exist, marking for skip");
                    skip = true;
                }
                // Both checks can fire for one subject, but they only ever set the same flag, so
                // the outcome is the same.
                if (!fileIsPdf(file.Subject.Name))
                {
                    _logger.Debug("Subject file is not pdf, marking for skip");
                    skip = true;
                }
                // A present PDF subject sets hasPdf. Any later non-PDF attachment that sets skip
                // back to true is then cancelled by the final combination below.
                hasPdf = !skip;
            }

            if (configuration.ProcessAttachments)
            {
                _logger.Debug("Processing attachments is enabled.");
                foreach (var attachment in file.Attachments)
                {
                    _logger.Debug("Checking attachment "+attachment.Info.Name);
                    if (fileIsPdf(attachment.Info.Name))
                    {
                        _logger.Debug("File is a pdf, so we shouldn't skip");
                        skip = false;
                        hasPdf = true;
                        // The loop stops at the first PDF, so attachments after it are not
                        // inspected.
                        break;
                    }
                    _logger.Debug("Attachment is not a pdf, marking for skip");
                    skip = true;
                }
            }
            
            if (configuration.ProcessGenerated)
            {
                _logger.Debug("Processing generated is enabled.");
                foreach (var artefact in file.Artefacts)
                {
                    _logger.Debug("Checking artifact "+artefact.Info.Name);
                    if (fileIsPdf(artefact.Info.Name))
                    {
                        _logger.Debug("File is a pdf, so we shouldn't skip");
                        skip = false;
                        hasPdf = true;
                        break;
                    }

                    _logger.Debug("Artifact is not a pdf, marking for skip");
                    skip = true;
                }
            }

            // Only hasPdf can veto a skip here. A skip decided by the last group examined survives
            // only if no earlier group found a PDF.
            skip = skip && !hasPdf;
            _logger.Debug($"Process stage skip result: {skip}.");
            return skip;
        }

        /// <summary>
        /// The comparison is case-insensitive on the final extension only. "REPORT.PDF" matches,
        /// "archive.pdf.zip" does not, and a name with no extension never matches.
        /// </summary>
        private bool fileIsPdf(string fileName) => _fileSystem.Path.GetExtension(fileName).ToLower().Equals(".pdf");

        /// <summary>
        /// The completed and skip results differ only in IsSkip. Neither marks the job as external,
        /// errored, indexed or split.
        /// </summary>
        private PreProcessorStageExecutionResult completedResult(PreProcessorStageContext context) =>
            new(context.JobId) { External = false, IsError = false, IsIndexed = false, IsSkip = false, NextStage = getNextStage(context), Splits = false };

        private PreProcessorStageExecutionResult skipResult(PreProcessorStageContext context) =>
            new(context.JobId) { External = false, IsError = false, IsIndexed = false, IsSkip = true, NextStage = getNextStage(context), Splits = false };

        /// <summary>
        /// The next stage is nullable and is resolved from the current context by the stage
        /// resolver.
        /// </summary>
        private Guid? getNextStage(PreProcessorStageContext currentStage) => _stageLocator.GetNextStage(currentStage);

        /// <summary>
        /// One PDF transform runs from the source file to the target file. The PDF utility and the
        /// filters log through a Microsoft.Extensions.Logging bridge over the current Serilog
        /// logger, so their output reaches the same sink.
        /// </summary>
        private async Task ocr(IFileInfo source, IFileInfo target, OcrStage configuration)
        {
            var sw = new Stopwatch();
            var ocrLogger = new SerilogLoggerProvider(_logger).CreateLogger(null);
            var pdfUtil = new PdfUtil(ocrLogger);

            // A single PageResolution value is used for both axes, so 300 gives a 300×300 size.
            // The same size is handed to the output options and to the deskew and OCR filters.
            var resolution = new Size {Width = configuration.PageResolution, Height = configuration.PageResolution}; 
            _logger.Information("Using resolution {@resolution}", resolution);

            // The filter list is built for every item processed, so each call gets new filter and
            // engine-factory instances.
            var pageFilters = buildFilters(configuration, ocrLogger, resolution).ToArray();
            var options = new PdfOutputOptions
            {
                Optimization = configuration.Optimization,
                ImageCompression = configuration.ImageCompression,
                ImageQuality = configuration.ImageQuality,
                RasterResolution = resolution
            };

            try
            {
                await using (var sourceStream = source.OpenRead())
                {
                    // FileMode.Create truncates the target, which already exists as an empty
                    // temporary file.
                    await using (var targetStream = target.Open(FileMode.Create))
                    {
                        // The stopwatch starts only after both streams open. If opening fails, the
                        // logged time is zero. Because it stops in the finally block, the measured
                        // time includes disposing the streams.
                        sw.Start();

                        await pdfUtil.TransformDocumentAsync(sourceStream, targetStream, pageFilters, options);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "OCR Process failed");
                // The exception is rethrown after logging, and the caller's finally block then
                // removes both temporaries.
                throw;
            }
            finally
            {
                sw.Stop();
                
                _logger.Information("OCR took {elapsed}", sw.Elapsed);
            }
        }

        /// <summary>
        /// Filters are appended in a fixed order: skip pages with text, delete blank pages,
        /// auto-rotate, deskew, add text layer. The returned sequence keeps that order. If every
        /// setting is off, an empty filter array reaches the transform.
        /// </summary>
        private IEnumerable<IPageFilter> buildFilters(OcrStage configuration, Microsoft.Extensions.Logging.ILogger ocrLogger, Size resolution)
        {
            _logger.Debug("Building OCR Filter configuration based on stage settings");
            
            // The auto-rotate, deskew and OCR filters share one engine factory.
            var tessEngineFactory = new TessEngineFactory(ocrLogger);
            var pageFilters = new List<IPageFilter>();
            
            if (configuration.SkipPagesWithText)
            {
                pageFilters.Add(new SkipPageWithTextFilter(ocrLogger));
                _logger.Information("Skipping pages with existing text layer");
            }

            if (configuration.DeleteBlankPages)
            {
                // ImproveColouredPageDetection is always on, whatever the stage settings say. The
                // search area takes its width from the horizontal percentage and its height from
                // the vertical one, both converted to float.
                var deleteBlankOptions = new DeleteBlankPageOptions
                {
                    BlankPageWhitePercent = configuration.BlankAreaWhitePercent,
                    ImproveColouredPageDetection = true,
                    SearchAreaPercent = new SizeF((float)configuration.HorizontalAreaPercent, (float)configuration.VerticalAreaPercent),
                };
                
                pageFilters.Add(new DeleteBlankPageFilter(deleteBlankOptions, ocrLogger));
                _logger.Information("Removing blank pages");
                _logger.Debug("Options: {@options}", deleteBlankOptions);
            }
            
            if (configuration.AutoRotatePages)
            {
                // Auto-rotation uses default options, and no stage setting feeds into them.
                var options = new AutoRotatePageOptions();
                pageFilters.Add(new AutoRotatePageFilter(options, tessEngineFactory, ocrLogger));
                _logger.Information("Automatically rotating pages");
                _logger.Debug("Options: {@options}", options);
            }

            if (configuration.Deskew)
            {
                var options = new DeskewPageOptions
                {
                    RasterResolution = resolution
                };
                
                pageFilters.Add(new DeskewPageFilter(options, tessEngineFactory, ocrLogger));
                _logger.Information("Deskewing pages");
                _logger.Debug("Options: {@options}", options);
            }

            if (configuration.AddTextLayer)
            {
                var options = new OcrPageOptions
                {
                    RasterResolution = resolution
                };
                
                pageFilters.Add(new OcrPageFilter(options, tessEngineFactory, ocrLogger));
                _logger.Information("Adding text layer");
                _logger.Debug("Options: {@options}", options);
            }

            return pageFilters;
        }

        /// <summary>
        /// Nothing here is asynchronous. The path is wrapped in a completed task so callers can
        /// await it in the same way as the source helpers.
        /// </summary>
        private Task<IFileInfo> createTemporaryTarget()
        {
            var temporaryTarget = createTemporaryFile();

            _logger.Debug("Using temporary target {path}", temporaryTarget.FullName);
            
            return Task.FromResult(temporaryTarget);
        }

        /// <summary>
        /// Copies the attachment's content into a new temporary file. FileMode.Create overwrites
        /// the empty file created when the temporary path was obtained.
        /// </summary>
        private async Task<IFileInfo> createTemporarySource(IAttachment file)
        {
            var fileInfo = createTemporaryFile();

            _logger.Debug("Writing file to temporary file {path}", fileInfo.FullName);
            
            await using (var fileData = file.Open())
            {
                await using (var fs = fileInfo.Open(FileMode.Create))
                {
                    await fileData.CopyToAsync(fs);
                }
            }
            
            _logger.Debug("Copied file to temporary source {path}", fileInfo.FullName);

            return fileInfo;
        }
        
        /// <summary>
        /// Identical to createTemporarySource except that it reads from an artefact.
        /// </summary>
        private async Task<IFileInfo> createTemporaryArtefacSource(IArtefact file)
        {
            var fileInfo = createTemporaryFile();

            _logger.Debug("Writing file to temporary file {path}", fileInfo.FullName);
            
            await using (var fileData = file.Open())
            {
                await using (var fs = fileInfo.Open(FileMode.Create))
                {
                    await fileData.CopyToAsync(fs);
                }
            }
            
            _logger.Debug("Copied file to temporary source {path}", fileInfo.FullName);

            return fileInfo;
        }

        /// <summary>
        /// The temporary path comes from the file-system abstraction. On the real file system,
        /// GetTempFileName also creates an empty file with a unique name at that path.
        /// </summary>
        private IFileInfo createTemporaryFile()
        {
            var path = _fileSystem.Path.GetTempFileName();

            return _fileSystem.FileInfo.FromFileName(path);
        }
    }

    /// <summary>
    /// Each call to Create returns a new engine that reads from the tessdata folder under the
    /// application's base directory and logs through the logger given to the factory.
    /// </summary>
    internal class TessEngineFactory : IEngineFactory
    {
        private readonly Microsoft.Extensions.Logging.ILogger _logger;

        public TessEngineFactory(Microsoft.Extensions.Logging.ILogger logger)
        {
            _logger = logger;
        }

        public IEngine Create()
        {
            // This path uses System.IO.Path directly rather than the injected file-system
            // abstraction.
            return new Engine(Path.Combine(AppContext.BaseDirectory, "tessdata"), _logger);
        }
    }
}
