/*
 * Holds the main presenter's page-editing commands: enhancing, rotating, redacting words, removing
 * blank pages, and duplicating, copying, pasting and deleting pages of the open batch. Each
 * command that changes pages first records an undo snapshot on _documentBatch, then reads the page
 * mappings again. It then either stores a new render for a page or rebuilds the page list through
 * UpdateJobBatchOrLocalBatch. Image work runs under Task.Run, and the view and thumbnails are
 * refreshed after it is awaited. All deletions go through DeletePages, which removes pages from
 * the highest index down and closes the batch when no pages remain.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Jobs.Kfis.Actions;
using PriraTor.Desktop.Jobs.Managers;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.IO;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Imaging;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Recognition;
using PriraTor.Desktop.UI.Wpf.Views;
using PriraTor.Core.Common;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Jobs.Models;
using PriraTor.Core.Jobs.TransformationSteps;
using PriraTor.Ocr;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Primitives.Extensions;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    partial class MainPresenter
    {
        /// <summary>
        /// Enhances each listed page into its own temp TIFF and counts only results with a SUCCESS
        /// outcome. One undo snapshot is added, at the first page that gets any success, and the
        /// method returns whether that happened. For example, with pages 0 and 2, if page 0 gets no
        /// successes and page 2 is deskewed, the snapshot is labelled with page 2's enhancement
        /// names only. Every index must be in range of the batch's page list.
        /// </summary>
        private async Task<bool> EnhancePages(IEnumerable<int> page_indexes, params ImageEnhancement[] enhancements)
        {
            CommitAnnotationsToPages();

            // The viewed page and the thumbnail selection are captured before the loop, so the
            // selection can be restored after UpdatePage calls.
            var viewed_page_index = ViewModel.ViewedPageIndex;
            var selected_page_indexes = ThumbnailsPresenter.SelectedPageIndexes.ToArray();
            var added_snapshot = false;

            var page_references = _documentBatch.LookupPages().ToArray();

            foreach (var page_index in page_indexes)
            {
                _logger.LogDebug($"Enhancing page {page_index + 1}");
                var current_page = page_references[page_index];

                var save_path = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");

                // The enhancement runs off the UI thread. TiffSaveOptionsFromEnhancedImage is
                // passed in so the save format is chosen from each enhanced image's bit depth.
                var applied_enhancements = (await Task.Run(() => EnhancementUtil.EnhanceAndSavePage(current_page.Page.PageReference, save_path, TiffSaveOptionsFromEnhancedImage, logger: _logger, enhancements: enhancements)))
                   .Where(r => r.Outcome == EnhancementOutcome.SUCCESS)
                   .ToList();

                if (applied_enhancements.Any())
                {
                    // The snapshot is taken lazily, so a call in which no page succeeds leaves the
                    // undo history and the batch untouched.
                    if (added_snapshot == false)
                    {
                        var summary = string.Join(", ", applied_enhancements.Select(r => r.EnhancementName));

                        _documentBatch.AddSnapshot(summary, ViewModel.ViewedPageIndex);
                        // The lookup is repeated after AddSnapshot, and current_page is taken
                        // again, so the render is stored against the page objects the batch holds
                        // after the snapshot rather than those read before it.
                        page_references = _documentBatch.LookupPages().ToArray();
                        current_page = page_references[page_index];
                        
                        added_snapshot = true;
                        
                    }
                    // The enhanced image is stored as the first page of the temp file as the
                    // page's new render.
                    BatchManager.StoreUpdatedPageRender(_documentBatch, current_page.Page, new FilePageReference{Path = save_path, PageNumber = 1});
                    
                    current_page.Page.RegisterAppliedEnhancements(applied_enhancements);

                    _logger.LogInformation($"Enhanced page {page_index + 1} with {string.Join(", ", applied_enhancements.Where(result => result.Outcome == EnhancementOutcome.SUCCESS).Select((IEnhancementResult result) => result.EnhancementName))}");

                    // The main view is redrawn only when the changed page is the one on screen;
                    // thumbnails are updated for every changed page.
                    if (page_index == viewed_page_index)
                    {
                        DisplayPage(page_index);
                    }

                    ThumbnailsPresenter.UpdatePage(current_page);
                }
            }

            ThumbnailsPresenter.SelectPages(selected_page_indexes);

            // The job batch is saved only when something actually changed and a job context
            // exists.
            if (added_snapshot && _jobContext != null)
            {
                JobManager.SaveBatch(_jobContext);
            }

            ViewModel.CanUndo = _documentBatch.CanUndo;

            // Runs after the batch and the undo state are updated, so the output manager is
            // profiled against the enhanced pages.
            await PublishDocumentChangesToOutputManager();

            return added_snapshot;
        }

        /// <summary>
        /// Re-profiles the document only when the KFI panel is shown and the active output manager
        /// is an OutputToKfiManager. Exceptions are logged rather than rethrown, so a profiling
        /// failure does not fail the edit that triggered it.
        /// </summary>
        private async Task PublishDocumentChangesToOutputManager()
        {
            try
            {
                if (ViewModel.ShowKfiPanel && GetActiveDocumentOutputManagerOrNull() is OutputToKfiManager)
                {
                    await ProfileDocument(new DocumentModifiedAction());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Opens the rotate dialog with an initial value of 0. A cancelled dialog (no value)
        /// completes with true and makes no change. Otherwise one unconditional rotation by the
        /// chosen degrees is applied to the target pages, labelled for example "Rotate 90°".
        /// </summary>
        private Task<bool> PromptForCustomRotation(TargetPages target_pages)
        {
            using (var rotate_dialog = new Rotate_Dialog(_appContext, _logger))
            {
                var result = rotate_dialog.ShowRotatePrompt(ViewWin32Window, 0);

                return result.HasValue
                    ? EnhanceTargetPages($"Rotate {result.Value}°", target_pages,
                        new ImageEnhancement
                        {
                            Enhancement = new RotateEnhancement(Convert.ToDouble(result.Value)),
                            Condition = AlwaysEnhanceCondition.Instance
                        })
                    : Task.FromResult(true);
            }
        }

        private void ShowRedactWordsDialog()
        {
            try
            {
                // Annotations are committed before the dialog opens. The presenter passes itself
                // as the provider that the dialog calls back through RedactPagesAsync. Any
                // exception is logged and not rethrown.
                CommitAnnotationsToPages();
                SearchAndRedactView.ShowDialog(_jobContext.Job, _appContext, this, ItemProgressFactory, ViewWin32Window, _logger);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Keeps the view busy for the whole redaction, and the finally block clears the flag even
        /// when an exception occurs. The single search profile is run over every batch page with
        /// branding turned off. The result is returned whether or not anything was redacted.
        /// </summary>
        async Task<RedactWordsBatchResult> ISearchAndRedactProvider.RedactPagesAsync(SearchProfile search_profile, PriraTor.Core.Abstractions.Progress.IItemProgressFactory item_progress_factory)
        {
            ViewModel.IsBusy = true;

            try
            {
                _logger.LogInformation("Commencing redaction");
                var viewed_page_index = ViewModel.ViewedPageIndex;

                // Redacted pages are written as TIFF using the job's image save settings.
                var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(_jobContext.Job, ImageXFormat.Tiff);

                var redaction_options = new RedactWordsOptions
                {
                    AllowBrandingInColour = false,
                    BrandAnnotations = false,
                    BrandAsOpaque = _jobContext.Job.BrandAnnotationsAsOpaque,
                    ExtractPdfTextMode = _jobContext.Job.ExtractPdfText,
                    ImageSaveOptions = image_save_options,
                    ItemProgressFactory = item_progress_factory,
                    RecognitionOptions = SearchAndRedactUtil.CreateRecognitionOptions(_jobContext.Job.OcrLanguage),
                    SearchProfiles = new List<SearchProfile> { search_profile }
                };

                // Each source page carries its zero-based position in the batch.
                var source_pages = _documentBatch.Pages()
                    .Select((p, i) => new RedactionSourcePage { PageIndex = i, DocumentPage = p })
                    .ToList();

                var image_optimiser = OcrImageOptimiserFactory.Instance.Create(_jobContext.Job.UseImageCleanupForOcr);

                // Redaction and OCR run off the UI thread. The viewed page index is passed in
                // along with the pages.
                var result = await Task.Run(() => MarkupUtil.ApplyRedactionsToPages(redaction_options, source_pages, viewed_page_index, image_optimiser, _memoryServices, _logger));

                if (result.Succeeded)
                {
                    // A snapshot is added only when at least one page was redacted. Pages with any
                    // other outcome are skipped below and keep their current render.
                    if (result.Pages.Any(p => p.Outcome == RedactWordsOutcome.REDACTED))
                    {
                        _documentBatch.AddSnapshot("Redact Words", ViewModel.ViewedPageIndex);
                        var page_references = _documentBatch.LookupPages().ToArray();

                        foreach (var page_result in result.Pages)
                        {
                            if (page_result.Outcome != RedactWordsOutcome.REDACTED)
                            {
                                continue;
                            }

                            // Page numbers in the result are one-based; for example, PageNumber 3
                            // maps to batch index 2.
                            var page_index = page_result.PageNumber - 1;
                            var current_page = page_references[page_index];

                            // Store the updated redacted page render in the JobPage
                            BatchManager.StoreUpdatedPageRender(_documentBatch, current_page.Page, new FilePageReference { Path = page_result.SavePath, PageNumber = 1 });
                            

                            if (page_index == viewed_page_index)
                            {
                                DisplayPage(page_index);
                            }

                            ThumbnailsPresenter.UpdatePage(current_page);
                        }

                        if (_jobContext != null)
                        {
                            JobManager.SaveBatch(_jobContext);
                        }

                        ViewModel.CanUndo = _documentBatch.CanUndo;
                    }
                }

                return result;
            }
            finally
            {
                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Picks TIFF save options from the enhanced image's bit depth. A 1-bit image uses Group 4
        /// compression. Any other depth uses single-page JPEG-in-TIFF compression, greyscale when
        /// the image is 8 bits per pixel, so a 24-bit colour page is saved as colour JPEG.
        /// </summary>
        public static SaveOptions TiffSaveOptionsFromEnhancedImage(ImageX image)
        {
            var save_options = new SaveOptions
            {
                Format = ImageXFormat.Tiff
            };

            if (image.BitsPerPixel == 1)
            {
                save_options.Tiff.Compression = Compression.Group4;
            }
            else
            {
                save_options.Jpeg.Grayscale = image.BitsPerPixel == 8;
                save_options.Tiff.Compression = Compression.Jpeg;
                save_options.Tiff.MultiPage = false;
            }

            return save_options;
        }

        /// <summary>
        /// Inserts clones of the chosen pages as one block straight after the highest chosen index,
        /// in the order given. For example, [1, 3] in a five-page batch puts clones of pages 1 and
        /// 3 at indexes 4 and 5 and shows index 4. page_indexes must not be empty, because Max
        /// throws on an empty array.
        /// </summary>
        private async Task<bool> DuplicatePages(int[] page_indexes)
        {
            CommitAnnotationsToPages();

            _documentBatch.AddSnapshot($"Duplicate {page_indexes.Length} Page{(page_indexes.Length > 1 ? "s" : string.Empty)}", ViewModel.ViewedPageIndex);

            var last_duplicated_page_index = page_indexes.Max();
            var page_mappings = _documentBatch.LookupPages().ToList();

            var duplicate_page_mappings = page_indexes.Select(i => new BatchToDocumentPageMapping { Page = page_mappings[i].Page.CloneAsNew() }).ToArray();

            page_mappings.InsertRange(last_duplicated_page_index + 1, duplicate_page_mappings);

            await UpdateJobBatchOrLocalBatch(page_mappings);

            DisplayPage(last_duplicated_page_index + 1);

            return true;
        }

        /// <summary>
        /// Copying changes no pages, so it adds no snapshot. It replaces any earlier copies with
        /// fresh clones held on the view model.
        /// </summary>
        private async Task<bool> CopyPages(int[] page_indexes)
        {
            var page_mappings = _documentBatch.LookupPages().ToList();

            ViewModel.CopiedPages = page_indexes
                .Select(i => page_mappings[i].Page.CloneAsNew())
                .ToArray();

            return true;
        }

        /// <summary>
        /// CopiedPages must have been set by CopyPages first. The pages are cloned again at paste
        /// time, so repeated pastes each insert distinct new pages. For example, two copied pages
        /// pasted at index 3 land at 3 and 4, and index 4 is then shown.
        /// </summary>
        private async Task<bool> PastePages(int insert_at_index)
        {
            _documentBatch.AddSnapshot($"Pasting {ViewModel.CopiedPages.Length} Page{(ViewModel.CopiedPages.Length > 1 ? "s" : string.Empty)}", ViewModel.ViewedPageIndex);

            var page_mappings = _documentBatch.LookupPages().ToList();

            // Clone and insert the copied pages as new pages
            var paste_page_mappings = ViewModel.CopiedPages
                .Select(page => new BatchToDocumentPageMapping { Page = page.CloneAsNew() })
                .ToArray();

            page_mappings.InsertRange(insert_at_index, paste_page_mappings);

            await UpdateJobBatchOrLocalBatch(page_mappings);

            DisplayPage(insert_at_index + ViewModel.CopiedPages.Length - 1);

            return true;
        }

        /// <summary>
        /// An existing selection of any size is deleted, with a prompt to confirm any merge of
        /// documents; with no selection, the user is asked which pages to delete.
        /// </summary>
        private Task<bool> DeleteAnySelectedOrPromptForPages()
        {
            if (ThumbnailsPresenter.SelectedPageIndexes.Any())
            {
                return DeletePages(ThumbnailsPresenter.SelectedPageIndexes, true);
            }

            return PromptToDeletePages();
        }

        /// <summary>
        /// Only a selection of two or more pages is deleted directly; a single selected page falls
        /// back to the prompt.
        /// </summary>
        private Task<bool> DeleteMultiSelectedOrPromptForPages()
        {
            // Select second and subsequent indexes
            if (ThumbnailsPresenter.SelectedPageIndexes.Skip(1).Any())
            {
                return DeletePages(ThumbnailsPresenter.SelectedPageIndexes, true);
            }

            return PromptToDeletePages();
        }

        private Task<bool> PromptToDeletePages()
        {
            var page_mappings = _documentBatch.LookupPages().ToArray();
            var page_mapping = page_mappings[ViewModel.ViewedPageIndex];

            // The prompt's default range covers the document that holds the viewed page. For
            // example, a document at batch indexes 4 to 6 opens the dialog at pages 5 to 7.
            var document_page_indexes = page_mappings
                .Where(mapping => mapping.DocumentIndex == page_mapping.DocumentIndex)
                .Select(mapping => mapping.BatchPageIndex)
                .ToArray();

            var start_at = document_page_indexes.Min() + 1;
            var end_at = document_page_indexes.Max() + 1;

            using (var select_pages_dialog = new SelectPages_Dialog(_appContext, _logger))
            {
                var raw_selected_pages = select_pages_dialog.ShowSelectPagesPrompt(ViewWin32Window, SelectPages_Dialog.SelectPagesMode.Delete, start_at, end_at, page_mappings.Length);

                // The dialog works in one-based page numbers, converted back to indexes here. A
                // cancelled or empty choice deletes nothing and returns true.
                var selected_pages = raw_selected_pages?.Select(page => page - 1).ToArray();

                if (selected_pages != null && selected_pages.Any())
                {
                    return DeletePages(selected_pages, false);
                }

                return Task.FromResult(true);
            }
        }

        private Task<bool> DeleteDocument()
        {
            var page_mappings = _documentBatch.LookupPages().ToArray();
            var page_mapping = page_mappings[ViewModel.ViewedPageIndex];

            _logger.LogInformation($"User deleted document {page_mapping.DocumentIndex + 1} - {page_mapping.Document.Guid}");

            // Deletes every batch page that shares the viewed page's document index, without the
            // merge confirmation.
            return DeletePages(page_mappings.Where(mapping => mapping.DocumentIndex == page_mapping.DocumentIndex).Select(mapping => mapping.BatchPageIndex), false);
        }

        private Task<bool> DeleteRemainingPages()
        {
            _logger.LogInformation($"User deleted remaining pages from page {ViewModel.ViewedPageNumber}");

            // Deletes from the viewed page to the end, inclusive. For example, in ten pages with
            // index 6 viewed, indexes 6 to 9 are removed.
            return DeletePages(Enumerable.Range(0, _documentBatch.PageCount()).Skip(ViewModel.ViewedPageIndex), false);
        }

        /// <summary>
        /// Finds blank pages and deletes them without the merge confirmation. A stored density
        /// result is reused when its test does not need rerunning for these profile settings.
        /// Otherwise the page image is analysed and the new result is cached in the batch
        /// properties by page reference. Despite its name, pages_with_lines collects the indexes of
        /// blank pages.
        /// </summary>
        private Task<bool> DeleteBlankPages(EnhanceProfileConfiguration enhancement_profile)
        {
            _logger.LogInformation("User deleting blank pages");

            var pages = _documentBatch.Pages().ToArray();

            var white_percent = Convert.ToDouble(enhancement_profile.BlankPageWhitePercent);
            var pages_with_lines = new List<int>();

            using (var item_progress = _jobContext.ItemProgressFactory.CreateItemProgress("Searching for blank pages", null, pages.Length, 0))
            {
                var index = -1;

                foreach (var page in pages)
                {
                    index++;

                    item_progress.Update($"Page {index + 1} of {pages.Length}", index);

                    var image_density = (_jobContext.BatchContext.Batch.ExtendedProperties as BatchExtendedProperties)
                        ?.ImageDensityDetails?.ValueOrDefault(page.PageReference);

                    // The page is tested when it has no stored density details or when the stored
                    // test does not match the current area and white-percent settings.
                    if (image_density == null || image_density.PageDensityTestRequired(true, enhancement_profile.BlankPageHorizontalAreaPercent, enhancement_profile.BlankPageVerticalAreaPercent, white_percent, false, 0))
                    {
                        _logger.LogDebug($"Checking density of page {index + 1}");

                        using (var file_image_acquirer = new FileImageAcquirer(page.PageReference, _logger))
                        using (var processor = new Processor(file_image_acquirer.ImagXpress))
                        {
                            processor.Image = file_image_acquirer.Image;

                            var area_bounds = new Rectangle(0, 0, processor.Image.Width, processor.Image.Height);
                            // The analysed rectangle is the configured horizontal and vertical
                            // percentage of the full image size.
                            var area_rectangle = new SearchAreaPercent(area_bounds.Size, new SizeD(enhancement_profile.BlankPageHorizontalAreaPercent, enhancement_profile.BlankPageVerticalAreaPercent)).CalculateRectangle();

                            // The tester is given 100 minus the white percent, so a profile value
                            // of 98 passes 2.
                            var threshold_options = new ThresholdAnalyserOptions
                            {
                                BlankPageOptions = ThresholdTesterOptions.CreateWhitePageTester(area_rectangle, 100 - Convert.ToDouble(enhancement_profile.BlankPageWhitePercent))
                            };

                            var results = new BitonalThresholdAnalyser(file_image_acquirer.ImagXpress, processor, null, threshold_options).AnalyseImage();
                            // An unreachable threshold is recorded as an invalid result instead of
                            // being discarded.
                            var valid_results = !ThresholdTesterResult.ThresholdUnreachable(results.BlankPageResult);

                            // The result is cached only when the batch has density details, so a
                            // later search with the same settings can skip reading the image.
                            if (_jobContext.BatchContext.Batch.ExtendedProperties is BatchExtendedProperties batch_properties && batch_properties.ImageDensityDetails != null)
                            {
                                if (image_density == null)
                                {
                                    image_density = new ImageDensityDetails();
                                }

                                image_density.BlankPageTestResult = DocumentImportManager.CreateImageDensityResult(
                                    results.BlankPageResult, enhancement_profile.BlankPageHorizontalAreaPercent,
                                    enhancement_profile.BlankPageVerticalAreaPercent, white_percent, valid_results);

                                batch_properties.ImageDensityDetails[page.PageReference] = image_density;
                            }
                        }
                    }

                    if (image_density.BlankPageTestResult.WithinThreshold)
                    {
                        _logger.LogInformation($"Removing Page {index + 1} as it is blank");
                        pages_with_lines.Add(index);
                    }

                    // Cancellation is checked after each page, and blank pages already found are
                    // discarded rather than deleted.
                    if (item_progress.UserCancelled)
                    {
                        _logger.LogInformation("User cancelled search for blank pages");
                        item_progress.Complete("Searching for blank pages cancelled");
                        return Task.FromResult(true);
                    }
                }

                item_progress.Complete("Searching for blank pages complete");
            }

            if (pages_with_lines.Any())
            {
                return DeletePages(pages_with_lines, false);
            }

            _logger.LogInformation("No blank pages found");

            return Task.FromResult(true);
        }

        /// <summary>
        /// Central delete path. The merge confirmation is optional, and deleting every page needs
        /// its own confirmation. Declining either returns false before any snapshot is taken.
        /// Deleted pages are kept in DeletedPages with their original positions, document, time and
        /// reason.
        /// </summary>
        private async Task<bool> DeletePages(IEnumerable<int> pages_indexes, bool confirm_merge_documents, string reason = "User Deleted Page")
        {
            if (confirm_merge_documents && !ConfirmMergeOfDocumentsFromDeletingPages(pages_indexes))
            {
                _logger.LogInformation("Aborting delete pages operation");
                return false;
            }

            var delete_page_index_list = pages_indexes.ToArray();
            // Removing from the highest index down keeps lower indexes valid. For example,
            // deleting [1, 3] from five pages removes 3 then 1, whereas removing 1 first would
            // shift the original page 4 into index 3.
            delete_page_index_list = delete_page_index_list.OrderByDescending(i => i).ToArray(); // Start delete from the highest page index

            // A delete that would remove every page needs extra confirmation before anything
            // changes.
            if (delete_page_index_list.Length == _documentBatch.PageCount())
            {
                // About to delete all pages
                if (!ConfirmDeletingBatch())
                {
                    _logger.LogInformation("Aborting delete of all pages");
                    return false;
                }
            }

            _documentBatch.AddSnapshot($"Delete {delete_page_index_list.Length} Pages", ViewModel.ViewedPageIndex);
            _logger.LogInformation($"User deleted {delete_page_index_list.Length} page{(delete_page_index_list.Length == 1 ? string.Empty : "s")} ({string.Join(", ", delete_page_index_list.Select(i => $"{i + 1}"))})");

            var page_mappings = _documentBatch.LookupPages().ToList();

            foreach (var i in delete_page_index_list)
            {
                var page_mapping = page_mappings[i];

                // The mapping is read before RemoveAt so its original indexes can be recorded as
                // deleted.
                page_mappings.RemoveAt(i);

                _documentBatch.DeletedPages.Add(new DeletedDocumentPage
                {
                    Page = page_mapping.Page,
                    BatchPageIndex = page_mapping.BatchPageIndex,
                    DocumentIndex = page_mapping.DocumentIndex,
                    DocumentPageIndex = page_mapping.DocumentPageIndex,
                    DocumentGuid = page_mapping.Document.Guid,
                    DeletedDate = NodaTime.SystemClock.Instance.GetCurrentInstant(), 
                    Reason = reason
                });
            }

            await UpdateJobBatchOrLocalBatch(page_mappings);

            var total_pages = _documentBatch.PageCount();

            // With no pages left, the batch is closed as incomplete instead of showing a page.
            if (total_pages == 0)
            {
                // We deleted the entire batch so close it
                await UserCloseIncompleteBatchAsync(CloseBatchOptions.DEFAULT);
            }
            else
            {
                // The viewed index is clamped into the remaining range. For example, viewing index
                // 4 of five pages and deleting indexes 3 and 4 leaves three pages, so index 2 is
                // shown.
                DisplayPage((ViewModel.ViewedPageIndex).Clamp(0, _documentBatch.PageCount() - 1));
            }

            return true;
        }
    }
}
