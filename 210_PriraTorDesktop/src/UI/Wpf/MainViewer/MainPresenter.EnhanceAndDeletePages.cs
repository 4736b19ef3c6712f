/*
 * Handles page-level menu actions in the main viewer: applying image enhancements and rotation,
 * word search-and-redact, duplicating, copying and pasting pages, and deleting pages chosen by
 * selection, prompt, document, position or blank-page detection. Each action that edits pages
 * calls AddSnapshot on _documentBatch before changing any page renders or page order, then
 * refreshes the viewed page and thumbnails through ThumbnailsPresenter. Where pages changed,
 * enhancement and redaction also save through _job and refresh ViewModel.CanUndo. The shared state
 * is _documentBatch, ViewModel, ThumbnailsPresenter and _job. Page mappings read before
 * AddSnapshot are read again afterwards rather than reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Imaging;
using PriraTor.Desktop.Annotate;
using PriraTor.Desktop.Annotate.Elements;
using PriraTor.Desktop.Extensions;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Kfis.Actions;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.Framework;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Ocr;
using PriraTor.Windows.Common;
using PriraTor.Windows.Common.Extensions;
using NodaTime;
using NodaTime.Text;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;
using PriraTor.Annotate.InkStrokeEditor;
using PriraTor.Annotate.Renderers;
using PriraTor.Annotate.Transforms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.Actions.Expressions.Tokens;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Desktop.Jobs.Search;
using PriraTor.Desktop.Jobs.Token;
using PriraTor.Desktop.Jobs.ViewManagers.Dtos;
using PriraTor.Desktop.UI.Wpf.Framework.Controls;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Desktop.UI.Wpf.Viewer.Markup;
using PriraTor.Desktop.UI.Wpf.Viewer.Markup.Views;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Server.Web.Messages;
using PriraTor.UI.Wpf.Framework;
using PriraTor.UI.Wpf.Framework.Workers;
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Recognition;
using SearchAreaPercent = PriraTor.Core.Recognition.SearchAreaPercent;
using PriraTor.Desktop.Jobs.Rendering.Output;
using PriraTor.Desktop.Common.CustomDocumentEvents;
using PriraTor.Desktop.Common.Messaging.DeliveryHandlers;
using PriraTor.Desktop.UI.Wpf.Extensions;
using PriraTor.Windows.Common.Progress;
using Drarivan.ImagXpressSdk;
using PriraTor.Images.Toolkits;
using DrawingRectangle = System.Drawing.Rectangle;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, UserControl>, IActiveDocumentViewManager,
        IJobViewManager, IJobProfileViewManager,
        IOdbcImageViewer, IKfiUserPrompts, IScannerSelectionViewManager, IScanViewManager, ISearchAndRedactProvider,
        IAnnotationViewer, IColourAndBrightnessListener
    {
        #region Menu Actions

        /// <summary>
        /// Runs the enhancements on each requested page and keeps only the results whose outcome is
        /// Success. Each changed page gets its new render stored and its applied enhancements
        /// registered. The method returns true only if at least one page was changed.
        /// </summary>
        private async Task<bool> EnhancePages(IEnumerable<int> page_indexes,
                                              params ImageEnhancement[] enhancements)
        {
            // Annotations are committed before any render is read or replaced, as the other page
            // edits in this file also do.
            CommitAnnotationsToPages();
            // The viewed index and thumbnail selection are captured before the loop. The
            // comparison at the redisplay step and the reselection at the end both use these
            // starting values.
            var viewed_page_index = ViewModel.ViewedPageIndex;
            var selected_page_indexes = ThumbnailsPresenter.SelectedPageIndexes.ToArray();

            var added_snapshot = false;

            // Indexed directly by each requested page index, so every index must lie between zero
            // and the batch page count minus one.
            var page_references = _documentBatch.LookupPages().ToArray();

            foreach (var page_index in page_indexes) {
                _logger.LogDebug($"Enhancing page {page_index + 1}");
                var current_page = page_references[page_index];

                // Save images to interim temp folder, so we don't overwrite the original render image
                var save_path = PathUtil.GenerateTempFilePath(
                    ApplicationInstance.TempFolder, "tif");

                // ToList runs inside Task.Run, so enumerating the results, and with it the
                // enhancement work, happens on the background thread rather than on the UI thread.
                // Each page is written to its own new temp TIFF path.
                var applied_results = (await Task.Run(() => 
                        EnhancementUtil.EnhanceAndSavePage(current_page.Page.PageReference, 
                        save_path, TiffSaveOptionsFromEnhancedImage, _logger, 
                        enhancements).ToList()))
                    .Where(r => r.Outcome == EnhancementOutcome.Success).ToList();

                // A page on which no enhancement succeeded is skipped entirely. It gets no
                // snapshot, no stored render and no thumbnail refresh.
                if (applied_results.Any()) {
                    // Only one snapshot is taken per call, just before the first page's render is
                    // replaced. It is named from that first changed page's results; for example,
                    // two applied enhancements named A and B give "A, B".
                    if (!added_snapshot) {
                        // Save a snapshot with the enhancements that were applied this time
                        var action_name = string.Join(", ", applied_results.Select(r => r.EnhancementName));
                        _documentBatch.AddSnapshot(action_name, ViewModel.ViewedPageIndex);
                        // The lookup is repeated after AddSnapshot so this page and every later
                        // page are updated through the mappings current after the snapshot, not
                        // the ones read at the start.
                        page_references = _documentBatch.LookupPages().ToArray();
                        current_page = page_references[page_index];
                        added_snapshot = true;
                    }

                    // Save the enhanced image to the repository for the current batch, replacing the current render saving
                    // this will provide the ability to undo the enhancements back to the original image
                    BatchRepository.StoreUpdatedPageRender(_documentBatch, current_page.Page, new FilePageReference
                    {
                        Path = save_path,
                        PageNumber = 1
                    });

                    // Register the enhancements that we have applied, so we can undo them to the original image.
                    current_page.Page.RegisterAppliedEnhancements(applied_results);

                    // Page indexes are logged as 1-based page numbers, so index 0 is reported as
                    // page 1.
                    _logger.LogInformation($"Enhanced page {page_index + 1} with {string.Join(", ", applied_results.Where(result => result.Outcome == EnhancementOutcome.Success).Select(result => result.EnhancementName))}");

                    // If the current viewed page was changed, re-display it
                    if (page_index == viewed_page_index) {
                        // Compared with the index captured before the loop, so only the page that
                        // was on screen when the call began is redisplayed.
                        DisplayPage(page_index);
                    }

                    // The viewed page will need to be refreshed to reflect the save to the repository.
                    // Either if it is the viewed page or another page.
                    ThumbnailsPresenter.UpdatePage(current_page);
                }
            }

            // Reselects the thumbnails that were selected before the enhancements ran.
            ThumbnailsPresenter.SelectPages(selected_page_indexes);

            // The batch is saved only when something changed and a job exists. The undo flag and
            // output publishing below run either way.
            if (added_snapshot && _job is not null) {
                _job.SaveBatch();
            }

            ViewModel.CanUndo = _documentBatch.CanUndo;

            await PublishDocumentChangesToOutputManager();

            return added_snapshot;
        }

        /// <summary>
        /// Re-profiles the document only when the KFI panel is shown and the active output manager
        /// is an OutputToKfiTarget. Any exception is logged and swallowed, so a failed profile
        /// never fails the page edit that triggered it.
        /// </summary>
        private async Task PublishDocumentChangesToOutputManager()
        {
            try {
                if (ViewModel.ShowKfiPanel
                    && GetActiveDocumentOutputManagerOrNull() is OutputToKfiTarget) {
                    await ProfileDocument(new DocumentModifiedAction());
                }
            } catch (Exception ex) {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// A null answer from the dialog means nothing was entered; the method returns true and the
        /// pages stay unchanged. Otherwise the decimal angle becomes a rotate enhancement that
        /// always applies. For example, 90 gives the action label "Rotate 90°".
        /// </summary>
        private Task<bool> PromptForCustomRotation(TargetPages target_pages)
        {
            using var rotate_dialog = new Rotate_Dialog(_appContext, _logger);
            var rotate_degrees = rotate_dialog.ShowRotatePrompt(ViewWin32Window, decimal.Zero);

            if (rotate_degrees is null) {
                return Task.FromResult(true);
            }

            return EnhanceTargetPages($"Rotate {rotate_degrees.Value}°", target_pages,
                new ImageEnhancement
                {
                    Enhancement = new RotateEnhancement(Convert.ToDouble(rotate_degrees.Value)),
                    Condition = AlwaysEnhanceCondition.Instance
                });
        }

        /// <summary>
        /// Commits annotations, then opens the search-and-redact dialog, passing this presenter,
        /// which implements ISearchAndRedactProvider below. Any exception from the dialog is logged
        /// and not rethrown.
        /// </summary>
        private void ShowRedactWordsDialog()
        {
            try {
                CommitAnnotationsToPages();
                SearchAndRedactView.ShowDialog(
                    _job.JobConfiguration, _appContext, this, ItemProgressFactory, ViewWin32Window, _logger);
            } catch (Exception e) {
                _logger.LogError("{ex}", e);
            }
        }

        /// <summary>
        /// Keeps ViewModel.IsBusy set for the whole run and clears it in finally, even on failure.
        /// Redaction runs for the single given search profile, with both branding options set to
        /// false. The results are returned whether or not anything changed.
        /// </summary>
        async Task<RedactWordsBatchResult> ISearchAndRedactProvider.RedactPagesAsync(SearchProfile search_profile,
            IItemProgressFactory item_progress_factory)
        {
            ViewModel.IsBusy = true;
            try {
                _logger.LogInformation("Commencing redaction");

                var page_index_to_show = ViewModel.ViewedPageIndex;

                var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(_job.JobConfiguration, ImageXFormat.Tiff);

                var redaction_options = new RedactWordsOptions {
                    AllowBrandingInColour = false,
                    BrandAnnotations = false,
                    BrandAsOpaque = _job.JobConfiguration.BrandAnnotationsAsOpaque,
                    ExtractPdfTextMode = _job.JobConfiguration.ExtractPdfText,
                    ImageSaveOptions = image_save_options,
                    ItemProgressFactory = item_progress_factory,
                    RecognitionOptions = SearchAndRedactUtil.CreateRecognitionOptions(_job.JobConfiguration.OcrLanguage),
                    SearchProfiles = new List<SearchProfile> {
                        search_profile
                    }
                };

                // PageIndex is the zero-based position of each page in batch order.
                var source_pages = _documentBatch.Pages().Select((p, i) => new RedactionSourcePage {
                    PageIndex = i,
                    DocumentPage = p
                }).ToList();

                // The optimiser passed to the redaction run depends on the job's
                // UseImageCleanupForOcr setting.
                var image_optimiser = OcrImageOptimiserFactory.Instance.Create(_job.JobConfiguration.UseImageCleanupForOcr);

                // We want to run this on a background thread, because there is a possibility that the
                // ocr itself can be taxing and slow if there are many pages, so we want to ensure the UI thread
                // is not locked up while we are redacting.
                var results = await Task.Run(() =>
                    MarkupUtil.ApplyRedactionsToPages(redaction_options, source_pages, page_index_to_show, 
                        image_optimiser, _memoryServices, _logger));

                // A failed run, or one where no page reports Changed, leaves the batch untouched,
                // with no snapshot and no save.
                if (results.Succeeded) {
                    if (results.Pages.Any(p => p.Outcome == RedactWordsOutcome.Changed)) {
                        // One snapshot covers every page changed by this redaction run.
                        _documentBatch.AddSnapshot("Redact Words", ViewModel.ViewedPageIndex);

                        var page_mappings = _documentBatch.LookupPages().ToArray();
                        foreach (var page in results.Pages) {
                            if (page.Outcome != RedactWordsOutcome.Changed) {
                                continue;
                            }

                            // Result page numbers are 1-based; for example, page number 3 maps to
                            // index 2.
                            var page_index = page.PageNumber - 1;

                            var page_mapping = page_mappings[page_index];

                            // Each changed page's render is replaced with the file at the page's
                            // SavePath, referring to page 1 of that file.
                            BatchRepository.StoreUpdatedPageRender(_documentBatch, page_mapping.Page, new FilePageReference {
                                Path = page.SavePath,
                                PageNumber = 1
                            });

                            // Only the page that was viewed when the redaction began is
                            // redisplayed; every changed page gets its thumbnail refreshed.
                            if (page_index == page_index_to_show) {
                                DisplayPage(page_index);
                            }

                            ThumbnailsPresenter.UpdatePage(page_mapping);
                        }

                        if (_job is not null) {
                            _job.SaveBatch();
                        }

                        ViewModel.CanUndo = _documentBatch.CanUndo;
                    }
                }

                return results;
            } finally {
                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Chooses TIFF save settings from the enhanced image's bit depth. 1-bit images get Group
        /// IV compression. Any other depth gets automatic compression, with the JPEG greyscale flag
        /// set only for 8 bits, so a 24-bit image has it cleared.
        /// </summary>
        public static SaveOptions TiffSaveOptionsFromEnhancedImage(ImageX image)
        {
            var save_options = new SaveOptions { Format = ImageXFormat.Tiff };

            if (image.BitsPerPixel == 1) {
                // Save bitonal images with G4 compression
                save_options.Tiff.Compression = Compression.GroupIV;
            } else {
                // Save 8/24 bit images with colour/greyscale settings
                save_options.Jpeg.Grayscale = image.BitsPerPixel == 8;
                save_options.Tiff.Compression = Compression.Auto;
                // MultiPage is set to false only in this branch; the 1-bit branch leaves the
                // default in place.
                save_options.Tiff.MultiPage = false;
            }

            return save_options;
        }

        /// <summary>
        /// Inserts clones of the given pages, in the order given, straight after the highest
        /// selected index. For example, indexes [1, 4] insert two clones at index 5, and page 5 is
        /// then displayed. The snapshot label reads "Duplicate 1 Page" or "Duplicate 2 Pages". An
        /// empty array makes Max throw.
        /// </summary>
        private async Task<bool> DuplicatePages(int[] page_indexes)
        {
            CommitAnnotationsToPages();

            _documentBatch.AddSnapshot($"Duplicate {page_indexes.Length} Page{(page_indexes.Length > 1 ? "s" : string.Empty)}",
                ViewModel.ViewedPageIndex);

            // Get the highest page index so we know where to insert the duplicated pages
            var last_duplicated_page_index = page_indexes.Max();

            // Use a temporary list of page mappings to insert the new document pages
            var page_mappings = _documentBatch.LookupPages().ToList();

            var cloned_document_pages = page_indexes.Select(i => new BatchToDocumentPageMapping {
                Page = page_mappings[i].Page.CloneAsNew()
            }).ToArray();

            // Add the cloned pages after the last of the originals selected
            page_mappings.InsertRange(last_duplicated_page_index + 1, cloned_document_pages);

            // The batch itself is not changed until this call, which receives the edited mapping
            // list.
            await UpdateJobBatchOrLocalBatch(page_mappings);

            // Display the first newly added page
            DisplayPage(last_duplicated_page_index + 1);

            return true;
        }

        /// <summary>
        /// Only stores clones in ViewModel.CopiedPages; the batch is unchanged, so no snapshot is
        /// taken.
        /// </summary>
        private Task<bool> CopyPages(int[] page_indexes)
        {
            var page_mappings = _documentBatch.LookupPages().ToList();
            ViewModel.CopiedPages = page_indexes.Select(i => page_mappings[i].Page.CloneAsNew()).ToArray();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Each paste inserts fresh clones of the stored copies, so the same copied set can be
        /// pasted repeatedly without inserting the stored pages themselves. For example, three
        /// copied pages pasted at index 2 occupy indexes 2 to 4, and index 4 is then displayed.
        /// </summary>
        private async Task<bool> PastePages(int insert_at_index)
        {
            _documentBatch.AddSnapshot($"Pasting {ViewModel.CopiedPages.Length} Page{(ViewModel.CopiedPages.Length > 1 ? "s" : string.Empty)}",
                ViewModel.ViewedPageIndex);

            var page_mappings = _documentBatch.LookupPages().ToList();

            var pasted_document_pages = ViewModel.CopiedPages.Select(page => new BatchToDocumentPageMapping {
                Page = page.CloneAsNew()
            }).ToArray();

            page_mappings.InsertRange(insert_at_index, pasted_document_pages);

            await UpdateJobBatchOrLocalBatch(page_mappings);

            // Display the last newly added page
            DisplayPage(insert_at_index + ViewModel.CopiedPages.Length - 1);

            return true;
        }

        /// <summary>
        /// Deletes the selected thumbnails if there are any; otherwise it falls back to the
        /// delete-pages prompt.
        /// </summary>
        private Task<bool> DeleteAnySelectedOrPromptForPages()
        {
            if (ThumbnailsPresenter.SelectedPageIndexes.Any()) {
                return DeletePages(ThumbnailsPresenter.SelectedPageIndexes, true);
            }

            return PromptToDeletePages();
        }

        /// <summary>
        /// Skip(1).Any() is true only for two or more selected pages, so a single selection still
        /// goes to the prompt.
        /// </summary>
        private Task<bool> DeleteMultiSelectedOrPromptForPages()
        {
            if (ThumbnailsPresenter.SelectedPageIndexes.Skip(1).Any()) {
                return DeletePages(ThumbnailsPresenter.SelectedPageIndexes, true);
            }

            return PromptToDeletePages();
        }

        /// <summary>
        /// Deletes the selected thumbnails if there are any; otherwise it deletes only the viewed
        /// page.
        /// </summary>
        private Task<bool> DeleteViewedPageOrSelectedPages()
        {
            if (ThumbnailsPresenter.SelectedPageIndexes.Any()) {
                return DeletePages(ThumbnailsPresenter.SelectedPageIndexes, true);
            }

            return DeletePages(ViewModel.ViewedPageIndex.Wrap(), true);
        }

        /// <summary>
        /// The prompt's default range covers the document that holds the viewed page. For example,
        /// if that document spans batch indexes 4 to 7, the prompt offers pages 5 to 8 out of the
        /// batch's total page count. The chosen 1-based numbers are converted back to zero-based
        /// indexes before deletion.
        /// </summary>
        private Task<bool> PromptToDeletePages()
        {
            var page_mappings = _documentBatch.LookupPages().ToArray();
            var page_mapping = page_mappings[ViewModel.ViewedPageIndex];

            var document_page_numbers = page_mappings.Where(mapping => mapping.DocumentIndex == page_mapping.DocumentIndex)
                .Select(mapping => mapping.BatchPageIndex).ToArray();

            // The batch page indexes start from 0, so we add 1 to
            // convert them to page numbers starting from 1
            var minimum_page_number = document_page_numbers.Min() + 1;
            // Min and Max are never taken on an empty list here, because the viewed page itself
            // always matches its own DocumentIndex.
            var maximum_page_number = document_page_numbers.Max() + 1;

            using var page_select_dlg = new SelectPages_Dialog(_appContext, _logger);

            var page_numbers_to_delete = page_select_dlg.ShowSelectPagesPrompt(
                ViewWin32Window,
                SelectPages_Dialog.SelectPagesMode.Delete,
                minimum_page_number,
                maximum_page_number,
                page_mappings.Length,
                false).Select(page => page - 1).ToArray();

            // An empty selection returns true and deletes nothing.
            if (page_numbers_to_delete.Length == 0) {
                // If the user did not select any pages to delete, we return now
                return Task.FromResult(true);
            }

            return DeletePages(page_numbers_to_delete, false);
        }

        /// <summary>
        /// Deletes every batch page that shares the viewed page's DocumentIndex. The log reports
        /// the document as a 1-based number together with its Guid.
        /// </summary>
        private Task<bool> DeleteDocument()
        {
            var page_mappings = _documentBatch.LookupPages().ToArray();
            var page_mapping = page_mappings[ViewModel.ViewedPageIndex];
            _logger.LogInformation($"User deleted document {page_mapping.DocumentIndex + 1} - {page_mapping.Document.Guid}");

            var pages_to_delete = page_mappings.Where(mapping => mapping.DocumentIndex == page_mapping.DocumentIndex)
                .Select(mapping => mapping.BatchPageIndex);

            return DeletePages(pages_to_delete, false);
        }

        /// <summary>
        /// Deletes from the viewed page to the end, inclusive. For example, in a 10-page batch
        /// viewed at index 6, indexes 6 to 9 are removed.
        /// </summary>
        private Task<bool> DeleteRemainingPages()
        {
            _logger.LogInformation($"User deleted remaining pages from page {ViewModel.ViewedPageNumber}");
            return DeletePages(Enumerable.Range(0, _documentBatch.PageCount()).Skip(ViewModel.ViewedPageIndex), false);
        }

        /// <summary>
        /// Tests each page for blankness, shows progress, and deletes all blank pages in one
        /// DeletePages call at the end. A cached density result from the batch extended properties
        /// is reused unless it reports that a retest is needed. Otherwise the page image is loaded
        /// and analysed, and the new result is cached back where possible.
        /// </summary>
        private Task<bool> DeleteBlankPages(EnhanceProfileConfiguration enhancement_profile)
        {
            _logger.LogInformation("User deleting blank pages");

            var source_pages = _documentBatch.Pages().ToArray();

            var blank_page_percent = Convert.ToDouble(enhancement_profile.BlankPageWhitePercent);

            var pages_to_delete = new List<int>();

            using (var item = _job.ItemProgressFactory.CreateItemProgress(
                "Searching for blank pages", null, source_pages.Length, 0)) {

                // Starts at -1 so the increment at the top of the loop yields 0 for the first
                // page.
                var source_page_index = -1;

                foreach (var source_page in source_pages) {
                    source_page_index++;

                    item.Update($"Page {source_page_index + 1} of {source_pages.Length}",
                        source_page_index);

                    var batch = _job.BatchContext.Batch;
                    var extended_properties = batch.ExtendedProperties as BatchExtendedProperties;
                    // This is null when the batch has no extended properties of this type, has no
                    // density dictionary, or has no entry for this page.
                    var result = extended_properties?.ImageDensityDetails?.ValueOrDefault(source_page.PageReference);
                    var test_required = result == null || result.PageDensityTestRequired(true,
                        enhancement_profile.BlankPageHorizontalAreaPercent, enhancement_profile.BlankPageVerticalAreaPercent, 
                        blank_page_percent, false, decimal.Zero, 0d);

                    if (test_required) {
                        _logger.LogDebug($"Checking density of page {source_page_index + 1}");
                        using var acquirer = new FileImageAcquirer(source_page.PageReference, _logger);
                        using var processor = new Processor(acquirer.ImagXpress) {Image = acquirer.Image};

                        // The search area is computed as a rectangle within the full image, from
                        // the profile's horizontal and vertical area percentages.
                        var page_rect = new DrawingRectangle(0, 0, processor.Image.Width, processor.Image.Height);

                        var searchArea =
                            new SearchAreaPercent(
                                page_rect.Size,
                                new SizeD(enhancement_profile.BlankPageHorizontalAreaPercent,
                                    enhancement_profile.BlankPageVerticalAreaPercent)
                            ).CalculateRectangle();

                        // The white-page tester receives 100 minus the configured white percent;
                        // for example, 99 gives 1.
                        var analyser_options = new ThresholdAnalyserOptions {
                            BlankPageOptions = ThresholdTesterOptions.CreateWhitePageTester(searchArea, 100 - Convert.ToDouble(enhancement_profile.BlankPageWhitePercent))
                        };

                        var analyser_results = new BitonalThresholdAnalyser(
                            acquirer.ImagXpress, processor, null, analyser_options).AnalyseImage();

                        // Set true unless the analyser reports that the threshold was unreachable.
                        var thresholded = !ThresholdTesterResult.ThresholdUnreachable(analyser_results.BlankPageResult);

                        // A new result is created when none was cached. It is written back only if
                        // the density dictionary already exists; otherwise it is used for this
                        // pass alone.
                        result ??= new ImageDensityDetails();
                        result.BlankPageTestResult = DocumentImportManager.CreateImageDensityResult(analyser_results.BlankPageResult,
                            enhancement_profile.BlankPageHorizontalAreaPercent, 
                            enhancement_profile.BlankPageVerticalAreaPercent, blank_page_percent, 
                            thresholded);

                        if (extended_properties?.ImageDensityDetails != null) {
                            extended_properties.ImageDensityDetails[source_page.PageReference] = result;
                        }
                    }

                    // The result is never null here, because it was either cached with no retest
                    // needed or created above.
                    if (result.BlankPageTestResult.WithinThreshold) {
                        _logger.LogInformation($"Removing Page {source_page_index+1} as it is blank");
                        pages_to_delete.Add(source_page_index);
                    }

                    // Cancellation is checked after each page has been evaluated. Cancelling
                    // returns true without deleting any of the blank pages found so far.
                    if (item.UserCancelled) {
                        _logger.LogInformation("User cancelled search for blank pages");
                        item.Complete("Searching for blank pages cancelled");
                        return Task.FromResult(true);
                    }
                }

                item.Complete("Searching for blank pages complete");
            }

            // All blank pages found are deleted in a single call.
            if (pages_to_delete.Any()) {
                return DeletePages(pages_to_delete, false);
            }

            _logger.LogInformation("No blank pages found");
            // If no pages were deleted, we return now
            return Task.FromResult(true);
        }

        #endregion
    }
}
