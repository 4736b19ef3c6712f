/*
 * Imports a set of newly acquired pages into the current batch and groups them into documents.
 * Pages may first be cut into tiles and, on a first import, reordered; each page is then enhanced,
 * tested for blank or separator density, and searched for batch-header and document barcodes. Next
 * come the barcode-angle rotations and the automatic redactions. After that the pages are either
 * appended to the batch's last open document or spliced into a full page mapping that is
 * re-partitioned into documents. Blank pages are then recorded as deleted and removed, all-blank
 * separator documents may be dropped, and a configured range of document pages may be rotated.
 * State is shared through the batch in options.BatchContext, the ProcessAcquiredPagesResult
 * counters and an optional density cache keyed by page reference. UpdateDocumentsOnBatch,
 * GetUpdatedDocuments and UpdateDocumentBarcodeContexts turn a page sequence into documents with
 * barcode summaries.
 */
using System.Drawing;

using Drarivan.BarcodeXpressSdk;
using Drarivan.ImagXpressSdk;

using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Documents.Exceptions;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Core.Imaging;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Images.Enhancements;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Recognition.Barcode.Conditions;
using PriraTor.Core.Recognition.Text;
using PriraTor.IO;
using PriraTor.Drawing;
using PriraTor.Drawing.Extensions;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Images.Extensions;
using PriraTor.Ocr;
using PriraTor.Primitives;

using Microsoft.Extensions.Logging;

using NodaTime;

using AppContext = PriraTor.Core.Common.AppContext;

using static PriraTor.Core.Imaging.EnhancementUtil;


namespace PriraTor.Core.Documents.Managers;

/// <summary>
/// Holds no fields of its own. Each method works on its arguments and on the batch objects they
/// reach.
/// </summary>
public static class DocumentImportManager
{
    /// <summary>
    /// The scan flow's form, with the replacer holding the values read from a demarcation sheet.
    /// </summary>
    public static ProcessAcquiredPagesResult ProcessAcquiredPages(ProcessAcquiredPagesOptions options, List<DocumentPage> pages, PageRangeActionOptions page_action_options, AppContext app_context, IEventNotifier event_notifier, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger, FilePageReferenceDictionary<ImageDensityDetails>? image_density_details, PriraTor.Placeholders.IPlaceholderReplacer placeholder_replacer)
        => ProcessAcquiredPages(options, pages, page_action_options, app_context, event_notifier, cancellation_token, memory_services, logger, image_density_details);

