/*
 * Runs discovery recognition over a field's search pages and scores what it finds. For each page,
 * in the order given, the search zones of all profiles are combined into one rectangle, and text
 * for that area is read once: from the page's cache, from PDF text, by OCR of an enhanced zone
 * image, or by merging PDF text with OCR. Each profile that may run then searches only the lines
 * inside its own zone. The same DiscoverContext, with its per-profile match count entries, is
 * passed to every page and profile in a run. Page results can then be deduplicated by match text
 * and, in a separate call, scored and ranked into one list.
 */
using PriraTor.AuthorityServer;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Data;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Imaging;
using PriraTor.Core.Images;
using PriraTor.Core.Kfis;
using PriraTor.Core.Pdf;
using PriraTor.Core.Recognition.Text;
using PriraTor.Discovery;
using PriraTor.Discovery.Abstractions;
using PriraTor.Discovery.SearchResultFilters;
using PriraTor.Drawing;
using PriraTor.Drawing.Extensions;
using PriraTor.Images;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;
using PriraTor.Ocr;
using PriraTor.Placeholders;
using PriraTor.Recognition.Text;
using PriraTor.Recognition.Text.Ocr;
using PriraTorExtensions;
using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging;
using System.Drawing;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Recognition.Discovery
{
    internal static class DiscoveryUtil
    {
        /// <summary>
        /// Returns one DiscoveryPageResult per page searched, in page order. Fewer pages than given
        /// appear when optimistic page search stops early. In distinct mode, the matches inside
        /// those results have already been deduplicated.
        /// </summary>
        public static IList<DiscoveryPageResult> PerformDiscoveryRecognitionOnPages(
            ImageProcessor_Class image_processor,
            AppContext app_context,
            IKfiContext kfi_context,
            IKfiFieldContext field_context,
            IReadOnlyList<ZonalPageSummary> search_pages,
            IReadOnlyList<DiscoveryProfileConfiguration> discovery_profiles,
            FieldRecognitionOptions field_recognition_options,
            PlaceholderReplacer placeholder_replacer,
            IDataSourceLookupHandlerFactory data_source_lookup_handler_factory,
            IEventNotifier event_notifier,
            IMemoryServices memory_services,
            ILogger logger,
            CancellationToken cancellation_token = default)
        {
            var page_results = new List<DiscoveryPageResult>();
            // ToDictionary throws ArgumentException if two profiles share a name, so profile names
            // must be unique here.
            var discover_context = new DiscoverContext
            {
                DesignMode = field_recognition_options.DesignMode,
                FindAllMatches = field_recognition_options.FindAllDiscoveryMatches,
                ProfileMatchCounts = discovery_profiles.ToDictionary(p => p.Name, p => new ProfileMatchCount())
            };
            foreach (var search_page in search_pages)
            {
                // Cancellation is checked once per page before any OCR starts, and again per
                // profile inside the page search.
                cancellation_token.ThrowIfCancellationRequested();
                var profile_results = PerformDiscoveryRecognitionOnPage(
                    discover_context, image_processor, app_context, kfi_context, field_context, search_page, discovery_profiles, field_recognition_options, placeholder_replacer,
                    data_source_lookup_handler_factory, event_notifier, memory_services, cancellation_token, logger);
                page_results.Add(new DiscoveryPageResult(search_page.PageNumber, search_page.PageReference, profile_results));
                var any_success = profile_results.Any(result => result.Success);
                // With optimistic page search, the first page on which any profile succeeds ends
                // the search. For example, with pages 1 to 5 and a hit on page 2, pages 3 to 5 are
                // never read or OCRed.
                if (any_success && field_recognition_options.DiscoveryUseOptimisticPageSearch)
                {
                    break;
                }
            }

            // Distinct mode keeps only the first occurrence of each match text across all pages
            // and profiles. Pages are walked in search order and profiles in configuration order.
            if (field_context.FieldConfiguration.DiscoveryMatchReturnMode == DiscoveryMatchReturnMode.DistinctMatches)
            {
                // The comparer ignores case using the current culture, so "Total" found on page 1
                // makes a later "TOTAL" a duplicate.
                var match_text = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
                foreach (var page_result in page_results)
                {
                    foreach (var profile_result in page_result.ProfileResults)
                    {
                        // The matches are copied to an array first, so the removal below doesn't
                        // change the sequence being walked.
                        foreach (var match in profile_result.Matches.ToArray())
                        {
                            if (!match_text.Add(match.Text))
                            {
                                profile_result.Matches.Remove(match);
                                // When the removed duplicate was the primary match, the next
                                // remaining match is promoted. A profile left with no matches
                                // becomes unsuccessful, which also keeps it out of
                                // RankSearchResults.
                                if (profile_result.PrimaryMatch == match)
                                {
                                    profile_result.PrimaryMatch = profile_result.Matches.FirstOrDefault();
                                    profile_result.Success = profile_result.PrimaryMatch != null;
                                }
                            }
                        }
                    }
                }
            }
            return page_results;
        }

        /// <summary>
        /// Returns at most one result per profile, in profile order, and no results at all when the
        /// page is skipped or its text can't be read. Profiles that are not allowed to run still
        /// get a result entry with an empty line list.
        /// </summary>
        private static IList<DiscoveryProfileResult> PerformDiscoveryRecognitionOnPage(
            DiscoverContext discover_context,
            ImageProcessor_Class image_processor,
            AppContext app_context,
            IKfiContext kfi_context,
            IKfiFieldContext field_context,
            ZonalPageSummary search_page,
            IReadOnlyList<DiscoveryProfileConfiguration> discovery_profiles,
            FieldRecognitionOptions field_recognition_options,
            PlaceholderReplacer placeholder_replacer,
            IDataSourceLookupHandlerFactory data_source_lookup_handler_factory,
            IEventNotifier event_notifier,
            IMemoryServices memory_services,
            CancellationToken cancellation_token,
            ILogger logger
            )
        {
            // One zone is computed per profile, in the same order as discovery_profiles. The loop
            // below pairs each profile with its zone by index, so the two sequences must stay
            // aligned.
            var search_area_zones = discovery_profiles
                .Select(profile => FieldRecognition.CalculateFieldZonePosition(
                    kfi_context, field_context, profile, search_page, field_recognition_options.ApplyTemplatePageOffsets, field_recognition_options.ApplyRelativeZoneOffsets, false, true,
                    app_context, () => new PointRecognition(app_context, data_source_lookup_handler_factory, logger), event_notifier,
                    memory_services, logger));
            // The combined extent of all profile zones is read in a single pass, so each page is
            // OCRed at most once, not once per profile.
            var search_pool_area = search_area_zones.Union();
            // A null result means the page was too large, or its image couldn't be loaded or
            // enhanced. In that case no profile runs on this page.
            var ocr_lines = OcrPageOrExtractTextFromCache(image_processor, app_context, kfi_context, field_context, search_page, search_pool_area, field_context.FieldConfiguration.DiscoverySkipPagesLargerThan, memory_services, logger);
            var profile_results = new List<DiscoveryProfileResult>();
            if (ocr_lines != null)
            {
                // The filter factory is bound to this page number, so a near-field filter only
                // takes effect when the near field was found on this same page.
                var near_field_filter_factory = new NearFieldFilterFactory(kfi_context, search_page.PageNumber, logger);
                var discovery_recognition = new DiscoveryRecognition(
                    data_source_lookup_handler_factory, placeholder_replacer, near_field_filter_factory, event_notifier, logger);
                for (var profile_index = 0; profile_index < discovery_profiles.Count(); ++profile_index)
                {
                    cancellation_token.ThrowIfCancellationRequested();
                    var profile = discovery_profiles.ElementAt(profile_index);
                    var search_area = search_area_zones.ElementAt(profile_index);
                    var profile_result = new DiscoveryProfileResult { Profile = profile, SearchArea = search_area };
                    // Both checks must pass. The condition check comes first and short-circuits,
                    // so page checks and near-field logging only happen for profiles that can run.
                    if (DiscoveryProfileCanRun(profile, discovery_recognition, placeholder_replacer, logger) &&
                        DiscoveryProfileShouldRunOnThisPage(profile, kfi_context, search_page.PageNumber, logger))
                    {
                        logger.LogInformation("Extracting OCR results from region " + search_area.ToString());
                        // Each profile sees only the OCR lines that fall inside its own zone,
                        // cloned from the shared page-wide line list.
                        var search_lines = ocr_lines.CloneLinesByRegion(search_area);
                        WriteLinesToLog(search_lines, logger);
                        profile_result.OcrLines = search_lines;
                        // The profile index is passed with the profile, so the recognizer can tell
                        // profiles apart by position as well as by configuration.
                        var search_result = discovery_recognition.FindRequestedOCRWord(discover_context, kfi_context, field_context.FieldConfiguration, profile, profile_index, search_lines);
                        // A null search result leaves the profile result at its defaults, with no
                        // primary match and no matches added.
                        if (search_result != null)
                        {
                            profile_result.PrimaryMatch = search_result.PrimaryMatch;
                            profile_result.Matches.AddRange(search_result.Matches);
                            profile_result.Success = search_result.Success;
                        }
                    }
                    else
                    {
                        profile_result.OcrLines = new OcrLineList();
                    }
                    profile_results.Add(profile_result);
                    // continue looking on the same page for all profiles, but stop looking after a match has been found
                    if (profile_result.Success && field_context.FieldConfiguration.DiscoveryMatchReturnMode == DiscoveryMatchReturnMode.FirstMatchOnly && !discover_context.FindAllMatches)
                    {
                        // This stop only applies in FirstMatchOnly return mode and only when the
                        // context does not ask for all matches. In every other case, all profiles
                        // are tried on the page.
                        break;
                    }
                }
            }
            return profile_results;
        }

        /// <summary>
        /// A disabled profile never runs. An enabled one runs either when its evaluation is
        /// deferred until after pre-processing, or when its condition evaluates true. The left
        /// operand has placeholders replaced only when the condition actually reads it.
        /// </summary>
        private static bool DiscoveryProfileCanRun(DiscoveryProfileConfiguration profile, DiscoveryRecognition discovery_recognition, PlaceholderReplacer placeholder_replacer, ILogger logger)
        {
            return profile.Enabled && (
                discovery_recognition.ShouldDeferEvaluationUntilAfterPreProcessing(profile) ||

                new DiscoveryProfileCondition(profile, () => placeholder_replacer.Replace(profile.LeftOperand), logger).Evaluate());
        }

        /// <summary>
        /// FoundNearField is a zero-based field index, with -1 meaning the profile has no near
        /// field. The profile is skipped only when the near field was found on a different page.
        /// When the near field has no result area yet, the profile still runs. Log messages add 1
        /// to show the field number one-based.
        /// </summary>
        private static bool DiscoveryProfileShouldRunOnThisPage(DiscoveryProfileConfiguration profile, IKfiContext kfi_context, int page_number, ILogger logger)
        {
            if (profile.FoundNearField > -1)
            {
                var field_state = kfi_context.Fields?[profile.FoundNearField]?.State;
                if (field_state?.RecognitionSearchResultArea is not null)
                {
                    if (field_state.ZonePageNumber == page_number)
                    {
                        logger.LogInformation("Running profile on the same page as near field {field_number}. {field_name}", profile.FoundNearField + 1, kfi_context.KfiConfiguration.Fields[profile.FoundNearField].Name);
                    }
                    else
                    {
                        logger.LogInformation("Skipping profile on page {current_page} as near field {field_number}. {field_name} was found on page {field_page}", page_number, profile.FoundNearField + 1, kfi_context.KfiConfiguration.Fields[profile.FoundNearField].Name, field_state.ZonePageNumber);
                        return false;
                    }
                }
                else
                {
                    logger.LogDebug("Running profile as near field {field_number}. {field_name} was not found", profile.FoundNearField + 1, kfi_context.KfiConfiguration.Fields[profile.FoundNearField].Name);
                }
            }
            return true;
        }

        private static void WriteLinesToLog(OcrLineList search_lines, ILogger logger)
        {
            foreach (var line in search_lines)
            {
                logger.LogDebug("Line = " + line.Text);
            }
        }

        /// <summary>
        /// Scores every match from successful profiles and returns them sorted best first, with
        /// Rank numbered from 1. Later profiles carry heavier penalties.
        /// </summary>
        public static List<RankedDiscoveryResult> RankSearchResults(IEnumerable<DiscoveryPageResult> page_results, List<ZonalPageSummary> search_pages, IReadOnlyList<DiscoveryProfileConfiguration> discovery_profiles)
        {
            var profile_weights = new Dictionary<DiscoveryProfileConfiguration, int>();
            var profile_index = 1;
            foreach (var profile in discovery_profiles)
            {
                // The profile weight is the square of its one-based position: 1, 4, 9, 16 and so
                // on.
                var profile_weight = (profile_index * profile_index);
                profile_weights.Add(profile, profile_weight);
                profile_index++;
            }

            var ranked_results = new List<RankedDiscoveryResult>();
            foreach (var page_result in page_results)
            {
                foreach (var profile_result in page_result.ProfileResults)
                {
                    if (profile_result.Success)
                    {
                        var profile = profile_result.Profile;
                        // This lookup throws KeyNotFoundException if a result's profile object is
                        // not one of discovery_profiles.
                        var profile_weight = profile_weights[profile];
                        foreach (var match in profile_result.Matches)
                        {
                            var ranked_result = new RankedDiscoveryResult(page_result, profile_result, match);
                            ranked_result.Score = 100;
                            // A score of 100 is reduced by (4 - match score) times the profile
                            // weight, and then by the page's index in search_pages. For example, a
                            // match scoring 2 from the second profile on the second search page
                            // gives 100 - 2*4 - 1 = 91. A page missing from search_pages gives
                            // FindIndex -1, which adds one point.
                            ranked_result.Score -= ((4 - match.Score) * profile_weight);
                            ranked_result.Score -= search_pages.FindIndex(page => page.PageNumber == ranked_result.PageNumber);
                            ranked_results.Add(ranked_result);
                        }
                    }
                }
            }
            // OrderByDescending is a stable sort, so tied scores keep their page, profile and
            // match order.
            ranked_results = ranked_results.OrderByDescending(result => result.Score).ToList();
            for (var ranked_index = 0; ranked_index < ranked_results.Count; ranked_index++)
            {
                ranked_results[ranked_index].Rank = ranked_index + 1;
            }
            return ranked_results;
        }

        /// <summary>
        /// Produces page-coordinate OCR lines for the given area, or null when the page is skipped
        /// or its zone image can't be loaded or enhanced. When the discovery cache is on, the whole
        /// page is read once and stored on PageInfo. Later calls for the same page then return that
        /// stored list without regard to search_area_extents.
        /// </summary>
        private static OcrLineList OcrPageOrExtractTextFromCache(ImageProcessor_Class image_processor, AppContext app_context, IKfiContext kfi_context, IKfiFieldContext field_context, ZonalPageSummary page_summary, Rectangle search_area_extents, PaperSizes skip_pages_larger_than, IMemoryServices memory_services, ILogger logger)
        {
            // The image is declared outside the try so the finally block can dispose whatever
            // image exists on every exit path, including the early returns.
            ImageX? image = null;
            try
            {
                var field_configuration = field_context.FieldConfiguration;

                var image_info = page_summary.PageReference.GetImageInfo(logger);

                // PaperSizes.None turns off the size check. Otherwise a page larger than the
                // configured paper size produces no lines.
                if (skip_pages_larger_than != PaperSizes.None && PaperSizeComparison.SizeIsLargerThanPaperSize(image_info.ImageWidthInches, image_info.ImageHeightInches, skip_pages_larger_than))
                {
                    logger.LogInformation($"Skipping processing of page {page_summary.PageNumber}, page is larger than {skip_pages_larger_than}");
                    return null;
                }

                if (field_context.FieldConfiguration.DiscoveryUseCache)
                {
                    if (page_summary.PageInfo.DiscoveryOcrCache != null)
                    {
                        logger.LogInformation($"Getting Discovery OCR word cache for page {page_summary.PageNumber}");
                        return page_summary.PageInfo.DiscoveryOcrCache; // OCR of the whole page already exists
                    }

                    logger.LogInformation($"Discovery OCR word cache for page {page_summary.PageNumber} is null");
                }

                //NOTE: zonal OCR (rather than full page OCR) gets more accurate results with discovery as it can re-OCR with GCR and numeric and alpha subsets of charsets
                var zone = search_area_extents;
                if (field_configuration.DiscoveryUseCache)
                {
                    logger.LogDebug("Expanding zone rectangle to page");
                    // With caching on, the zone grows to the full page so the cached lines can
                    // serve any later profile zone. The rectangle runs from 0,0 to width-1 by
                    // height-1.
                    zone = new Rectangle(0, 0, image_info.ImageWidth - 1, image_info.ImageHeight - 1); // if page is cached, expand the zone to perform recognition on the full page
                }

                //WORKAROUND - establish cache search area using a pdf 'OCR' this way it works when discovery is on a later field, and APf has been applied from setting it on an early field
                List<RecognitionWord>? pdf_recognition_words = null;
                // PDF text is extracted at the image's resolution, rounded to even, so a
                // resolution of 300.5 becomes 300. This keeps word positions on the same pixel
                // grid as the OCR output.
                if (field_configuration.DiscoveryUsePdfTextOnly || field_configuration.ExtractPdfText == ExtractPdfTextModes.ExtractPdfText) // ExtractPdfText is set by the APf action
                {
                    pdf_recognition_words = page_summary.DocumentPage.OriginalPdfPageOrCurrent().ExtractRecognitionWordsFromPdf(
                        new Size(Convert.ToInt32(Math.Round(image_info.ResolutionX, MidpointRounding.ToEven)), Convert.ToInt32(Math.Round(image_info.ResolutionY, MidpointRounding.ToEven))),
                        RecognitionWordSortMode.LeftToRightTopToBottom, true, memory_services, logger);
                    if (pdf_recognition_words != null && pdf_recognition_words.Any())
                    {
                        // PDF words are trimmed to the same zone that OCR will cover, so the merge
                        // below combines text from one area only.
                        pdf_recognition_words = pdf_recognition_words.LimitWordsToZone(zone);
                    }
                }

                var zone_offset = zone.Location;
                var enhanced_words = System.Array.Empty<RecognitionWord>();
                // OCR is skipped only in PDF-text-only mode and only when that mode actually
                // produced words. Otherwise an empty or missing PDF text layer falls back to OCR.
                if (!field_configuration.DiscoveryUsePdfTextOnly || pdf_recognition_words is null || !pdf_recognition_words.Any())
                {
                    if (!FieldRecognition.LoadZoneImageFromFile(image_processor, field_configuration, page_summary.PageReference, zone, logger, out image))
                    {
                        logger.LogError("Load zone image failed");
                        return null;
                    }

                    // Enhancement may replace the image through ref, so the finally block disposes
                    // the final image. It also returns the scale factors of each step, which are
                    // later used to map words back to page coordinates.
                    if (!FieldImageUtil.ApplyEnhancements(image_processor, kfi_context, field_configuration, zone, page_summary.PageInfo, logger, ref image, out var enhanced_scale_factors_at_each_step, DynamicEnhancements.None))
                    {
                        logger.LogError("Apply enhancements to zone image failed");
                        return null;
                    }

                    using (var image_ocr_recognition = ImageOcrRecognitionFactory.Instance.Create(false, NullOcrImageOptimiser.Instance))
                    {
                        //PERF - the creation of an OCR result per character is *very* slow (ie using an FDS OCR result type) maybe due to COM marshalling separately per character, rather than in bulk?
                        var ocr_recognition_options = new OcrRecognitionOptions
                        {
                            CharacterSetLanguage = field_configuration.OcrLanguage,
                            CharacterSets = OcrCharacterSets.NonCorrectionCharacterSets,
                            FillingMethod = OcrFillingMethods.Rejected, // we want the redaction/characterbox of misses
                            PerformanceTradeoff = OcrPerformanceTradeoffs.BestAvailable,
                            RejectionCharacter = "~"
                        };
                        logger.LogInformation("Performing OCR recognition on enhanced image");
                        enhanced_words = image_ocr_recognition.PerformOcrRecognitionOnImageXDestructive(image_processor.ImagXpressControl, image!, ocr_recognition_options);
                    }

                    // Words with empty or whitespace-only text are dropped before their
                    // coordinates are adjusted and before they are grouped into lines.
                    enhanced_words = RemoveEmptyOCRWordsFromArray(enhanced_words);

                    //PERF - this adjusts every word in the enhanced resoution twice and but still no way around it without tons of maths tracking enhancement state through out the process.
                    //Just have to accept this is slow process ... should focus on converting entire toolchain to .NET and optimising then (if it is possible?)
                    enhanced_words.OffsetAndScale(zone_offset, enhanced_scale_factors_at_each_step);
                }

                // When PDF words exist, they are merged with any OCR words. In PDF-only mode the
                // OCR array is still empty here, so the result is effectively the PDF words.
                if (pdf_recognition_words is not null && pdf_recognition_words.Any())
                {
                    enhanced_words = enhanced_words.MergeOcrAndPdfRecognitionWords(pdf_recognition_words, logger).ToArray();
                }
                logger.LogInformation("Populating OCRPage with results");
                // Lines are built from the words at the image's resolution, with the X and Y
                // values truncated to whole numbers.
                var ocr_lines = new OcrLineList(enhanced_words, new Size((int)image_info.ResolutionX, (int)image_info.ResolutionY), 2.5);

                if (field_context.FieldConfiguration.DiscoveryUseCache)
                {
                    // Only the full-page result is cached, because the zone was expanded to the
                    // full page whenever caching is on.
                    page_summary.PageInfo.DiscoveryOcrCache = ocr_lines; // no need to re-OCR the same page on the next discovery run
                }
                return ocr_lines;
            }
            finally
            {
                image?.Dispose();
            }
        }

        /// <summary>
        /// A null array becomes an empty array, so the offset and merge steps that follow always
        /// receive a non-null array.
        /// </summary>
        private static RecognitionWord[] RemoveEmptyOCRWordsFromArray(RecognitionWord[] word_array)
        {
            if (word_array is null)
            {
                return Array.Empty<RecognitionWord>();
            }
            return word_array.Where(word => !string.IsNullOrWhiteSpace(word.Text)).ToArray();
        }
    }
}
