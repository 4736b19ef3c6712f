/*
 * Deletes pages from a PDF as a pre-processing stage. Execute opens a PDF stream from file storage
 * and skips the stage when none is found. The PDF is the subject file, or, when the subject is not
 * a PDF, a generated artefact of it. RunConfigurations builds a placeholder filter from file
 * metadata, global settings and the item read from the database. For each configured target it
 * resolves a page number, applies the offset, checks it against the current page count and deletes
 * that page, then saves the document and commits storage. Errors are logged and rethrown, and the
 * stream is disposed in every case.
 */
using Aspose.Pdf.Text;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Indexing.DeletePages;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors
{


    public class DeletePagePreProcessingStageExecutor : PreProcessorStageExecutorBase<DeletePageStage>
    {

        /// <summary>
        /// Used only to work out the next stage for the result.
        /// </summary>
        private readonly IStageResolverHelper _stageLocator;
        private readonly ILogger<DeletePagePreProcessingStageExecutor> _logger;
        /// <summary>
        /// Feeds global placeholders and item data into the filter context.
        /// </summary>
        private readonly SettingsModel _settingsModel;
        /// <summary>
        /// Source of the file being processed and the store committed after pages are deleted.
        /// </summary>
        private readonly IFileStorageRepository _fileStorage;
        /// <summary>
        /// Read model queried for the item whose data placeholders can use.
        /// </summary>
        private readonly IndexingReadContext _indexingReadContext;

        public DeletePagePreProcessingStageExecutor(IStageResolverHelper stageLocator,
            ILogger<DeletePagePreProcessingStageExecutor> logger,
            SettingsModel settingsModel,
            IFileStorageRepository fileStorage,
            IndexingReadContext indexingReadContext)
        {
            _stageLocator = stageLocator;
            _logger = logger;
            _settingsModel = settingsModel;
            _fileStorage = fileStorage;
            _indexingReadContext = indexingReadContext;
        }

        public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context,
            DeletePageStage configuration,
            CancellationToken cancellationToken)
        {
            // The file name is not needed here, so it is discarded.
            var (docStream, _) = getFileStream(context.FileId);
            // With no usable PDF the stage reports success with IsSkip set, so the job still moves
            // on to the next stage.
            if (docStream is null)
            {
                var skipResult = successResult(context);
                skipResult.IsSkip = true;
                return skipResult;
            }

            try
            {
                // Awaited inside the try so failures reach the logging catch, and so the stream
                // stays open until the document has been saved.
                await RunConfigurations(configuration, context, docStream);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "An error occurred while deleting pages for the item");
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
            finally
            {
                // The Aspose document reads from this stream, so disposal must wait until
                // RunConfigurations has finished saving.
                docStream?.Dispose();
            }

            return successResult(context);
        }

        private async Task RunConfigurations(DeletePageStage configuration,
            PreProcessorStageContext context,
            Stream docStream)
        {
            // Built once before the loop and shared by all configurations, so placeholder values
            // are not re-evaluated after deletions.
            var filter = await buildContext(context);

            var document = new Aspose.Pdf.Document(docStream);
            var documentLength = document.Pages.Count;

            var instructionCount = 1;
            foreach (var config in configuration.Configurations)
            {
                // A configuration is skipped while only one page remains, so this loop never
                // deletes the last page of a document.
                if (document.Pages.Count() == 1)
                {
                    _logger.LogWarning("Skipping configuration as document only contains a single page");
                    continue;
                }

                // The last page and the bounds check both use the current page count, which is
                // refreshed after each deletion in this loop.
                var page = await calculatePage(document, config.Target, filter, documentLength);

                // An unresolved target aborts the remaining configurations, and the exception
                // leaves before anything is saved.
                if (page is null)
                {
                    _logger.LogWarning("Unable to find target page on configuration: {0}", instructionCount);
                    throw new Exception($"Unable to find target page on configuration: {instructionCount}");
                }

                // For example, a target of 5 with an offset of -1 deletes page 4.
                var actualPage = parseOffset(page.Value, config.TargetOffset);

                if (!guardPageNumber(actualPage, documentLength))
                {
                    _logger.LogWarning("Skipping operation as target failed check");
                    continue;
                }

                // Aspose page collections are 1-based, which matches the 1..count range the guard
                // allows.
                var pageToDelete = document.Pages[actualPage];
                document.Pages.Delete(pageToDelete.Number);
                documentLength = document.Pages.Count;

                // Advances only after a page is deleted, so skipped configurations do not raise
                // the number reported in the error message.
                instructionCount += 1;
            }

            if (instructionCount > 0)
            {
                _logger.LogInformation("Saving changes");
                // The document is saved before storage is committed.
                await document.SaveAsync();
                await _fileStorage.Commit();
            }
            else
            {
                _logger.LogInformation("Skipping save changes as no changes were made");
            }
        }

        /// <summary>
        /// Accepts page numbers from 1 to documentLength inclusive; with 10 pages, 10 passes and 11
        /// or 0 is rejected with a warning.
        /// </summary>
        private bool guardPageNumber(int? input, int documentLength)
        {
            const string target = "Target";
            if (input is null)
            {
                _logger.LogWarning("No {0} found. Skipping operation", target);
                return false;
            }

            switch (input)
            {
                case var page when page < 1:
                    _logger.LogWarning("{0} is less than 1. Skipping operation", target);
                    return false;
                case var page when page > documentLength:
                    _logger.LogWarning(
                        "{0}: {1} is longer than maximum allowed: {2}. Skipping operation",
                        target,
                        input,
                        documentLength + 1);
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A missing offset leaves the page unchanged; a negative offset counts backwards from the
        /// resolved page.
        /// </summary>
        private int parseOffset(int input, int? offset)
        {
            if (offset is null)
            {
                return input;
            }

            return input + offset.Value;
        }

        /// <summary>
        /// Returns null when no page can be found, which makes the caller throw.
        /// </summary>
        private async Task<int?> calculatePage(Aspose.Pdf.Document document,
            DeletePage config,
            FilterHelper filter,
            int documentLength)
        {
            switch (config)
            {
                case DeletePageByNumber page:
                    return page.PageNumber;
                case DeletePageByPlaceholders placeholders:
                    // The placeholder is evaluated against the item and metadata context built in
                    // buildContext.
                    var filterResult = await filter.Process(placeholders.Placeholder);

                    _logger.LogInformation("Evaluated placeholder value: {0}", filterResult);

                    // Anything that does not parse as an integer, such as "two", yields null.
                    if (int.TryParse((string)filterResult, out var number))
                    {
                        return number;
                    }

                    return null;

                case DeletePageByText deleteText:
                    var number2 = findPageWithText(document, deleteText.SearchText);

                    return number2;

                case DeletePageFirst:
                    return 1;

                // This uses the page count passed in by the caller.
                case DeletePageLast:
                    return documentLength;

                // Configuration types not listed here resolve to null and so stop the run.
                default:
                    return null;
            }
        }

        private int? findPageWithText(Aspose.Pdf.Document document, string searchText)
        {
            _logger.LogInformation("Trying to find page with text: {0}", searchText);
            // The search text is used as a regex pattern, and the inline (?i) flag makes matching
            // case-insensitive.
            var fragmentAbsorber = new TextFragmentAbsorber(new Regex($"(?i){searchText}"));
            // Scans every page, so all matches are collected before one is chosen.
            document.Pages.Accept(fragmentAbsorber);
            if (fragmentAbsorber.TextFragments.Count > 0)
            {
                // Ordering by page number picks the earliest page containing a match, whatever
                // order the fragments were found in.
                var firstFragment = fragmentAbsorber.TextFragments.OrderBy(y => y.Page.Number).First();
                _logger.LogInformation("Text : {0} ", firstFragment.Text);
                _logger.LogInformation("Position : {0} ", firstFragment.Position);
                _logger.LogInformation("Page: {0}", firstFragment.Page.Number); 
                return firstFragment.Page.Number;
            }

            _logger.LogWarning("Unable to find text with specified search text");
            return null;
        }


        /// <summary>
        /// Returns nulls when no PDF is available, and the caller owns and must dispose any stream
        /// returned.
        /// </summary>
        private (Stream? Stream, string? FileName) getFileStream(Guid fileId)
        {
            var file = _fileStorage.Get(fileId);
            IArtefact? attachmentFile = null;
            // The extension check on the subject name ignores case, so "REPORT.PDF" counts as a
            // PDF.
            if (!string.Equals(Path.GetExtension(file.Subject.File.Info.Name), ".pdf",
                    StringComparison.InvariantCultureIgnoreCase))
            {
                _logger.LogInformation("Unable to find supported subject file");
                // if subject is not pdf try and find pdf attachment
                attachmentFile = file.Artefacts.Where(y => getGeneratedParent(file, y) == file.Id)
                    .FirstOrDefault();

                if (attachmentFile is null
                    || !string.Equals(Path.GetExtension(attachmentFile.Info.Name), ".pdf",
                        StringComparison.InvariantCultureIgnoreCase))
                {
                    _logger.LogWarning("Unable to find supported subject file artefact. Skipping stage");
                    return (null, null);
                }
            }

            // The artefact is preferred when one was selected; otherwise the subject, already
            // known to be a PDF, is opened.
            Stream? docStream = null;
            string? fileName = null;
            if (attachmentFile is not null)
            {
                docStream = attachmentFile.Open();
                fileName = attachmentFile.Info.Name;
            }
            else
            {
                docStream = file.Subject.Open();
                fileName = file.Subject.Name;
            }

            _logger.LogInformation("subject found for extraction");

            return (docStream, fileName);
        }

        /// <summary>
        /// Works out which item produced an artefact from its slash-separated name: a name with no
        /// slash belongs to the file itself.
        /// </summary>
        private static Guid? getGeneratedParent(IFile file, IArtefact attachment)
        {
            var artefactParents = attachment.Info.Name.Split('/').ToList();

            if (artefactParents.Count == 1)
            {
                return file.Id;
            }

            // For "a.msg/b.pdf" the parent name is "a.msg", which is then looked up among the
            // file's attachments.
            var parentName = string.Join('/', artefactParents.Take(artefactParents.Count - 1));

            var attachedParent = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName);

            if (attachedParent?.Info.Id != null)
            {
                // Guid.Parse throws if the attachment Id is not a valid GUID.
                return Guid.Parse(attachedParent.Info.Id);
            }

            // Null means no attachment matched the parent name, so the artefact is not treated as
            // generated from the file.
            return null;
        }

        private async Task<FilterHelper> buildContext(PreProcessorStageContext context)
        {
            // The file is fetched again so its metadata can seed the filter context.
            var file = _fileStorage.Get(context.FileId);
            var builder = new FilterContextBuilderFactory()
                .Default()
                .AddMetadata(file.Metadata)
                .AddFileMetadata(file.Metadata)
                .AddGlobalPlaceholders(_settingsModel);

            // add data from Item
            var item = await GetItem(context.ItemId);

            // The item may be null when no row matches the id.
            builder = builder.AddItem(item, _settingsModel);

            return new FilterHelper(builder.Build());
        }

        private async Task<ItemDto?> GetItem(Guid itemId)
        {
            // A no-tracking read that includes Queue and File; it returns null when the item does
            // not exist.
            return await _indexingReadContext.Items
                .AsNoTracking()
                .Include(i => i.Queue)
                .Include(i => i.File)
                .FirstOrDefaultAsync(y => y.Id == itemId);
        }

        private Guid? getNextStage(PreProcessorStageContext context)
        {
            return _stageLocator.GetNextStage(context, false);
        }

        /// <summary>
        /// All outcome flags start false; Execute sets IsSkip on its own copy when it skips.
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
    }
}