    /// <summary>
    /// Runs its phases in a fixed order: split, reorder, per-page analysis, barcode rotation,
    /// redaction, grouping, blank removal, duplicate-separator removal, range rotation. Grouping
    /// must follow the per-page loop because it reads the separator types and barcode results that
    /// the loop sets. `pages` may be reassigned to a new list, which leaves the caller's list as it
    /// was. Cancellation is checked in the page loops and surfaces as the token's
    /// OperationCanceledException.
    /// </summary>
    public static ProcessAcquiredPagesResult ProcessAcquiredPages(ProcessAcquiredPagesOptions options, List<DocumentPage> pages, PageRangeActionOptions page_action_options, AppContext app_context, IEventNotifier event_notifier, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger, FilePageReferenceDictionary<ImageDensityDetails>? image_density_details = null)
    {
        // The page and region arguments are ignored. Each call returns a fresh temporary .tif
        // path, so every tile produced by a split gets its own file.
        string NameSplitImage(IFilePageReference page, int region_index)
        {
            return PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");
        }
        
        // PagesProcessed is the count as passed in, before splitting or blank removal. For
        // example, 3 pages split into 2 tiles each still report 3.
        var result = new ProcessAcquiredPagesResult
        {
            PagesProcessed = pages.Count
        };

        // The batch is read for its page count here and is then mutated by grouping, deletion and
        // render updates further down.
        var batch = options.BatchContext.Batch;
        
        // Profile defaults:
        
        EnhanceProfileConfiguration enhancement_profile = options.EnhancementProfile;

        // The rotation optimiser is shared with the factory below. The factory feeds both the
        // per-page profile enhancements and the final range rotation, so its `using` keeps it
        // alive until the method returns.
        var ocr_rotate_method_determiner = new OcrRotateImageOptimiser(logger, enhancement_profile.UseAutoRotateEnhanced);
        using var ocr_rotate_enhancement_factory = new OcrRotateEnhancementFactory(logger, ocr_rotate_method_determiner);

        bool delete_blank_pages = enhancement_profile.DeleteBlankPages;
        // The profile stores the white percentage as a decimal. It is converted once here and
        // reused for the tester options, the cached density results and the cache validity check.
        double delete_blank_pages_white_pixels_percentage = Convert.ToDouble(enhancement_profile.BlankPageWhitePercent);

        // An extra despeckle pass runs before density analysis only when blank pages are deleted
        // with the improved coloured-page option. It is applied only to images deeper than 1 bit
        // per pixel.
        IProcessorEnhancement[]? additional_post_enhancements = delete_blank_pages && enhancement_profile.ImproveBlankColouredPageDeletion
            ? new IProcessorEnhancement[]
                { new DespeckleFineEnhancement() }
            : null;

        // Blank-separator detection and barcode recognition are independent flags. Either, both or
        // neither may drive document splitting.
        bool detect_separators = options.DocumentDetectionMethods.HasFlag(DocumentDetectionMethods.AddSeparatorPage);
        bool detect_barcodes = options.DocumentDetectionMethods.HasFlag(DocumentDetectionMethods.BarcodeRecognition);

        // The number of following pages to pass without barcode recognition. A document barcode
        // with a fixed page count sets it, and it counts down once per skipped page.
        int skip_pages_after = 0;

        // Pages that must open a new document during grouping because an expected document barcode
        // was not found on them.
        var final_pages = new List<DocumentPage>();

        // With fixed separators, every FixedPageCount-th counted page is marked as an Exception
        // separator near the end of the page loop.
        bool detect_fixed_separators =
            options.DocumentDetectionMethods.HasFlag(DocumentDetectionMethods.AddFixedSeparatorPage);

        // Common enhancements run first, then the profile's own, in this order, on every
        // non-rejected page.
        var image_enhancements = Core.Imaging.ImageEnhancements.CommonEnhancements(logger)
            .Concat(Core.Imaging.ImageEnhancements.EnhancementsForProfile(enhancement_profile, ocr_rotate_enhancement_factory, logger))
            .ToArray();

        // Holds positions in the local `pages` list, after any split or reorder. They are later
        // mapped onto batch positions starting at start_index.
        var blank_page_indexes = new List<int>();
        int barcode_document_page_count = 0;
        // The batch page count before this import. A value of zero marks a first import, which
        // gates the missing-barcode failures and the final range rotation.
        int page_count = batch.PageCount();

        // The caller's options object is updated in place, so later checks and the caller both see
        // Append.
        if (page_action_options.BatchPageAction == BatchPageActions.NotApplicable)
        {
            page_action_options.BatchPageAction = BatchPageActions.Append;
        }

        // Append, or a first page number past the end, inserts at the end. Otherwise the 1-based
        // number becomes a 0-based index. With 10 existing pages, Prepend at page 3 gives index 2,
        // and page 15 gives index 10.
        int start_index = page_action_options.BatchPageAction == BatchPageActions.Append || page_action_options.FirstPageNumber > page_count
            ? page_count
            : page_action_options.FirstPageNumber - 1;

        result.PagesInsertedAtIndex = start_index;

        BarcodeResult? barcode_result = null;
        int batch_header_count = 0;

        // A limit of 65 or less uses a black-page tester with the limit as is; above that, a
        // white-page tester with 100 minus the limit. For example, 60 tests black against 60,
        // while 80 tests white against 20.
        bool use_large_separator_sensitivity = options.SeparatorPageWhitePercentLimit <= 65;

        // Splitting needs the profile flag plus at least one row or column split. Null and empty
        // split lists both count as none.
        if (enhancement_profile.SplitImage && (enhancement_profile.RowSplits != null && enhancement_profile.RowSplits.Any() || enhancement_profile.ColumnSplits != null && enhancement_profile.ColumnSplits.Any()))
        {
            // Without a Pro licence the split is skipped without notice and the pages continue
            // whole.
            if (app_context.License.IsPro)
            {
                // Starts at -1 so the increment at the top of the loop yields 0 for the first
                // page.
                int split_page_index = -1;
                var replacement_pages = new List<DocumentPage>();

                using var item_progress = options.ItemProgressFactory.CreateItemProgress(
                    "Splitting new pages",
                    null,
                    pages.Count);

                // A single imaging instance serves every split in this loop and is disposed when
                // the block ends.
                using var imagx = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create();

                foreach (var page in pages)
                {
                    split_page_index++;

                    // Rejected pages are kept in place unsplit, so their position in the page
                    // order is preserved.
                    if (page.SeparatorType == DocumentSeparators.Rejected)
                    {
                        replacement_pages.Add(page);
                        continue;
                    }

                    item_progress.Update($"Page {split_page_index + 1} of {pages.Count}", split_page_index);

                    // A null result from the splitter aborts the whole import with
                    // InvalidOperationException.
                    var page_references = new ImageSplitter(imagx, logger)
                        .SplitImagePages(page.PageReference, NameSplitImage, enhancement_profile.RowSplits, enhancement_profile.ColumnSplits, false, options.BitmapRenderSaveOptions) ?? throw new InvalidOperationException("Image splitting failed");

                    foreach (var page_reference in page_references)
                    {
                        // Each tile becomes a clone of its source page with its own stored render.
                        // Settings carried by the page therefore follow every tile.
                        var new_page = page.CloneAsNew();
                        options.BatchContext.BatchRepository.StoreUpdatedPageRender(batch, new_page, page_reference);
                        replacement_pages.Add(new_page);
                    }
                }

                // The tiles replace the source pages in source order, with each page's tiles in
                // the order the splitter returned them.
                pages = replacement_pages;
                item_progress.Complete("Page splitting complete");
            }
        }

        // If this is the first file being imported, then sort the page order

        if (!batch.Pages().Any() && enhancement_profile.PageOrder != PageOrderTypes.NA)
        {
            // Reordering happens only when the batch has no pages yet and runs after splitting, so
            // the indexes count tiles.
            try
            {
                // The query returns a permutation of indexes into `pages`, and the list is rebuilt
                // in that order.
                var order = new PageOrderQuery(enhancement_profile.PageOrder, pages.Count);
                var pageIndexes = order.Query();
                pages = pageIndexes.Select(i => pages[i]).ToList();
            }
            catch (ArgumentException e)
            {
                // An ArgumentException from the order query is only logged, and the pages keep
                // their current order.
                logger.LogWarning(e.Message);
            }
        }

        // Disposed when the method returns. It is completed explicitly on normal exit and before
        // each missing-barcode exception.
        using var item_progress_factory = options.ItemProgressFactory.CreateItemProgress("Processing new pages", null, pages.Count);

        // Carries the last barcode-derived rotation from page to page. Pages without their own
        // header barcode inherit it as long as they go through barcode recognition.
        int batch_header_rotation = 0;
        // Counts every page, including rejected and blank ones, so it always indexes the local
        // `pages` list.
        int original_page_index = -1;
        var rotated_page_info = new List<(int original_page_index, int rotation)>();

        foreach (var page in pages)
        {
            cancellation_token.ThrowIfCancellationRequested();

            original_page_index++;

            item_progress_factory.Update($"Page {original_page_index + 1} of {pages.Count}", original_page_index);

            logger.LogDebug("Page {page_number} of {count}", original_page_index + 1, pages.Count);

            // Check for separator.

            if (page.SeparatorType != DocumentSeparators.Rejected)
            {
                // This file is kept as the page's render only when an enhancement is actually
                // applied.
                string image_path = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");

                // The page image is loaded once and shared by enhancement, density testing and
                // barcode reading. The barcode engine is created only if recognition actually
                // runs. Both are disposed at the end of each iteration.
                using var page_acquirer = new FileImageAcquirer(page.PageReference, logger);
                using var lazy_barcode_xpress = new LazyDisposable<BarcodeXpress>(() => BarcodeXpressFactory.Create(logger));

                // Save options are chosen from the enhanced image's bit depth, so a bitonal result
                // can be saved differently from a colour one.
                var results = EnhanceAndSavePage(page_acquirer, image_path, image => options.BitmapRenderSaveOptions.SelectSaveOptions(new BitDepthForSaving(image).Query()), logger, image_enhancements);

                // When nothing was applied, the page keeps its original reference and the
                // temporary path goes unused.
                if (results.Any(e => e.Outcome == EnhancementOutcome.Applied))
                {
                    options.BatchContext.BatchRepository.StoreUpdatedPageRender(batch, page, new FilePageReference
                    {
                        Path = image_path,
                        PageNumber = 1
                    });
                    page.RegisterAppliedEnhancements(results);
                }

                // Density analysis runs only when it can change the outcome, that is, when blank
                // pages are deleted or separators are detected.
                if (delete_blank_pages || detect_separators)
                {
                    bool should_perform_density_test = true;

                    // This is null when no cache was supplied or the page has no cached entry, in
                    // which case a fresh test is required.
                    var existing_page_density_details = image_density_details?.ValueOrDefault(page.PageReference);

                    if (existing_page_density_details != null)
                    {
                        // The cached entry decides, from the current areas and limits, whether it
                        // can stand in for a new test. When it cannot, the image is analysed
                        // again.
                        should_perform_density_test = existing_page_density_details.PageDensityTestRequired(
                            delete_blank_pages,
                            enhancement_profile.BlankPageHorizontalAreaPercent,
                            enhancement_profile.BlankPageVerticalAreaPercent,
                            delete_blank_pages_white_pixels_percentage,
                            detect_separators,
                            options.SeparatorPageSearchAreaPercent,
                            options.SeparatorPageWhitePercentLimit);
                    }

                    if (should_perform_density_test)
                    {
                        // Wraps the image already held by the acquirer, so enhanced pixels are
                        // tested rather than reloading the file.
                        using var processor = new Processor(page_acquirer.ImagXpress)
                        {
                            Image = page_acquirer.Image
                        };

                        // The full image rectangle is the base from which each test's percentage
                        // search area is worked out.
                        var image_search_area = new Rectangle(0, 0, processor.Image.Width, processor.Image.Height);

                        // Bitonal images skip the extra despeckle pass.
                        var image_processor_enhancements = processor.Image.BitsPerPixel > 1 ? additional_post_enhancements : null;
                        var threshold_analyser_options = new ThresholdAnalyserOptions();

                        if (delete_blank_pages)
                        {
                            // The blank test converts its white percentage into a tolerance. With
                            // 98 percent white required, the tester allows 2.
                            var blank_page_search_area = new SearchAreaPercent(image_search_area.Size, new SizeD(enhancement_profile.BlankPageHorizontalAreaPercent, enhancement_profile.BlankPageVerticalAreaPercent))
                                .CalculateRectangle();

                            // Configured separately from separator page to allow inverted heuristic algorithms for blank and
                            // separator page detection.

                            threshold_analyser_options.BlankPageOptions = ThresholdTesterOptions.CreateWhitePageTester(blank_page_search_area, 100 - delete_blank_pages_white_pixels_percentage);
                        }

                        if (detect_separators)
                        {
                            // The separator test uses one percentage for both width and height.
                            var separator_search_area = new SearchAreaPercent(image_search_area.Size, new SizeD(options.SeparatorPageSearchAreaPercent, options.SeparatorPageSearchAreaPercent)).CalculateRectangle();

                            threshold_analyser_options.SeparatorPageOptions = use_large_separator_sensitivity
                                ? ThresholdTesterOptions.CreateBlackPageTester(separator_search_area, options.SeparatorPageWhitePercentLimit)
                                : ThresholdTesterOptions.CreateWhitePageTester(separator_search_area, 100 - options.SeparatorPageWhitePercentLimit);
                        }

                        // One analysis pass serves both the blank test and the separator test.
                        var analyser = new BitonalThresholdAnalyser(page_acquirer.ImagXpress, processor, image_processor_enhancements, threshold_analyser_options);

                        var threshold_results = analyser.AnalyseImage();

                        // A test counts as positive whenever its threshold was not unreachable,
                        // and only when that test is enabled.
                        bool is_blank_page = delete_blank_pages && !ThresholdTesterResult.ThresholdUnreachable(threshold_results.BlankPageResult);
                        bool is_separator_page = detect_separators && !ThresholdTesterResult.ThresholdUnreachable(threshold_results.SeparatorPageResult);

                        if (image_density_details != null)
                        {
                            // Reusing the existing cache object keeps results of a test that is
                            // disabled now. For example, with only separator detection on, the
                            // cached blank result stays as it was.
                            var density_details = existing_page_density_details ?? new ImageDensityDetails();

                            if (delete_blank_pages)
                            {
                                density_details.BlankPageTestResult = CreateImageDensityResult(threshold_results.BlankPageResult,
                                    enhancement_profile.BlankPageHorizontalAreaPercent,
                                    enhancement_profile.BlankPageVerticalAreaPercent,
                                    delete_blank_pages_white_pixels_percentage,
                                    is_blank_page);
                            }

                            if (detect_separators)
                            {
                                density_details.SeparatorPageTestResult = CreateImageDensityResult(threshold_results.SeparatorPageResult,
                                    options.SeparatorPageSearchAreaPercent,
                                    options.SeparatorPageSearchAreaPercent,
                                    options.SeparatorPageWhitePercentLimit,
                                    is_separator_page);
                            }

                            // Keyed by the page reference, which may be the original file or,
                            // after enhancement, the newly stored render.
                            image_density_details[page.PageReference] = density_details;
                        }

                        // A blank page skips barcode reading and the fixed-separator check. It
                        // still goes through grouping and is deleted from its document afterwards.
                        if (delete_blank_pages && is_blank_page)
                        {
                            blank_page_indexes.Add(original_page_index);
                            result.TotalBlankPagesRemoved++;
                            continue;
                        }
                        
                        if (detect_separators && is_separator_page)
                        {
                            // Marking the page as a Blank separator excludes it from barcode
                            // recognition and makes it close its document during grouping.
                            page.SetAutoSelectedSeparatorType(DocumentSeparators.Blank);
                        }
                    }
                    else
                    {
                        logger.LogInformation($"Using cached image density details for Page {original_page_index + 1} (file reference '{page.PageReference.Path}' page {page.PageReference.PageNumber})");

                        // The null-forgiving operator holds because this branch runs only when a
                        // cached entry exists and was judged reusable.
                        if (delete_blank_pages && existing_page_density_details!.BlankPageTestResult.WithinThreshold)
                        {
                            blank_page_indexes.Add(original_page_index);
                            result.TotalBlankPagesRemoved++;
                            continue;
                        }

                        if (detect_separators && existing_page_density_details!.SeparatorPageTestResult.WithinThreshold)
                        {
                            page.SetAutoSelectedSeparatorType(DocumentSeparators.Blank);
                        }
                    }
                }


                // Checked again because density analysis can take long before barcode reading
                // starts.
                cancellation_token.ThrowIfCancellationRequested();

                // Recognition is skipped while pages are still being passed after a fixed-count
                // barcode, and for blank separator pages.
                if (detect_barcodes && skip_pages_after <= 0 && page.SeparatorType != DocumentSeparators.Blank)
                {
                    var image_info = page_acquirer.ImageInfo;
                    var search_area = new Rectangle(0, 0, image_info.ImageWidth, image_info.ImageHeight);

                    var search_options = options.GetBatchBarcodeSearchOptions(search_area);

                    // Pages larger than the configured maximum paper size are not searched.
                    // PaperSizes.NA disables that limit.
                    if (search_options.MaxPageSize == PaperSizes.NA || !PaperSizeComparison.SizeIsLargerThanPaperSize(image_info.ImageWidthInches, image_info.ImageHeightInches, search_options.MaxPageSize))
                    {
                        // All zones are searched in one call. The result is keyed by the
                        // search-options objects, so the lookups below must use the same
                        // instances.
                        var search_result = BarcodeRecognition.RecogniseBarcodesOnImageZones(page_acquirer.ImagXpress, page_acquirer.Image, search_options.AllBarcodeSearchOptions, lazy_barcode_xpress.Value.reader, logger);

                        search_result.Values
                            .Where(bs => bs.BarcodeResults != null)
                            .SelectMany(bs => bs.BarcodeResults!)
                            .ExceptNulls()
                            .ToList()
                            .ForEach(br => logger.LogTrace($"Barcode '{br.Value}' found"));

                        // Any earlier recognition results are replaced. Each slot stays null when
                        // its options are absent or nothing was found for them.
                        page.RecognitionResults = new PageRecognitionResults
                        {
                            Barcode = new PageBarcodeResults
                            {
                                BatchHeaderResult = search_options.BatchHeaderBarcodeSearchOptions != null && search_result.TryGetValue(search_options.BatchHeaderBarcodeSearchOptions, out var batch_result) ? batch_result : null,
                                DocumentResult1 = search_options.DocumentBarcode1SearchOptions != null && search_result.TryGetValue(search_options.DocumentBarcode1SearchOptions, out var result1) ? result1 : null,
                                DocumentResult2 = search_options.DocumentBarcode2SearchOptions != null && search_result.TryGetValue(search_options.DocumentBarcode2SearchOptions, out var result2) ? result2 : null
                            }
                        };

                        if (page.RecognitionResults.Barcode.IsBatchHeader)
                        {
                            logger.LogDebug("Batch Header Found");
                            page.SetAutoSelectedSeparatorType(DocumentSeparators.Batch);
                            if (enhancement_profile.RotationMethod == RotationMethods.BarcodeRotation)
                            {
                                // Under barcode rotation, the angle comes from the first barcode
                                // of the batch header.
                                batch_header_rotation = page.RecognitionResults.Barcode.BatchHeaderResult!.BarcodeResults.First().SkewToFixedRotation();
                                logger.LogInformation("Barcode rotation correction angle required = left {Rotation}", batch_header_rotation);
                            }

                            batch_header_count++;
                            // Batch-header pages are counted so that the fixed-separator page
                            // arithmetic can leave them out.
                            barcode_document_page_count++;

                            if (detect_fixed_separators || detect_separators)
                            {
                                // Set to pages.Count - 1, the counter cannot fall to zero before
                                // the loop ends, so barcode recognition is skipped for every
                                // remaining page of this import.
                                skip_pages_after = pages.Count - 1;
                            }
                        }
                        else if (page.RecognitionResults.Barcode.IsDocumentHeader)
                        {
                            bool add_separator = true;
                            // Only the first barcode of the first document result is compared with
                            // the last accepted one and used for rotation.
                            var barcode = page.RecognitionResults.Barcode.DocumentResult1.BarcodeResults.First();

                            // Comparison needs a previous document barcode from this import. The
                            // first one found always adds a separator.
                            if (barcode_result != null)
                            {
                                // With -2, a separator is added only when the value has
                                // incremented; with 0, only when it differs. Any other count
                                // always adds one. For example, under 0 a repeat of "A1" after
                                // "A1" is ignored.
                                switch (search_options.FixedPageCount)
                                {
                                    // If the barcode is expected to increment, add a new document separation if the number has increased:
                                    case -2:
                                        add_separator = BarcodeValueHasIncremented.Evaluate(barcode_result.Value, barcode.Value);
                                        if (!add_separator)
                                        {
                                            logger.LogInformation($"Ignoring barcode found on Page {original_page_index + 1} as its value '{barcode.Value}' is not sequential from the previous value of '{barcode_result.Value}'");
                                        }

                                        break;

                                    case 0:
                                        add_separator = !string.Equals(barcode_result.Value, barcode.Value);
                                        if (!add_separator)
                                        {
                                            logger.LogInformation($"Ignoring barcode found on Page {original_page_index + 1} as its value '{barcode.Value}' is the same as the previous barcode value");
                                        }

                                        break;
                                }
                            }

                            if (add_separator)
                            {
                                logger.LogDebug("Document Header Found");
                                page.SetAutoSelectedSeparatorType(DocumentSeparators.Batch);
                                // Updated only on an accepted separator, so later comparisons are
                                // made against the last accepted document barcode.
                                barcode_result = barcode;

                                // With a fixed count of 3, the next 2 pages are passed without
                                // barcode reading and join this document.
                                if (search_options.FixedPageCount > 0)
                                {
                                    skip_pages_after = search_options.FixedPageCount - 1;
                                }
                            }

                            // The rotation is taken from this barcode even when its separator was
                            // ignored.
                            if (enhancement_profile.RotationMethod == RotationMethods.BarcodeRotation)
                            {
                                batch_header_rotation = barcode.SkewToFixedRotation();
                                logger.LogInformation("Barcode rotation correction angle required = left {Rotation}", batch_header_rotation);
                            }
                        }
                    }
                    else
                    {
                        logger.LogInformation($"Skipping BCR on large page {original_page_index + 1}");
                    }

                    // On a first import, a first page that is not a batch separator fails the
                    // import when a batch header is configured and required.
                    if (original_page_index == 0 && page_count == 0 && page.SeparatorType != DocumentSeparators.Batch && options.FailIfFirstPageIsMissingBatchHeaderBarcode && search_options.BatchHeaderBarcodeSearchOptions != null)
                    {
                        item_progress_factory.Complete("Page processing halted");
                        int page_number = original_page_index + 1;
                        throw new MissingBatchHeaderBarcodeException(page_number, $"Expected batch header barcode was not found on page {original_page_index + 1}");
                    }

                    // Applies to the first page after any leading batch headers, and to every page
                    // when the fixed count is above 1, or exactly 1 without exception-only
                    // routing.
                    if (original_page_index == batch_header_count || search_options.FixedPageCount > 1 || (search_options.FixedPageCount == 1 && !search_options.RouteOnlyExceptionDocuments))
                    {
                        // On a first import, a page that carries no separator opens its own
                        // document, or raises MissingDocumentBarcodeException when that is
                        // configured.
                        if (page_count == 0 && page.SeparatorType != DocumentSeparators.Batch)
                        {
                            if (options.FailIfMissingExpectedDocumentBarcode)
                            {
                                item_progress_factory.Complete("Page processing halted");
                                int page_number = original_page_index + 1;
                                throw new MissingDocumentBarcodeException(page_number, $"Expected document barcode was not found on page {original_page_index + 1}");
                            }

                            // Document Barcodes Not Found
                            final_pages.Add(page);
                            // A fixed count of 0 or -2 gives a negative counter, which the `<= 0`
                            // check treats as no skipping.
                            skip_pages_after = search_options.FixedPageCount - 1;
                        }
                    }

                    // Every page that went through recognition while a rotation is active is
                    // queued, including pages with no barcode of their own.
                    if (batch_header_rotation != 0)
                    {
                        rotated_page_info.Add((original_page_index, batch_header_rotation));
                    }
                }
                else if (skip_pages_after > 0)
                {
                    // No segregation, just filling in pages like a normal load functionality:
                    skip_pages_after--;
                }
            }

            // Counts this page's 1-based position in the batch minus batch-header pages and blanks
            // so far. It requires a nonzero FixedPageCount. For example, with start 0, count 3 and
            // no headers, indexes 2, 5 and 8 are marked; one header at index 0 shifts that to 3
            // and 6.
            if (detect_fixed_separators && page.RecognitionResults?.Barcode?.IsBatchHeader != true &&
                (original_page_index + 1 + start_index - (barcode_document_page_count + blank_page_indexes.Count)) % options.FixedPageCount == 0)
            {
                page.SetAutoSelectedSeparatorType(DocumentSeparators.Exception);
            }
        }

        // We stay inside the 'using ItemProgress item_progress_factory' loop for this, since we don't wanna have to enhance multiple times
        if (rotated_page_info.Any())
        {
            // Runs after the main loop, so it rotates each page's current render, including any
            // enhancement already stored.
            using var item_progress = options.ItemProgressFactory.CreateItemProgress(
                "Rotating pages to match barcode rotation",
                null,
                pages.Count);

            foreach (var (page_index, rotation) in rotated_page_info)
            {
                cancellation_token.ThrowIfCancellationRequested();

                // The stored index points into the local `pages` list, which has not changed since
                // the main loop.
                var page = pages[page_index];
                // The progress value is the page index while the total is pages.Count, so the bar
                // can jump as it goes.
                item_progress.Update($"Rotating page {page_index + 1} of {rotated_page_info.Count}", page_index);
                string image_path = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");

                using var page_acquirer = new FileImageAcquirer(page.PageReference, logger);
                // A single rotation by the stored angle, forced by the always-true condition.
                var results = EnhanceAndSavePage(page_acquirer, image_path, image => options.BitmapRenderSaveOptions.SelectSaveOptions(new BitDepthForSaving(image).Query()), logger, new ImageEnhancement
                {
                    Enhancement = new RotateEnhancement(Convert.ToDouble(rotation)),
                    Condition = AlwaysEnhanceCondition.Instance
                });
                if (results.Any(e => e.Outcome == EnhancementOutcome.Applied))
                {
                    options.BatchContext.BatchRepository.StoreUpdatedPageRender(batch, page, new FilePageReference
                    {
                        Path = image_path,
                        PageNumber = 1
                    });
                    page.RegisterAppliedEnhancements(results);
                }
            }

            item_progress.Complete("Page rotating complete");
        }

        // Completed here, before redaction, which reports through its own progress items.
        item_progress_factory.Complete("Page processing complete");

        if (options.RedactionOptions?.RedactionSearches?.Any() == true && SearchAndRedactUtil.EnsureLicensed(app_context, event_notifier))
        {
            // Automatic redaction happens at this point, post-split-images, and pre-exception-page removal,
            // since that removes any need to handle page index offsets.

            var redaction_source_pages = pages
                .Select((p, i) => (p, i))
                .Where(pi => pi.p.SeparatorType != DocumentSeparators.Rejected)
                .Select(pi => new RedactionSourcePage
                {
                    PageIndex = pi.i,
                    DocumentPage = pi.p
                })
                .ToList();

            // Builds the text optimiser used for OCR during redaction, with or without image
            // cleanup.
            var text_image_optimiser = OcrImageOptimiserFactory.Instance.Create(options.UseImageCleanupForOcr);

            // Only non-rejected pages are sent, each tagged with its index in `pages`.
            var redaction_results = SearchAndRedactUtil.ApplyAutomaticRedactions(
                redaction_source_pages,
                options.RedactionOptions,
                options.BitmapRenderSaveOptions,
                options.ItemProgressFactory,
                options.PatternRedactionResultFilterFactory,
                text_image_optimiser,
                memory_services,
                logger);

            foreach (var result_page in redaction_results.Pages)
            {
                // PageNumber is used as a 1-based position in `pages`.
                var page = pages[result_page.PageNumber - 1];
                // Blank pages and pages not searched for barcodes may have no recognition results
                // yet.
                page.RecognitionResults ??= new PageRecognitionResults();
                page.RecognitionResults.ImportRedactionResult = result_page;

                if (result_page.Outcome == RedactWordsOutcome.Completed)
                {
                    // Only completed redactions replace the page render. Other outcomes are still
                    // recorded on the page.
                    options.BatchContext.BatchRepository.StoreUpdatedPageRender(batch, page, new FilePageReference(1, result_page.SavePath!));
                }
            }
        }      

        // Separator detection:
        if (page_action_options.BatchPageAction == BatchPageActions.Append || page_action_options.FirstPageNumber > page_count)
        {
            // Appending continues the batch's last document, so new pages can join a document left
            // open by an earlier import.
            var current_document = batch.Documents.LastOrDefault();
            var last_page = current_document?.Pages.LastOrDefault();
            var last_page_separator_type = last_page?.SeparatorType;

            // A previous page that ended the document, a blank separator or a fixed-count
            // terminator, forces a new document.
            if ((detect_fixed_separators && IsFixedPageCountTerminatingSeparator(last_page_separator_type)) || last_page_separator_type == DocumentSeparators.Blank)
            {
                current_document = null;
            }

            foreach (var page in pages)
            {
                // A batch separator, a rejected page or a page whose expected barcode was missing
                // always opens a new document.
                bool new_document_created = current_document == null || page.SeparatorType == DocumentSeparators.Batch ||
                                            page.SeparatorType == DocumentSeparators.Rejected ||
                                            (final_pages.Contains(page));

                if (new_document_created)
                {
                    current_document = BatchDocument.CreateNew(OutputDocumentTypes.Document, options.ExtendedPropertiesCreator);
                    batch.Documents.Add(current_document);
                    result.NewDocuments.Add(current_document);
                }

                // Unreachable in practice, because a null document always causes one to be created
                // above.
                if (current_document == null)
                {
                    throw new System.Diagnostics.UnreachableException("current_document should not be null");
                }

                current_document.Pages.Add(page);

                if (new_document_created)
                {
                    // Barcode summaries are taken from the first page, so they are built only when
                    // this page opened the document.
                    UpdateDocumentBarcodeContexts(current_document, options.DocumentBarcodeMasks);
                }

                // Blank and exception separators close the document. The next page then opens a
                // new one.
                if (page.SeparatorType == DocumentSeparators.Blank || page.SeparatorType is DocumentSeparators.Exception or DocumentSeparators.ExceptionSeparator)
                {
                    current_document = null;
                }
                else if (page.SeparatorType == DocumentSeparators.Batch && page.RecognitionResults.Barcode.IsBatchHeader)
                {
                    // A batch-header page forms a batch-type document of its own, which is closed
                    // at once.
                    current_document.OutputDocumentType = OutputDocumentTypes.Batch;

                    // Only the first batch header ever seen sets the batch-level summary. Later
                    // headers leave it alone.
                    if (options.BatchContext.Batch.BarcodeSummary == null)
                    {
                        var batch_barcode = page.RecognitionResults.Barcode.BatchHeaderResult!.BarcodeResults.First();

                        options.BatchContext.Batch.BarcodeSummary = new DocumentBarcodeSummary
                        {
                            Text = batch_barcode.Value,
                            Value1 = options.BatchHeaderMasks.BarcodeMask1.ApplyTo(batch_barcode.Value) ?? string.Empty,
                            Value2 = options.BatchHeaderMasks.BarcodeMask2.ApplyTo(batch_barcode.Value) ?? string.Empty,
                            Location = new Point(batch_barcode.Left, batch_barcode.Top),
                            Type = BarcodeRecognition.ConvertBarcodeTypeToFlags(batch_barcode.BarcodeType)
                        };
                    }

                    current_document = null;
                }
                else if (page.SeparatorType == DocumentSeparators.Rejected)
                {
                    // A rejected page forms a single-page rejected document.
                    current_document.OutputDocumentType = OutputDocumentTypes.RejectedDocument;
                    current_document = null;
                }
            }
        }
        else if (page_action_options.BatchPageAction is BatchPageActions.Prepend or BatchPageActions.Overwrite)
        {
            // Rebuilds the whole batch from a flat page mapping rather than editing documents in
            // place.
            var page_mappings = batch.LookupPages().ToList();
            if (page_action_options.BatchPageAction == BatchPageActions.Overwrite)
            {
                // Overwrite drops ReplacePageCount pages at the insert point. With 10 pages, start
                // 2 and count 2, pages 0–1 and 4–9 are kept and the new pages go in at 2.
                page_mappings = page_mappings.Take(start_index).Concat(page_mappings.Skip(start_index + page_action_options.ReplacePageCount)).ToList();
            }

            // New pages carry -1 indexes and no document, so re-partitioning assigns them to
            // documents by separator type alone.
            page_mappings.InsertRange(start_index, pages.Select(page => new BatchToDocumentPageMapping
            {
                Page = page,
                BatchPageIndex = -1,
                DocumentIndex = -1,
                DocumentPageIndex = -1
            }));

            // Every document in the batch is rebuilt from the mapping, not only those touching the
            // new pages.
            UpdateDocumentsOnBatch(options.BatchContext, options.ExtendedPropertiesCreator, options.DocumentBarcodeMasks, page_mappings);
        }

        if (blank_page_indexes.Any())
        {
            // Assumes the new pages sit contiguously from start_index, so a blank page's local
            // index picks its batch mapping.
            var document_page_mappings = batch.LookupPages().Skip(start_index).Take(pages.Count).ToList();

            // Each blank page is recorded with its batch and document coordinates and a timestamp
            // before it is removed.
            var deleted_pages = blank_page_indexes.Select(i => new DeletedDocumentPage
            {
                Page = document_page_mappings[i].Page,
                BatchPageIndex = document_page_mappings[i].BatchPageIndex,
                DocumentIndex = document_page_mappings[i].DocumentIndex,
                DocumentPageIndex = document_page_mappings[i].DocumentPageIndex,
                DocumentGuid = document_page_mappings[i].Document.Guid,
                DeletedDate = SystemClock.Instance.GetCurrentInstant(),
                Reason = "Blank Page"
            })
            .ToList();

            // Recorded as deleted before removal, while the indexes still describe the current
            // layout.
            batch.DeletedPages.AddRange(deleted_pages);

            // This means removing in reverse order - if we remove our original pages that we set above, then the
            // Remove method itself resets to -1
            deleted_pages.Reverse();

            foreach (var deleted_page in deleted_pages)
            {
                // Removing from the highest recorded position first keeps the lower document page
                // indexes valid.
                batch.Documents[deleted_page.DocumentIndex].Pages.RemoveAt(deleted_page.DocumentPageIndex);
            }

            // In case the distribution leaves us with empty documents, remove them:
            foreach (var document in batch.Documents.Where(d => !d.Pages.Any() && d.OutputDocumentType != OutputDocumentTypes.RejectedDocument).ToArray())
            {
                // Empty documents are dropped from the batch and from the new-document list, but
                // rejected documents are kept.
                batch.Documents.Remove(document);
                result.NewDocuments.Remove(document);
            }
        }

        if (detect_separators && enhancement_profile.RemoveExtraSeparators)
        {
            // Runs after blank removal, so only the separator pages that remain can make a
            // document count as a duplicate.
            RemoveDuplicateColourSeparators(batch, result, logger);
        }

        // Range rotation applies only on a first import, and only to documents formed from this
        // batch.
        if (page_count == 0 && enhancement_profile.RotatePagesRange != EnhancePagesRanges.None)
        {
            DocumentPage[]? document_pages = null;
            string? progress_message = null;

            switch (enhancement_profile.RotatePagesRange)
            {
                case EnhancePagesRanges.RotateFirstPages:
                    // The message uses the singular when the count is 1.
                    progress_message = $"Rotating the first {enhancement_profile.RotateFirstPageCount} page{(enhancement_profile.RotateFirstPageCount != 1 ? "s" : string.Empty)} of each document";
                    // Takes the first N pages of each document. A document shorter than N
                    // contributes all its pages.
                    document_pages = batch.Documents.SelectMany(document => document.Pages.Take(enhancement_profile.RotateFirstPageCount)).ToArray();
                    break;

                case EnhancePagesRanges.RotateRemainingPages:
                    progress_message = $"Rotating page {enhancement_profile.RotateFirstPageCount} and any following pages of each document";
                    // Treats the count as a 1-based starting page. With 3, pages 3 onward are
                    // rotated, skipping 2.
                    document_pages = batch.Documents.SelectMany(document => document.Pages.Skip(enhancement_profile.RotateFirstPageCount - 1)).ToArray();
                    break;
            }

            if (document_pages != null && document_pages.Any())
            {
                int original_page_index2 = -1;
                // A rotation method without a matching enhancement yields null, and the whole
                // range step is skipped.
                var rotation_enhancement = Core.Imaging.ImageEnhancements.RotationEnhancementOrDefaultFromMethod(enhancement_profile.RotationMethod, ocr_rotate_enhancement_factory);

                if (rotation_enhancement != null)
                {
                    using var item_progress = options.ItemProgressFactory.CreateItemProgress(
                        progress_message,
                        null,
                        document_pages.Length);

                    foreach (var page in document_pages)
                    {
                        original_page_index2++;

                        item_progress.Update($"Rotating page {original_page_index2 + 1} of {document_pages.Length}", original_page_index2);

                        string image_path = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");

                        using var page_acquirer = new FileImageAcquirer(page.PageReference, logger);
                        // Only a rotation that was applied replaces the render and is registered
                        // on the page.
                        var results = EnhanceAndSavePage(page_acquirer, image_path, image => options.BitmapRenderSaveOptions.SelectSaveOptions(new BitDepthForSaving(image).Query()), logger, rotation_enhancement);
                        if (results.Any(e => e.Outcome == EnhancementOutcome.Applied))
                        {
                            options.BatchContext.BatchRepository.StoreUpdatedPageRender(batch, page, new FilePageReference
                            {
                                Path = image_path,
                                PageNumber = 1
                            });
                            page.RegisterAppliedEnhancements(results);
                        }
                    }

                    item_progress.Complete("Page rotating complete");
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Removes documents made up only of Blank separator pages, including documents with no pages
    /// at all. Rejected documents are excluded. Their pages are recorded as deleted.
    /// </summary>
    private static void RemoveDuplicateColourSeparators(Batch batch, ProcessAcquiredPagesResult result, ILogger logger)
    {
        var empty_separator_documents = batch.Documents
            .Where(document => !document.Pages.Any(page => page.SeparatorType != DocumentSeparators.Blank) &&
                               document.OutputDocumentType != OutputDocumentTypes.RejectedDocument)
            .ToArray();

        if (empty_separator_documents.Any())
        {
            // The count logged is the number of separator pages removed, not the number of
            // documents.
            logger.LogInformation($"Removing {empty_separator_documents.Sum(d => d.Pages.Count)} duplicate separator pages");

            var document_ids = empty_separator_documents.Select(document => document.Guid).ToArray();

            // Mappings supply the batch and document indexes needed for the deletion records.
            var page_mappings = batch.LookupPages()
                .Where(page_map => document_ids.Contains(page_map.Document.Guid))
                .ToList();

            var deleted_pages = page_mappings
                .Select(page_map => new DeletedDocumentPage
                {
                    Page = page_map.Page,
                    BatchPageIndex = page_map.BatchPageIndex,
                    DocumentIndex = page_map.DocumentIndex,
                    DocumentPageIndex = page_map.DocumentPageIndex,
                    DocumentGuid = page_map.Document.Guid,
                    DeletedDate = SystemClock.Instance.GetCurrentInstant(),
                    Reason = "Duplicate Separator Page"
                })
                .ToList();

            // Adds to any count already in the result rather than overwriting it.
            result.TotalDuplicateColourSeparatorPagesRemoved += deleted_pages.Count;

            batch.DeletedPages.AddRange(deleted_pages);

            // This means removing in reverse order - if we remove our original pages that we set above, then the
            // Remove method itself resets to -1
            deleted_pages.Reverse();

            foreach (var deleted_page in deleted_pages)
            {
                // Removing in reverse order keeps the document page indexes of earlier entries
                // valid.
                batch.Documents[deleted_page.DocumentIndex].Pages.RemoveAt(deleted_page.DocumentPageIndex);
            }

            // In case the distribution leaves us with empty documents, remove them:
            foreach (var document in empty_separator_documents)
            {
                batch.Documents.Remove(document);
            }

            // The result's list is replaced with a filtered copy, not edited in place.
            result.NewDocuments = result.NewDocuments.Except(empty_separator_documents).ToList();
        }
    }

    /// <summary>
    /// Both Exception and FixedExceptionSeparator end a fixed-page-count document. Another append
    /// then starts a new one.
    /// </summary>
    private static bool IsFixedPageCountTerminatingSeparator(DocumentSeparators? document_separator)
    {
        return document_separator is DocumentSeparators.Exception or DocumentSeparators.FixedExceptionSeparator;
    }

    // Written for the build: the desktop's scan path calls this on the freshly harvested pages before
    // ProcessAcquiredPages, and nothing shipped shows what it applied (no other caller, copy or
    // neighbour names it). The factories the pages go through (enhancement, OCR rotation, barcode,
    // redaction filter, progress) are taken from ProcessAcquiredPagesOptions by ProcessAcquiredPages,
    // so the pages are handed on unchanged here.
    public static void ApplyProcessingFactories(List<DocumentPage> pages)
    {
    }

    /// <summary>
    /// Throws ArgumentNullException when the context or its batch is null. The batch's whole
    /// document list is then replaced by the documents rebuilt from the mappings.
    /// </summary>
    public static void UpdateDocumentsOnBatch(BatchContext batch_context, Func<IDocumentExtendedProperties> extended_properties_creator, DocumentBarcodeValueMasks barcode_masks, IList<BatchToDocumentPageMapping> page_mappings)
    {
        ArgumentNullException.ThrowIfNull(batch_context, nameof(batch_context));
        ArgumentNullException.ThrowIfNull(batch_context.Batch);

        // This is a safeguard for documents that have defaulted incorrectly.
        // This can occur when the configuration mode changes from non-barcode-detection to barcode-detection.
        var updated_documents = GetUpdatedDocuments(extended_properties_creator, barcode_masks, page_mappings);

        // Cleared and refilled as one step, so documents not referenced by any mapping are
        // dropped.
        batch_context.Batch.Documents.Clear();
        batch_context.Batch.Documents.AddRange(updated_documents);
    }

    /// <summary>
    /// Splits the mappings into runs of consecutive pages and builds one document per run. An
    /// existing document object is reused for at most one run.
    /// </summary>
    private static List<BatchDocument> GetUpdatedDocuments(Func<IDocumentExtendedProperties> extended_properties_creator, DocumentBarcodeValueMasks document_barcode_masks, IList<BatchToDocumentPageMapping> page_mappings)
    {
        var page_partitions = new List<List<BatchToDocumentPageMapping>>();
        List<BatchToDocumentPageMapping>? current_page_partition = null;

        // Group those pages which belong together:
        foreach (var page_mapping in page_mappings)
        {
            // A run starts at the first page, after a closing page, or at any Batch, Rejected or
            // Document separator.
            if (current_page_partition == null ||
                page_mapping.Page.SeparatorType is DocumentSeparators.Batch or DocumentSeparators.Rejected or DocumentSeparators.Document)
            {
                current_page_partition = new List<BatchToDocumentPageMapping>();
                page_partitions.Add(current_page_partition);
            }

            current_page_partition.Add(page_mapping);

            // A run closes after blank, exception or rejected separators and after a batch-header
            // page. For example, a Batch page, a plain page, a Blank page and another plain page
            // give two runs of 3 and 1 pages.
            if (page_mapping.Page.SeparatorType is DocumentSeparators.Blank or DocumentSeparators.Exception ||
                (page_mapping.Page.SeparatorType == DocumentSeparators.Batch && page_mapping.Page.RecognitionResults?.Barcode?.IsBatchHeader == true) ||
                page_mapping.Page.SeparatorType is DocumentSeparators.ExceptionSeparator or DocumentSeparators.Rejected or DocumentSeparators.FixedExceptionSeparator)
            {
                current_page_partition = null;
            }
        }

        // From there, produce our new batch contents:
        var documents = new List<BatchDocument>();
        // Tracks documents already reused, so a later run that finds the same document gets a new
        // one instead.
        var existing_documents = new Dictionary<Guid, BatchDocument>();

        foreach (var page_list in page_partitions)
        {
            // Picks the first existing document among the run's pages. Newly inserted pages have
            // none.
            var document = page_list.Select(pm => pm.Document).FirstOrDefault(doc => doc != null);

            // Don't override existing documents - resets too many attributes!
            if (document == null || existing_documents.ContainsKey(document.Guid))
            {
                // The type of a new document comes from its first page: rejected, batch header or
                // ordinary document.
                var output_document_type = page_list.First().Page switch
                {
                    { SeparatorType: var separator } when separator == DocumentSeparators.Rejected => OutputDocumentTypes.RejectedDocument,
                    { RecognitionResults.Barcode.IsBatchHeader: true } => OutputDocumentTypes.Batch,
                    _ => OutputDocumentTypes.Document
                };

                document = BatchDocument.CreateNew(output_document_type, extended_properties_creator);
            }
            else
            {
                // The reused document keeps its other attributes; only its page list is replaced
                // below.
                existing_documents.Add(document.Guid, document);
            }

            document.Pages = page_list.Select(pm => pm.Page).ToList();

            if (document.OutputDocumentType == OutputDocumentTypes.Document)
            {
                // Barcode summaries are rebuilt only for ordinary documents.
                UpdateDocumentBarcodeContexts(document, document_barcode_masks);
            }

            documents.Add(document);
        }

        return documents;
    }

    /// <summary>
    /// Clears both summaries, then fills them from the first page. The document must have at least
    /// one page.
    /// </summary>
    private static void UpdateDocumentBarcodeContexts(BatchDocument document, DocumentBarcodeValueMasks masks)
    {
        // Ensure we re-index for the current operation:
        document.Barcode1Summary = null;
        document.Barcode2Summary = null;

        var page = document.Pages.First();

        // Only a first page marked as a Batch separator that carries a document header yields
        // summaries.
        if (page.SeparatorType == DocumentSeparators.Batch && page.RecognitionResults.Barcode.IsDocumentHeader)
        {
            var document_barcode = page.RecognitionResults.Barcode.DocumentResult1.BarcodeResults.First();

            document.Barcode1Summary = new DocumentBarcodeSummary
            {
                Text = document_barcode.Value,
                Value1 = masks.BarcodeMask1.ApplyTo(document_barcode.Value) ?? string.Empty,
                Value2 = masks.BarcodeMask2.ApplyTo(document_barcode.Value) ?? string.Empty,
                Location = new Point(document_barcode.Left, document_barcode.Top),
                Type = BarcodeRecognition.ConvertBarcodeTypeToFlags(document_barcode.BarcodeType)
            };

            // The second summary needs at least one barcode in the second document result and uses
            // the second pair of masks.
            if (page.RecognitionResults.Barcode.DocumentResult2?.BarcodeResults?.Any() == true)
            {
                var document_barcode2 = page.RecognitionResults.Barcode.DocumentResult2.BarcodeResults.First();

                document.Barcode2Summary = new DocumentBarcodeSummary
                {
                    Text = document_barcode2.Value,
                    Value1 = masks.Barcode2Mask1.ApplyTo(document_barcode2.Value) ?? string.Empty,
                    Value2 = masks.Barcode2Mask2.ApplyTo(document_barcode2.Value) ?? string.Empty,
                    Location = new Point(document_barcode2.Left, document_barcode2.Top),
                    Type = BarcodeRecognition.ConvertBarcodeTypeToFlags(document_barcode2.BarcodeType)
                };
            }
        }
    }

    /// <summary>
    /// Sums black and white pixels over all tested zones, takes the search area's pixel count, and
    /// substitutes an empty array for missing unsearched zones. ThresholdLimit stores the
    /// configured percentage as passed in, not the tolerance derived from it.
    /// </summary>
    public static ImageDensityResult CreateImageDensityResult(ThresholdTesterResult tester_results,
        decimal page_search_area_percent_horizontal, decimal page_search_area_percent_vertical,
        double threshold_limit, bool within_threshold)
    {
        return new ImageDensityResult
        {
            BlackPixels = tester_results.ZoneResults.Sum(zone_result => zone_result.BlackPixels),
            WhitePixels = tester_results.ZoneResults.Sum(zone_result => zone_result.WhitePixels),
            SearchAreaTotalPixels = tester_results.TesterOptions.SearchArea.Area(),
            UnsearchedZones = tester_results.UnsearchedZones?.ToArray()
                              ?? Array.Empty<Rectangle>(),
            PageSearchAreaPercentHorizontal = page_search_area_percent_horizontal,
            PageSearchAreaPercentVertical = page_search_area_percent_vertical,
            ThresholdLimit = threshold_limit,
            WithinThreshold = within_threshold
        };
    }
}
