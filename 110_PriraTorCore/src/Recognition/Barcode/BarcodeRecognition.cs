/*
 * Finds barcodes in images through a BarcodeXpress reader and turns each hit into a BarcodeResult
 * with a cleaned UTF-8 value, a mapped type, its area, its confidence and a corrected skew.
 * Whole-image recognition works on a copy and configures the reader held by the instance. When
 * nothing is found and repair is allowed, it retries after stacking the cleanup modes in enum
 * order. Zonal recognition is static: it passes the image through a 200 to 400 dpi resolution
 * check, groups searches that share reader settings and zones, and scales zones to the resized
 * image and results back. After each enhancement round it re-runs only the auto-repair searches
 * that are still unsatisfied. The other static helpers compute search regions, check prefixes and
 * masks, crop columns, and map or name barcode types.
 */
using System.Drawing;
using System.Text.RegularExpressions;
using Drarivan.BarcodeXpressSdk;
using Result = Drarivan.BarcodeXpressSdk.Result;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Core.Images;
using PriraTor.Core.Imaging;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Primitives.Extensions;
using PriraTor.Recognition.Barcode;
using Resolution = PriraTor.Drawing.Dpi;
using System.Text;
using PriraTor.Configuration.Models;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Recognition.Barcode.Conditions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Barcode;

/// <summary>
/// Barcode recognition in an image.
/// </summary>
public class BarcodeRecognition : IDisposable
{
    /// <summary>
    /// Shared by the instance methods, and also handed to the reader factory and to the image
    /// processor used for cleanup.
    /// </summary>
    private readonly ILogger _logger;
    /// <summary>
    /// Reader wrapper owned by this instance, created once in the constructor and disposed in
    /// Dispose. Each whole-image call overwrites its barcode types, maximum count, scan distance
    /// and Code39 flag before analysing.
    /// </summary>
    private BarcodeXpress _barcodeXpress;
    /// <summary>
    /// The reader is built here, so every instance needs a logger before any recognition call can
    /// run.
    /// </summary>
    public BarcodeRecognition(ILogger logger)
    {
        _logger = logger;
        _barcodeXpress = BarcodeXpressFactory.Create(logger);
    }

    /// <summary>
    /// Enum.GetValues returns these in value order, which is the declaration order, so Median, then
    /// Despeckle1x1, then Despeckle3x3 is the retry order in both the whole-image path and the
    /// zonal path.
    /// </summary>
    private enum ImageCleanupModes
    {
        /// <summary>
        /// Despeckle Median
        /// </summary>
        Median,
        /// <summary>
        /// Binarise and despeckle 1x1
        /// </summary>
        Despeckle1x1,
        /// <summary>
        /// Binarise and despeckle 3x3
        /// </summary>
        Despeckle3x3
    }

    /// <summary>
    ///     Repairs/cleans the passed image for barcode recognition.
    /// </summary>
    /// <param name="image">Image to clean</param>
    /// <param name="cleanup_mode">Mode used for cleaning the image</param>
    private void CleanupImageForRecognition(ref ImageX image, ImageCleanupModes cleanup_mode)
    {
        // The processor is disposed when the method returns. A failed LoadImage throws, and the
        // whole-image caller catches that and reports false.
        using var ip = new ImageProcessor_Class(_logger);
        if (!ip.LoadImage(image)) throw new Exception("Load image for cleanup failed");
        switch (cleanup_mode)
        {
            case ImageCleanupModes.Median:
                _logger.LogInformation("Retrying barcode detection using image repair mode 1 (Median)");

                ip.Median();
                break;
            case ImageCleanupModes.Despeckle1x1:
                _logger.LogInformation("Retrying barcode detection using image repair mode 2 (Despeckle 1x1)");

                // Binarisation is skipped for images already at 1 bit per pixel, so only colour or
                // grayscale input is converted before the despeckle.
                if (image.BitsPerPixel != 1) ip.BinariseAdvanced(ImageProcessor_Class.DefaultAdvancedBinariseOptions());
                ip.DespeckleImage(new ImageDespeckleOptions { SpeckleHeight = 1, SpeckleWidth = 1 });
                break;
            case ImageCleanupModes.Despeckle3x3:
                _logger.LogInformation("Retrying barcode detection using image repair mode 3 (Despeckle 3x3)");

                if (image.BitsPerPixel != 1) ip.BinariseAdvanced(ImageProcessor_Class.DefaultAdvancedBinariseOptions());
                ip.DespeckleImage(new ImageDespeckleOptions { SpeckleHeight = 3, SpeckleWidth = 3 });
                break;

        }
        _logger.LogDebug("Returning cleansed barcode image");

        // ReleaseImage hands back the processed image. When it is a different object, the old one
        // is disposed and the caller's ref variable is replaced. When it is the same object,
        // nothing is disposed. Because the ref is updated, the next mode in the retry loop works
        // on this output, so the modes accumulate: the 3x3 pass runs on an image already
        // median-filtered and despeckled at 1x1.
        ImageX release = ip.ReleaseImage();
        if (image != release)
        {
            image?.Dispose();
            image = release;
        }
    }

    /// <summary>
    /// Returns the sequence of enhancements that should be performed depending on the repair mode given
    /// </summary>
    /// <param name="cleanup_mode">Repair mode</param>
    /// <param name="logger">Logger</param>
    /// <returns>Sequence of enhancements that will be performed</returns>
    private static IEnumerable<ImageEnhancement> EnhancementForRepairMode(ImageCleanupModes cleanup_mode, ILogger logger)
    {
        // Lazy iterator whose items carry a Condition that decides whether each step applies.
        // Binarise steps use ColourOrGrayscaleCondition, and despeckle steps use
        // AlwaysEnhanceCondition. A mode not listed in the switch yields nothing.
        switch (cleanup_mode)
        {
            case ImageCleanupModes.Median:
                // In the zonal path the Median mode is expressed as a single
                // DespeckleRoughEnhancement.
                yield return new ImageEnhancement
                {
                    Enhancement = new DespeckleRoughEnhancement(),
                    Condition = AlwaysEnhanceCondition.Instance
                };

                break;
            case ImageCleanupModes.Despeckle1x1:
                // Both despeckle modes start with a weak advanced binarisation limited by
                // ColourOrGrayscaleCondition, which matches the bit-depth check in
                // CleanupImageForRecognition. They differ only in the fine versus rough despeckle
                // that follows.
                yield return new ImageEnhancement
                {
                    Enhancement = new BinariseEnhancement(BinariseOption.BinariseAdvanced, BinarisationStrength.Weak, logger),
                    Condition = new ColourOrGrayscaleCondition()
                };
                yield return new ImageEnhancement
                {
                    Enhancement = new DespeckleFineEnhancement(),
                    Condition = AlwaysEnhanceCondition.Instance
                };
                break;
            case ImageCleanupModes.Despeckle3x3:
                yield return new ImageEnhancement
                {
                    Enhancement = new BinariseEnhancement(BinariseOption.BinariseAdvanced, BinarisationStrength.Weak, logger),
                    Condition = new ColourOrGrayscaleCondition()
                };
                yield return new ImageEnhancement
                {
                    Enhancement = new DespeckleRoughEnhancement(),
                    Condition = AlwaysEnhanceCondition.Instance
                };
                break;
        }
    }

    /// <summary>
    /// Runs the destructive search on a copy, so the caller's image is never disposed or replaced.
    /// Returns true only when at least one barcode was found. barcode_results stays null if copying
    /// throws. Otherwise it is the array filled by the destructive method, which is empty when
    /// nothing was found.
    /// </summary>
    internal bool RecogniseBarcodesOnImageX(ImageX image, BarcodeRecognitionOptions recognition_options, out BarcodeResult[] barcode_results)
    {
        bool result = false;
        ImageX workingImage = null;
        barcode_results = null;

        try
        {
            workingImage = image.Copy();
            // On return, workingImage has already been disposed and set to null by the destructive
            // method, including when that method catches an exception.
            result = RecogniseBarcodesOnImageXDestructive(ref workingImage, recognition_options, out barcode_results);
        }
        catch (Exception ex)
        {
            // Exceptions are logged, reported to ApplicationInstance.Errors and turned into false
            // rather than rethrown.
            _logger.LogError("{ex}", ex);
            ApplicationInstance.Errors.ProcessException(ex);
            result = false;
        }
        finally
        {
            workingImage?.Dispose();
        }

        return result;
    }

    /// <summary>
    /// Takes ownership of the image. It may replace the image with cleaned versions, and in finally
    /// it always disposes whatever it holds and sets the caller's variable to null. Returns true
    /// only when at least one barcode is found, and false when none is found or when any exception
    /// occurs.
    /// </summary>
    internal bool RecogniseBarcodesOnImageXDestructive(ref ImageX image, BarcodeRecognitionOptions recognition_options, out BarcodeResult[] barcode_results)
    {
        List<BarcodeResult> results = new();
        try
        {
            // Every setting is written to the instance's reader on each call, so values left by an
            // earlier call on the same instance are overwritten.
            _barcodeXpress.reader.SetBarcodeTypesFromOITypes(recognition_options.BarcodeTypes, _logger);
            _barcodeXpress.reader.MaximumBarcodes = recognition_options.MaximumBarcodes;
            // A ScanDistance that fails IsBetween(1, 10) is reset to 5 on the caller's options
            // object itself, so the corrected value is still visible to the caller after the call.
            if (!recognition_options.ScanDistance.IsBetween(1, 10))
            {
                recognition_options.ScanDistance = 5;
            }
            _barcodeXpress.reader.ScanDistance = recognition_options.ScanDistance;
            // Code39 start and stop patterns are required unless the options ask to ignore missing
            // ones.
            _barcodeXpress.reader.Code39StartStopPatternsAreMandatory = !recognition_options.IgnoreMissingCode39StartStop;

            _logger.LogInformation("Searching for barcodes");
            Result[] barcode_result_list = _barcodeXpress.reader.Analyze(image);
            // Repair runs only when the first analysis found nothing and AutoRepairImage is set.
            // Each mode is applied to the image left by the previous one, and the loop stops at
            // the first pass that finds a barcode. If all three modes fail, the list stays empty
            // and the method returns false.
            if ((barcode_result_list.Length == 0) && recognition_options.AutoRepairImage)
            {
                // Try again after image repairs
                foreach (var repair_mode in (ImageCleanupModes[])Enum.GetValues(typeof(ImageCleanupModes)))
                {
                    CleanupImageForRecognition(ref image, repair_mode);
                    barcode_result_list = _barcodeXpress.reader.Analyze(image);
                    if ((barcode_result_list.Length != 0)) break; // No need to carry on, we found a barcode
                }
            }

            var count = barcode_result_list.Length;
            _logger.LogInformation($"{count} barcode{(count == 1 ? string.Empty : "s")} found");
            if (barcode_result_list.Length != 0)
            {
                foreach (var result in barcode_result_list)
                {
                    // Strict UTF-8 decoder: the exception fallbacks make invalid bytes throw
                    // instead of becoming U+FFFD, and the catch below then falls back to the
                    // reader's BarcodeValue string. AnalyzeResultToBarcodeResult repeats the same
                    // decoding for the zonal path.
                    Encoding encoding = Encoding.GetEncoding("utf-8",
                        new EncoderExceptionFallback(),
                        new DecoderExceptionFallback());
                    string val;
                    try
                    {
                        // A null byte array decodes to an empty string without throwing, so
                        // BarcodeValue is not consulted in that case. Trailing NULs are trimmed
                        // before control characters become '$', so they are dropped rather than
                        // replaced. For example, bytes A, B, 0x1D, C, 0 give "AB$C".
                        val = encoding.GetString(result.BarcodeDataAsByte ?? Array.Empty<byte>()).TrimEnd('\0');
                    }
                    catch
                    {
                        val = result.BarcodeValue ?? string.Empty;
                    }
                    // remove control characters from barcode value
                    val = new string(val.Select(c => char.IsControl(c) ? '$' : c).ToArray()).Trim();
                    // ConvertDrarivanBarcodeType throws for an unmapped SDK type, which fails the
                    // whole call with false. The skew of PDF417 and DataMatrix results is flipped
                    // by GetCorrectBarcodeSkew.
                    var r = new BarcodeResult
                    {
                        Value = val,
                        BarcodeType = ConvertDrarivanBarcodeType(result.BarcodeType),
                        BarcodeName = result.BarcodeName,
                        Area = result.Area,
                        Confidence = result.Confidence,
                        Skew = GetCorrectBarcodeSkew(result),
                    };
                    results.Add(r);
                }

                // The out array is not assigned here. The finally block fills it from the results
                // list on every exit.
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            ApplicationInstance.Errors.ProcessException(ex);
            return false;
        }
        finally
        {
            // Runs on every exit path, so this method never leaves barcode_results null. After an
            // exception partway through the loop, it holds the results converted before the
            // failure.
            barcode_results = results.ToArray();
            // Disposes whatever image is now held, whether the original or a cleaned replacement,
            // and nulls the caller's ref variable.
            image?.Dispose();
            image = null;
        }
    }

    /// <summary>
    /// Returns one BarcodeSearchResult per search option, using a reader passed in whose settings
    /// are overwritten for each group. The passed image itself, not a copy, goes to the resolution
    /// step and the repair enhancements. ImageWasModified on each result records whether that
    /// search saw a resized or repaired image. Exceptions are reported and then rethrown, unlike
    /// the whole-image methods, which return false.
    /// </summary>
    public static Dictionary<BarcodeSearchOptions, BarcodeSearchResult> RecogniseBarcodesOnImageZones(
        ImagXpress imagxpress, ImageX image, IEnumerable<BarcodeSearchOptions> search_options,
        Reader barcode_reader, ILogger logger)
    {
        try
        {
            // Read before the resolution step, so Dpi holds the original resolution that the scale
            // factors are computed from.
            var image_info = ImageInfoQuery.GetImageInfo(image, logger);

            // based on advice from prirator-support we always use at least 200dpi for zonal barcodes
            var image_was_resized = false;
            // All four factors stay at 1 when no resize happens, and then zones and results are
            // used unscaled.
            double horizontal_pre_scale = 1;
            double vertical_pre_scale = 1;
            double horizontal_post_scale = 1;
            double vertical_post_scale = 1;
            using (Processor imgxprocessor = new(imagxpress))
            {
                imgxprocessor.Image = image;
                // The bounds are 200 and 400 dpi. ImageModified reports whether the image was
                // changed to meet them.
                var resolution_result = ResolutionChanger.EnsureImageResolutionIsWithinRange
                (imgxprocessor, new Resolution(200), new Resolution(400), logger);
                image_was_resized = resolution_result.ImageModified;

                if (image_was_resized)
                {
                    // Worked example: 100 dpi raised to 200 gives a pre scale of 2.0 and a post
                    // scale of 0.5. Zone 10,20,110,70 (left, top, right, bottom) is searched as
                    // 20,40,220,140, and a barcode found at 40,60,140,90 is reported as
                    // 20,30,70,45 in the original coordinates.
                    horizontal_pre_scale = Convert.ToDouble(resolution_result.NewResolution.Horizontal) /
                                           Convert.ToDouble(image_info.Dpi.Horizontal);
                    vertical_pre_scale = Convert.ToDouble(resolution_result.NewResolution.Vertical) /
                                         Convert.ToDouble(image_info.Dpi.Vertical);

                    // The post factors are the reciprocals of the pre factors, so results map back
                    // to the caller's coordinate space.
                    horizontal_post_scale = 1 / horizontal_pre_scale;
                    vertical_post_scale = 1 / vertical_pre_scale;
                }
            }
            // Measured after the resolution step. AnalyzeBarcodesForGroup clips every searched
            // zone to this rectangle.
            var image_rectangle = new Rectangle(0, 0, image.Width, image.Height);

            var results = new Dictionary<BarcodeSearchOptions, BarcodeSearchResult>();

            // group the barcode searches together so that we only apply the reader configuration once per group
            var grouped_by_config = search_options.GroupBy(so =>
                    new
                    {
                        so.RecognitionOptions.ScanDistance,
                        so.RecognitionOptions.MaximumBarcodes,
                        zones = string.Join(";", so.SearchAreas.Select(sa => $"{sa.Left},{sa.Top},{sa.Right},{sa.Bottom}"))
                    })
                    .Select(sg => sg.ToList())
                    .ToList();

            // Only ImageWasModified is set here. AnalyzeBarcodesForGroup treats a non-null
            // BarcodeResults as already satisfied. Dictionary.Add throws ArgumentException for a
            // duplicate search option, which reaches the catch below and is rethrown.
            foreach (var searchOption in search_options)
                results.Add(searchOption, new BarcodeSearchResult() { ImageWasModified = image_was_resized });


            // Each mode is dequeued at most once, so there are at most three repair rounds and
            // four analysis passes in total.
            var repair_modes = new Queue<ImageCleanupModes>((ImageCleanupModes[])Enum.GetValues(typeof(ImageCleanupModes)));
            // Each pass analyses the current groups. Groups that still lack results and allow
            // repair are collected for the next pass.
            while (grouped_by_config.Any())
            {
                // The list is swapped so that groups queued for repair during this pass go to the
                // next pass and are not added to the collection being iterated.
                var grouped_config_copy = grouped_by_config;
                grouped_by_config = new List<List<BarcodeSearchOptions>>();
                foreach (var search_group in grouped_config_copy)
                {
                    // Configure the setting for this iteration
                    var search_option = search_group.First();
                    // A MaximumBarcodes of 0 or less becomes 30, and a ScanDistance that fails
                    // IsBetween becomes 5. These values come from the first member, which the
                    // grouping key makes equal across the group. Unlike the instance method, the
                    // options object is not modified.
                    barcode_reader.MaximumBarcodes = (search_option.RecognitionOptions.MaximumBarcodes > 0)
                        ? search_option.RecognitionOptions.MaximumBarcodes
                        : 30;
                    barcode_reader.ScanDistance =
                        search_option.RecognitionOptions.ScanDistance.IsBetween(1, 10)
                            ? search_option.RecognitionOptions.ScanDistance
                            : 5;
                    barcode_reader.Code39StartStopPatternsAreMandatory =
                        !search_option.RecognitionOptions.IgnoreMissingCode39StartStop;
                    // The types are OR-combined across the group. If any member uses None, the
                    // whole group searches with None, which BarcodeTypesContains treats as
                    // matching any type.
                    barcode_reader.SetBarcodeTypesFromOITypes(
                        CombineBarcodeTypes(search_group.Select(so => so.RecognitionOptions.BarcodeTypes)), logger);

                    // Zones are converted to the resized coordinates only when a resize happened.
                    // The first member's zones stand for the whole group because zones are part of
                    // the grouping key.
                    var zones = image_was_resized
                        ? search_option.SearchAreas.Select(sa => ScaleZone(sa, horizontal_pre_scale, vertical_pre_scale)).ToList()
                        : search_option.SearchAreas;

                    // requires_repair is true when at least one search in the group still lacks
                    // results after the zones were scanned.
                    var requires_repair = !AnalyzeBarcodesForGroup(search_group, zones, image_rectangle, image,
                        image_was_resized, horizontal_post_scale, vertical_post_scale, barcode_reader, results, logger);
                    if (!requires_repair) continue;
                    
                    // store the ones that could be repaired for second pass and mark the image as modified if we make any repairs
                    var searchOptions = search_group
                        .Where(s => s.RecognitionOptions.AutoRepairImage && (results[s].BarcodeResults?.Any() != true))
                        .ToList();

                    // Only members with AutoRepairImage and no results yet are carried forward, as
                    // a smaller group. Nothing is requeued once the repair modes have run out.
                    if (!searchOptions.Any() || !repair_modes.Any()) continue;
                    // The flag is set as soon as a search is queued for another pass, before the
                    // enhancement for that pass is applied.
                    searchOptions.ForEach(os => results[os].ImageWasModified = true);
                    grouped_by_config.Add(searchOptions);
                }

                // When nothing was queued, continue falls through to the while test, which now
                // ends the loop.
                if (!grouped_by_config.Any() || !repair_modes.Any()) continue;
                // Round one applies a rough despeckle. Round two applies binarisation for colour
                // or grayscale plus a fine despeckle. Round three applies binarisation plus a
                // rough despeckle. Each round is given the same image object that later passes
                // analyse.
                var repair_enhancements = EnhancementForRepairMode(repair_modes.Dequeue(), logger).ToArray();
                EnhancementToolkitBroker.EnhanceImage(new ExistingImageAcquirer(imagxpress, image, logger), logger, repair_enhancements);
            }
            // Searches that never matched keep their entry, possibly with ImageWasModified set to
            // true.
            return results;
        }
        catch (Exception ex)
        {
            // Reported and then rethrown, so the caller still receives the exception.
            ApplicationInstance.Errors.ProcessException(ex);
            throw;
        }
    }


    /// <summary>
    /// Analyzes barcodes in the image based on the the search zones given and the search options
    /// </summary>
    /// <param name="search_group">Group of search options. Only one of the settings can have any influence on the actual analysis - Types of barcode to search for</param>
    /// <param name="search_zones">The zones to search for barcodes in</param>
    /// <param name="image_rectangle">The full size rectangle of the image</param>
    /// <param name="image">Image to search for barcodes on</param>
    /// <param name="image_was_resized">Flag to indicate whether the image was resized to conform to the resolution requirements</param>
    /// <param name="horizontal_post_scale">Horizontal scale to apply to the results to conform to the original zones given</param>
    /// <param name="vertical_post_scale">Vertical scale to apply to the results to conform to the original zones given</param>
    /// <param name="barcode_reader">Handle to the barcode reader</param>
    /// <param name="results">collection of results - existing results are checked and not analyzed a second time</param>
    /// <param name="logger">Logger</param>
    /// <returns>True if no searches of the group remain unsatisfied. Else False</returns>
    private static bool AnalyzeBarcodesForGroup(IEnumerable<BarcodeSearchOptions> search_group,
        List<Rectangle> search_zones, Rectangle image_rectangle, ImageX image, bool image_was_resized,
        double horizontal_post_scale,
        double vertical_post_scale, Reader barcode_reader, Dictionary<BarcodeSearchOptions, BarcodeSearchResult> results, ILogger logger)
    {
        // Zones are scanned in list order. The first zone after which no search remains unmatched
        // ends the method early, so later zones are not scanned.
        foreach (var zone in search_zones)
        {
            // Rectangle.Intersect returns Rectangle.Empty for a zone wholly outside the image, and
            // a zone partly outside is clipped. For example, 0,0,3000,1000 on a 2480-wide image
            // becomes 0,0,2480,1000.
            var search_zone = Rectangle.Intersect(zone, image_rectangle);
            barcode_reader.Area = search_zone;

            logger.LogInformation("Searching for barcodes");
            // Uses the types, maximum count and scan distance set by the caller, narrowed by the
            // previous zone's leftovers.
            var barcode_result_list = barcode_reader.Analyze(image);

            if (barcode_result_list.Length == 0) continue;

            // Conversion can throw for an unmapped SDK type, and the exception propagates to the
            // caller's catch.
            var analyze_results = barcode_result_list.Select(analyze_result => AnalyzeResultToBarcodeResult(analyze_result))
                .ToArray();

            // Areas are mapped back to the original coordinates so they compare with the zones the
            // caller supplied.
            if (image_was_resized)
                foreach (var result in analyze_results)
                    result.Area = ScaleZone(result.Area, horizontal_post_scale, vertical_post_scale);

            var remaining_barcode_types = new List<BarcodeTypeFlags>();

            // iterate over the zone searches and find barcodes that match
            foreach (var search in search_group)
            {
                // Matching needs BarcodeTypesContains on the converted flags and every condition
                // evaluating to true. A null Conditions counts as met. All matching barcodes in
                // the zone are stored, not only the first.
                var search_result = results[search];
                // Searches satisfied by an earlier zone or an earlier pass are skipped and add
                // nothing to the remaining types.
                if (search_result.BarcodeResults != null) continue; // This zone is already complete

                // see if we have found barcodes that match the search (type and conditions)
                var matches = analyze_results.Where(br => BarcodeTypesContains(search.RecognitionOptions.BarcodeTypes, br.BarcodeType.BarcodeTypeFlagsFromBarcodeType(logger))
                                                            && (search.Conditions?.All(c => c.Evaluate(br)) ?? true))
                    .ToArray();

                // Once stored, the non-null BarcodeResults marks the search complete for later
                // zones and passes.
                if (matches.Any())
                {
                    // previously we would have given back a checksum digit with the barcode data and so needed to remove it
                    // now it comes back in a different part of the data structure and we get back just the data so trimming
                    // is now destructive!
                    search_result.BarcodeResults = matches;
                }
                else
                    remaining_barcode_types.Add(search.RecognitionOptions.BarcodeTypes);
            }

            // If we have no barcodes left to find at this scan distance then we can move on
            if (!remaining_barcode_types.Any()) return true;

            // apply the remaining barcode types back to the barcode reader
            barcode_reader.SetBarcodeTypesFromOITypes(CombineBarcodeTypes(remaining_barcode_types), logger);
        }
        // Reached when at least one search stayed unmatched after the last zone, and also when
        // search_zones is empty. The reader's types are left narrowed, and the outer loop resets
        // them for each group.
        return false;
    }

    /// <summary>
    /// Each edge is multiplied by its factor and rounded half away from zero, so 10.5 becomes 11.
    /// </summary>
    private static Rectangle ScaleZone(Rectangle zone, double horizontal_resize_factor, double vertical_resize_factor)
    {
        // Rectangle.IsEmpty is true only when X, Y, Width and Height are all zero. Such a zone is
        // returned as it is.
        if (zone.IsEmpty) return zone;

        return Rectangle.FromLTRB(
            Convert.ToInt32(Math.Round(zone.Left * horizontal_resize_factor, MidpointRounding.AwayFromZero)),
            Convert.ToInt32(Math.Round(zone.Top * vertical_resize_factor, MidpointRounding.AwayFromZero)),
            Convert.ToInt32(Math.Round(zone.Right * horizontal_resize_factor, MidpointRounding.AwayFromZero)),
            Convert.ToInt32(Math.Round(zone.Bottom * vertical_resize_factor, MidpointRounding.AwayFromZero)));
    }

    private static BarcodeTypeFlags CombineBarcodeTypes(IEnumerable<BarcodeTypeFlags> barcode_types)
    {
        // The check short-circuits, so a group containing any "any type" search searches every
        // type.
        if (barcode_types.Any(bt => bt == BarcodeTypeFlags.None)) return BarcodeTypeFlags.None;
        // Aggregate throws InvalidOperationException on an empty sequence. Callers pass only
        // non-empty ones: groups from GroupBy, or lists already checked with Any.
        return barcode_types.Aggregate((a, b) => a | b);
    }

    /// <summary>
    /// &amp;&amp; binds before ||, so there are three alternatives: all bits of found_barcode are
    /// in the search set, the search set is None, or found_barcode is Australia4State and the
    /// search set holds either custom variant. For example, a search set of Code39|Code128 accepts
    /// Code128 and rejects Ean13.
    /// </summary>
    private static bool BarcodeTypesContains(BarcodeTypeFlags search_barcodes, BarcodeTypeFlags found_barcode)
    {
        // if found_barcode is in the search collection then the first comparison works
        // if found_barcode is ANY which is not in the flags then the second comparison works (flags with none set means ANY)
        // if found_barcode is Australia-Post-4-State then we look for its custom alpha or custom digits variants before returning True
        return ((search_barcodes & found_barcode) == found_barcode) ||
               (search_barcodes == BarcodeTypeFlags.None) ||
               (found_barcode == BarcodeTypeFlags.BarcodeTypeAustralia4State) &&
               ((search_barcodes & BarcodeTypeFlags.BarcodeTypeAustralia4StateCustomAlpha) == BarcodeTypeFlags.BarcodeTypeAustralia4StateCustomAlpha ||
                (search_barcodes & BarcodeTypeFlags.BarcodeTypeAustralia4StateCustom) == BarcodeTypeFlags.BarcodeTypeAustralia4StateCustom);
    }

    private static BarcodeResult AnalyzeResultToBarcodeResult(Result analyze_result)
    {
        // Same strict decoding, NUL trimming and '$' replacement as the whole-image path,
        // including the empty value when the byte array is null.
        Encoding encoding = Encoding.GetEncoding("utf-8",
            new EncoderExceptionFallback(),
            new DecoderExceptionFallback());
        string val;
        try
        {
            val = encoding.GetString(analyze_result.BarcodeDataAsByte ?? Array.Empty<byte>()).TrimEnd('\0');
        }
        catch
        {
            val = analyze_result.BarcodeValue ?? string.Empty;
        }

        // remove control characters from barcode value
        val = new string(val.Select(c => char.IsControl(c) ? '$' : c).ToArray()).Trim();
        return new BarcodeResult
        {
            Value = val,
            BarcodeType = ConvertDrarivanBarcodeType(analyze_result.BarcodeType),
            BarcodeName = analyze_result.BarcodeName,
            Area = analyze_result.Area,
            Confidence = analyze_result.Confidence,
            Skew = GetCorrectBarcodeSkew(analyze_result),
        };
    }
    
    /// <summary>
    /// Several names differ between the two enums: Codabar maps to Codabar2, EAN128 to Ucc128, and
    /// IntelligentMail to OneCode.
    /// </summary>
    private static PriraTor.Recognition.Barcode.BarcodeTypes ConvertDrarivanBarcodeType(Drarivan.BarcodeXpressSdk.BarcodeType barcode_type)
    {
        switch(barcode_type)
        {
            case Drarivan.BarcodeXpressSdk.BarcodeType.Add2Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeAddOn2;
            case Drarivan.BarcodeXpressSdk.BarcodeType.Add5Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeAddOn5;
            case Drarivan.BarcodeXpressSdk.BarcodeType.AustralianPost4StateBarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeAustraliaPost4State;
            case Drarivan.BarcodeXpressSdk.BarcodeType.AztecBarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeAztecCode;
            case Drarivan.BarcodeXpressSdk.BarcodeType.BCDMatrixBarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeBcdMatrix;
            case Drarivan.BarcodeXpressSdk.BarcodeType.CodabarBarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeCodabar2;
            case Drarivan.BarcodeXpressSdk.BarcodeType.Code128Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeCode128;
            case Drarivan.BarcodeXpressSdk.BarcodeType.Code32Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeCode32;
            case Drarivan.BarcodeXpressSdk.BarcodeType.Code39Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeCode39;
            case Drarivan.BarcodeXpressSdk.BarcodeType.Code39ExtendedBarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeCode39Extended;
            case Drarivan.BarcodeXpressSdk.BarcodeType.Code93Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeCode93;
            case Drarivan.BarcodeXpressSdk.BarcodeType.Code93ExtendedBarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeCode93Extended;
            case Drarivan.BarcodeXpressSdk.BarcodeType.DataLogic2of5Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeDatalogic2Of5;
            case Drarivan.BarcodeXpressSdk.BarcodeType.DataMatrixBarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeDataMatrix;
            case Drarivan.BarcodeXpressSdk.BarcodeType.EAN128Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeUcc128;
            case Drarivan.BarcodeXpressSdk.BarcodeType.EAN13Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeEan13;
            case Drarivan.BarcodeXpressSdk.BarcodeType.EAN8Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeEan8;
            case Drarivan.BarcodeXpressSdk.BarcodeType.IATA2of5Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeIata2Of5;
            case Drarivan.BarcodeXpressSdk.BarcodeType.Industry2of5Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeIndustrial2Of5;
            case Drarivan.BarcodeXpressSdk.BarcodeType.IntelligentMailBarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeOneCode;
            case Drarivan.BarcodeXpressSdk.BarcodeType.Interleaved2of5Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeInterleaved2Of5;
            case Drarivan.BarcodeXpressSdk.BarcodeType.Invert2of5Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeInvert2Of5;
            case Drarivan.BarcodeXpressSdk.BarcodeType.Matrix2of5Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeMatrix2Of5;
            case Drarivan.BarcodeXpressSdk.BarcodeType.PatchCodeBarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypePatch;
            case Drarivan.BarcodeXpressSdk.BarcodeType.PDF417Barcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypePdf417;
            case Drarivan.BarcodeXpressSdk.BarcodeType.PostNetBarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypePostNet;
            case Drarivan.BarcodeXpressSdk.BarcodeType.QRCodeBarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeQRCode;
            case Drarivan.BarcodeXpressSdk.BarcodeType.RoyalPost4StateBarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeRoyalMail4State;
            case Drarivan.BarcodeXpressSdk.BarcodeType.UnknownBarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeUnknown;
            case Drarivan.BarcodeXpressSdk.BarcodeType.UPCABarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeUpca;
            case Drarivan.BarcodeXpressSdk.BarcodeType.UPCEBarcode: return PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeUpce;
            // An unlisted SDK value throws a plain Exception, which makes the whole-image call
            // return false and propagates out of the zonal search.
            default: throw new Exception("Unknown BarcodeType value detected");

        }
    }
    

    /// <summary>
    /// Calculate the barcode search regions based on a region flags and image size.
    /// </summary>
    /// <param name="region">Barcode search region flag.</param>
    /// <param name="image_size">Size of image to search for barcodes in.</param>
    /// <returns></returns>
    public static List<Rectangle> CalculateBarcodeSearchRegions(BarcodeSearchRegions region,
        Size image_size)
    {
        // Bands use integer division, so the remainder rows go to the bottom band.
        switch (region)
        {
            // Page regions
            case BarcodeSearchRegions.FullPage:
                // The full image from the origin.
                return new List<Rectangle>
                {
                    new(Point.Empty, image_size)
                };
            // For a height of 3508, the top band covers rows 0 to 1169.
            case BarcodeSearchRegions.Top33PerCent:
                return new List<Rectangle>
                {
                    new(0, 0, image_size.Width, image_size.Height / 3)
                };
            case BarcodeSearchRegions.Middle33PerCent:
                // For a height of 3508, the middle band starts at 1169 and is 1169 high, ending at
                // 2338.
                var middle_height = image_size.Height / 3;
                return new List<Rectangle>
                {
                    new(0, middle_height, image_size.Width, middle_height)
                };
            case BarcodeSearchRegions.Bottom33PerCent:
                // Multiplying before dividing gives 7016 / 3 = 2338, so the bottom band starts
                // exactly where the middle band ends and runs to 3508, which is 1170 rows.
                var bottom_top = image_size.Height * 2 / 3;
                return new List<Rectangle>
                {
                    Rectangle.FromLTRB(0, bottom_top, image_size.Width, image_size.Height)
                };
            // Corner regions
            case BarcodeSearchRegions.DocumentCorners:
                // Returns four equal-sized corners, in the order top right, top left, bottom
                // right, bottom left.
                var corner_size_1 = CalculateCornerSize(image_size);
                var regions_1 = GetDocumentCornerRegions(image_size, corner_size_1);
                return regions_1;
            case BarcodeSearchRegions.TopLeftCorner:
                var corner_size_2 = CalculateCornerSize(image_size);
                var region_2 = GetTopLeftCornerRegion(image_size, corner_size_2);
                return new List<Rectangle>
                {
                    region_2
                };
            case BarcodeSearchRegions.BottomLeftCorner:
                var corner_size_3 = CalculateCornerSize(image_size);
                var region_3 = GetBottomLeftCornerRegion(image_size, corner_size_3);
                return new List<Rectangle>
                {
                    region_3
                };
            case BarcodeSearchRegions.TopRightCorner:
                var corner_size_4 = CalculateCornerSize(image_size);
                var region_4 = GetTopRightCornerRegion(image_size, corner_size_4);
                return new List<Rectangle>
                {
                    region_4
                };
            case BarcodeSearchRegions.BottomRightCorner:
                var corner_size_5 = CalculateCornerSize(image_size);
                var region_5 = GetBottomRightCornerRegion(image_size, corner_size_5);
                return new List<Rectangle>
                {
                    region_5
                };
            // Any unmapped region value throws ArgumentException.
            default:
                throw new ArgumentException($"No mapping for {nameof(region)} value of '{region}'");
        }
    }

    /// <summary>
    ///     Get a list of document corner regions of the passed image where barcode search will be performed.
    /// </summary>
    /// <param name="image_size">Image size.</param>
    /// <param name="corner_size">Size of the corner regions.</param>
    private static List<Rectangle> GetDocumentCornerRegions(Size image_size,
        Size corner_size)
    {
        // The order matters to AnalyzeBarcodesForGroup, which scans zones in list order and stops
        // once every search is satisfied.
        return new List<Rectangle>
        {
            GetTopRightCornerRegion(image_size, corner_size),
            GetTopLeftCornerRegion(image_size, corner_size),
            GetBottomRightCornerRegion(image_size, corner_size),
            GetBottomLeftCornerRegion(image_size, corner_size)
        };
    }

    /// <summary>
    ///     Calculate the corner size for the passed image.
    /// </summary>
    /// <param name="image_size">Image size.</param>
    private static Size CalculateCornerSize(Size image_size)
    {
        int height;
        int width;
        const int division = 4;
        // A portrait image gets half the width and a quarter of the height. A landscape or square
        // image gets a quarter of the width and half the height. For example, 2480x3508 gives
        // 1240x877, and 3508x2480 gives 877x1240.
        if (image_size.Height > image_size.Width)
        {
            width = image_size.Width / 2;
            height = image_size.Height / division;
        }
        else
        {
            width = image_size.Width / division;
            height = image_size.Height / 2;
        }

        return new Size(width, height);
    }

    /// <summary>
    ///     Get the top left corner region of the passed image size.
    /// </summary>
    /// <param name="image_size">Image size.</param>
    /// <param name="corner_size">Corner region size</param>
    private static Rectangle GetTopLeftCornerRegion(Size image_size, Size corner_size)
    {
        // Anchored at the origin with the computed corner size.
        return new Rectangle(new Point(0, 0), corner_size);
    }

    /// <summary>
    ///     Get the bottom left corner region region of the passed image size
    /// </summary>
    /// <param name="image_size">Image size.</param>
    /// <param name="corner_size">Corner region size</param>
    private static Rectangle GetBottomLeftCornerRegion(Size image_size, Size corner_size)
    {
        // For 2480x3508 with an 877-high corner, the top edge is at 3508 - 877 = 2631.
        return new Rectangle(new Point(0, image_size.Height - corner_size.Height), corner_size);
    }

    /// <summary>
    ///     Get the top right corner region region of the passed image size
    /// </summary>
    /// <param name="image_size">Image size.</param>
    /// <param name="corner_size">Corner region size</param>
    private static Rectangle GetTopRightCornerRegion(Size image_size, Size corner_size)
    {
        // For a 2480-wide image with a 1240-wide corner, the left edge is at 1240.
        return new Rectangle(new Point(image_size.Width - corner_size.Width, 0), corner_size);
    }

    /// <summary>
    ///     Get the right region corner region region of the passed image size
    /// </summary>
    /// <param name="image_size">Image size.</param>
    /// <param name="corner_size">Corner region size</param>
    private static Rectangle GetBottomRightCornerRegion(Size image_size, Size corner_size)
    {
        // Both offsets apply. With the 2480x3508 example, the corner starts at 1240,2631.
        return new Rectangle(new Point(image_size.Width - corner_size.Width, image_size.Height - corner_size.Height),
            corner_size);
    }


    public static bool FoundRequiredBarcode(string barcode_result, string start_with, int minimum_length,
        int maximum_length, ILogger logger)
    {
        var result = false;
        // A null value is normalised, so it falls into the empty case and returns false.
        barcode_result = barcode_result ?? string.Empty;
        if (!string.IsNullOrEmpty(barcode_result))
        {
            start_with = start_with ?? string.Empty;
            var result_length = barcode_result.Length;
            // Only a start_with wrapped in both "<<" and ">>" is treated as a mask.
            if (start_with.StartsWith("<<") && start_with.EndsWith(">>"))
            {
                // Replace removes every "<<" and ">>", not only the outer pair, so "<<AA99>>"
                // becomes "AA99". An empty result makes the mask check return false.
                start_with = start_with.Replace("<<", string.Empty).Replace(">>", string.Empty);
                result = DoesBarcodeStartWithMaskValue(barcode_result, start_with, logger) && result_length >= minimum_length;
                // Example: "INV12345" with "<<AAA99>>", minimum 5 and maximum 0 gives true: three
                // letters, then two digits, length 8, and no upper limit.
                result &= result_length <= maximum_length || maximum_length < 1;
            }
            else
            {
                // The literal prefix is compared ignoring case under the current culture. An empty
                // start_with matches any non-empty value, so only the length bounds decide.
                result = barcode_result.StartsWith(start_with, StringComparison.CurrentCultureIgnoreCase) &&
                         result_length >= minimum_length;
                result &= result_length <= maximum_length || maximum_length < 1;
            }
        }

        return result;
    }

    /// <summary>
    ///     Check if barcode value starts with a masking character set (i.e AAAA999999)
    /// </summary>
    /// <param name="barcode_result">Value of barcode to check.</param>
    /// <param name="barcode_mask">Barcode starts with masking value (i.e AAA999999)</param>
    /// <param name="logger">Logger</param>
    /// <returns>True if the barcode result starts with masking value, otherwise false.</returns>
    private static bool DoesBarcodeStartWithMaskValue(string barcode_result, string barcode_mask, ILogger logger)
    {
        // Starts true. Any failing position sets it to false, which also ends the loop.
        var result = true;

        try
        {
            logger.LogInformation("Barcode Value = " + barcode_result + ", Barcode Starts With Mask Value = " + barcode_mask);
            // An empty value or an empty mask gives false.
            if (barcode_result.Length > 0 && barcode_mask.Length > 0)
            {
                // Only these characters constrain the value, and they are compared ignoring case,
                // so "a" acts as "A". Any other mask character is a wildcard.
                var masking_characters = new[] { "9", "A", ".", "-", "_", "/", "\\", "$", "%" };
                for (var i = 0; i < barcode_mask.Length && result; i++)
                    if (i < barcode_result.Length)
                    {
                        var mask_character = barcode_mask.Substring(i, 1);
                        var result_character = barcode_result.Substring(i, 1);
                        // A non-mask character accepts whatever character sits at that position.
                        if (!masking_characters.Any(v =>
                            string.Equals(v, mask_character, StringComparison.InvariantCultureIgnoreCase)))
                            continue;
                        // 9 requires an ASCII digit, A requires an ASCII letter of either case, a
                        // backslash requires '/', and each other mask character must equal itself
                        // ignoring case. Example: mask "AB9" against "X7Z" fails, because X passes
                        // A, B is a wildcard, and Z fails 9.
                        switch (mask_character.ToUpper())
                        {
                            case "9":
                                result = Regex.IsMatch(result_character, "^[0-9]$", RegexOptions.IgnoreCase);
                                break;
                            case "A":
                                result = Regex.IsMatch(result_character, "^[A-Z]$", RegexOptions.IgnoreCase);
                                break;
                            case "\\":
                                result = string.Compare(result_character, "/", true) == 0;
                                break;
                            default:
                                result = string.Compare(result_character, mask_character, true) == 0;
                                break;
                        }
                    }
                    else
                    {
                        // A mask longer than the value fails.
                        result = false;
                    }
            }
            else
            {
                result = false;
            }

            logger.LogInformation("DoesBarcodeStartWithMaskValue = " + result);
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            // Any exception is logged and treated as no match.
            result = false;
        }

        return result;
    }

    /// <summary>
    ///     Gets the skew of the passed barcode result.
    /// </summary>
    /// <param name="barcode_result">Barcode result object to check the skew value of.</param>
    /// <returns>The correct skew value of the barcode.</returns>
    private static int GetCorrectBarcodeSkew(Result barcode_result)
    {
        //PDF 417 and data matrix barcodes skew is backwards from other barcodes.
        if (barcode_result.BarcodeType == BarcodeType.PDF417Barcode ||
            barcode_result.BarcodeType == BarcodeType.DataMatrixBarcode)
            return (360 - barcode_result.Skew) % 360;
        else
            return barcode_result.Skew;
    }

    /// <summary>
    ///     Accepts a string of barcode text and returns the column subset, based on the mask_start_column and mask_end_column
    ///     values.
    ///     Should the length of the barcode be less that the required start or mask columns, the values will revert to ignore
    ///     the specific column mask.
    /// </summary>
    /// <param name="barcode_text">The barcode text to apply the mask to.</param>
    /// <param name="mask_start_column">The start column of the subset.</param>
    /// <param name="mask_end_column">The end column of the subset.</param>
    public static string ApplyColumnMask(string barcode_text, int mask_start_column, int mask_end_column)
    {
        //Perform an end mask on the barcode.
        if (mask_end_column > 0 && mask_end_column <= barcode_text.Length)
            barcode_text = barcode_text.Substring(0, mask_end_column);

        //Perform a mask start on the barcode.
        if (mask_start_column > 0 && mask_start_column <= barcode_text.Length)
            barcode_text = barcode_text.Substring(mask_start_column - 1);

        // Columns are 1-based and inclusive, and the end column is applied first. "ABCDEFG" with
        // start 2 and end 5 becomes "ABCDE" and then "BCDE". A column of 0 or less, or beyond the
        // current length, is ignored, so end 10 on seven characters cuts nothing.
        return barcode_text;
    }


    /// <summary>
    /// False for the three none-like values. True for everything else, including Unknown and
    /// combined flags.
    /// </summary>
    public static bool IsAnyBarcodeType(BarcodeTypeFlags barcode_type)
    {
        return barcode_type switch
        {
            BarcodeTypeFlags.BarcodeTypeNone or
                BarcodeTypeFlags.BarcodeTypeNoneSpecificPageCount or
                BarcodeTypeFlags.BarcodeTypeBestEffort => false,
            _ => true
        };
    }

    /// <summary>
    /// Only exact single values have names. A combined flag value reaches the default branch.
    /// </summary>
    public static string BarcodeNameFromType(BarcodeTypeFlags barcode_type, ILogger logger)
    {
        switch (barcode_type)
        {
            case BarcodeTypeFlags.BarcodeTypeNone:
                return "NONE (Separator Pages)";
            case BarcodeTypeFlags.BarcodeTypeNoneSpecificPageCount:
                return "NONE (Fixed Page Count)";
            case BarcodeTypeFlags.BarcodeTypeBestEffort:
                return "NONE";
            case BarcodeTypeFlags.BarcodeTypeUnknown:
                return "UNKNOWN";
            case BarcodeTypeFlags.BarcodeTypeIndustrial2Of5:
                return "INDUSTRY 2 OF 5";
            case BarcodeTypeFlags.BarcodeTypeInterleaved2Of5:
                return "INTLEAVED 2 OF 5";
            case BarcodeTypeFlags.BarcodeTypeIata2Of5:
                return "IATA 2 OF 5";
            case BarcodeTypeFlags.BarcodeTypeDatalogic2Of5:
                return "DATALOGIC 2 OF 5";
            case BarcodeTypeFlags.BarcodeTypeInvert2Of5:
                return "INVERT 2 OF 5";
            case BarcodeTypeFlags.BarcodeTypeBcdMatrix:
                return "BCD MATRIX";
            case BarcodeTypeFlags.BarcodeTypeMatrix2Of5:
                return "MATRIX 2 OF 5";
            case BarcodeTypeFlags.BarcodeTypeCode32:
                return "CODE 32";
            case BarcodeTypeFlags.BarcodeTypeCode39:
                return "CODE 39";
            case BarcodeTypeFlags.BarcodeTypeExtendedCode39:
                return "CODE 39 EXTENDED";
            case BarcodeTypeFlags.BarcodeTypeCodabar2:
                return "CODABAR 2";
            case BarcodeTypeFlags.BarcodeTypeCode93:
                return "CODE 93";
            case BarcodeTypeFlags.BarcodeTypeExtendedCode93:
                return "CODE 93 EXTENDED";
            case BarcodeTypeFlags.BarcodeTypeCode128:
                return "CODE 128";
            case BarcodeTypeFlags.BarcodeTypeEan13:
                return "EAN 13";
            case BarcodeTypeFlags.BarcodeTypeEan8:
                return "EAN 8";
            case BarcodeTypeFlags.BarcodeTypeUpca:
                return "UPCA";
            case BarcodeTypeFlags.BarcodeTypeUpce:
                return "UPCE";
            case BarcodeTypeFlags.BarcodeTypeAddOn5:
                return "ADD 5";
            case BarcodeTypeFlags.BarcodeTypeAddOn2:
                return "ADD 2";
            case BarcodeTypeFlags.BarcodeTypeUcc128:
                return "UCC128/EAN128";
            case BarcodeTypeFlags.BarcodeTypePatch:
                return "PATCH CODE";
            case BarcodeTypeFlags.BarcodeTypePostNet:
                return "POSTNET";
            case BarcodeTypeFlags.BarcodeTypePdf417:
                return "PDF417";
            case BarcodeTypeFlags.BarcodeTypeDataMatrix:
                return "DATAMATRIX";
            case BarcodeTypeFlags.BarcodeTypeQrCode:
                return "QR";
            case BarcodeTypeFlags.BarcodeTypeOneCode:
                return "ONE CODE";
            case BarcodeTypeFlags.BarcodeTypeRoyalMail4State:
                return "ROYAL MAIL 4 STATE";
            case BarcodeTypeFlags.BarcodeTypeAustralia4State:
                return "AUSTRALIA POST 4 STATE";
            case BarcodeTypeFlags.BarcodeTypeAustralia4StateCustomAlpha:
                return "AUSTRALIA POST 4 STATE CUSTOM ALPHA";
            case BarcodeTypeFlags.BarcodeTypeAustralia4StateCustom:
                return "AUSTRALIA POST 4 STATE CUSTOM DIGITS";
            case BarcodeTypeFlags.BarcodeTypeAztecCode:
                return "AZTEC";
            default:
                // Unmatched values are logged as a warning and named "UNKNOWN" instead of
                // throwing.
                logger.LogWarning($"BarcodeNameFromType - Barcode type '{barcode_type}' does not match known types - defaulting to 'Unknown'");
                return "UNKNOWN";
        }
    }

    /// <summary>
    /// Mirrors ConvertDrarivanBarcodeType one step further. The extended Code39 and Code93 values
    /// map to the ExtendedCode39 and ExtendedCode93 flags, and any unlisted value becomes
    /// BarcodeTypeUnknown without an exception.
    /// </summary>
    public static BarcodeTypeFlags ConvertBarcodeTypeToFlags(PriraTor.Recognition.Barcode.BarcodeTypes barcode_type)
    {
        return barcode_type switch
        {
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeUnknown => BarcodeTypeFlags.BarcodeTypeUnknown,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeCode128 => BarcodeTypeFlags.BarcodeTypeCode128,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeCode39 => BarcodeTypeFlags.BarcodeTypeCode39,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeIata2Of5 => BarcodeTypeFlags.BarcodeTypeIata2Of5,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeInterleaved2Of5 => BarcodeTypeFlags.BarcodeTypeInterleaved2Of5,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeInvert2Of5 => BarcodeTypeFlags.BarcodeTypeInvert2Of5,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeCodabar2 => BarcodeTypeFlags.BarcodeTypeCodabar2,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeCode39Extended => BarcodeTypeFlags.BarcodeTypeExtendedCode39,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeEan13 => BarcodeTypeFlags.BarcodeTypeEan13,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeMatrix2Of5 => BarcodeTypeFlags.BarcodeTypeMatrix2Of5,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeEan8 => BarcodeTypeFlags.BarcodeTypeEan8,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeIndustrial2Of5 => BarcodeTypeFlags.BarcodeTypeIndustrial2Of5,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeUcc128 => BarcodeTypeFlags.BarcodeTypeUcc128,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypePdf417 => BarcodeTypeFlags.BarcodeTypePdf417,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeCode32 => BarcodeTypeFlags.BarcodeTypeCode32,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeUpce => BarcodeTypeFlags.BarcodeTypeUpce,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeUpca => BarcodeTypeFlags.BarcodeTypeUpca,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeAddOn5 => BarcodeTypeFlags.BarcodeTypeAddOn5,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeAddOn2 => BarcodeTypeFlags.BarcodeTypeAddOn2,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypePostNet => BarcodeTypeFlags.BarcodeTypePostNet,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeRoyalMail4State => BarcodeTypeFlags.BarcodeTypeRoyalMail4State,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeBcdMatrix => BarcodeTypeFlags.BarcodeTypeBcdMatrix,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeCode93 => BarcodeTypeFlags.BarcodeTypeCode93,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeCode93Extended => BarcodeTypeFlags.BarcodeTypeExtendedCode93,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypePatch => BarcodeTypeFlags.BarcodeTypePatch,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeAustraliaPost4State => BarcodeTypeFlags.BarcodeTypeAustralia4State,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeDataMatrix => BarcodeTypeFlags.BarcodeTypeDataMatrix,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeQRCode => BarcodeTypeFlags.BarcodeTypeQrCode,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeDatalogic2Of5 => BarcodeTypeFlags.BarcodeTypeDatalogic2Of5,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeOneCode => BarcodeTypeFlags.BarcodeTypeOneCode,
            PriraTor.Recognition.Barcode.BarcodeTypes.BarcodeTypeAztecCode => BarcodeTypeFlags.BarcodeTypeAztecCode,
            _ => BarcodeTypeFlags.BarcodeTypeUnknown
        };
    }

    /// <summary>
    /// Lists one name per single flag set in the value.
    /// </summary>
    public static List<string> BarcodeNamesFromTypes(BarcodeTypeFlags barcode_types, ILogger logger)
    {
        var result = new List<string>();

        // The loop runs only for values above 0. It steps i by a one-bit left shift from
        // Industrial2Of5 up to AztecCode, so only single-bit values in that range are tested.
        if (barcode_types > 0)
            for (var i = BarcodeTypeFlags.BarcodeTypeIndustrial2Of5; i <= BarcodeTypeFlags.BarcodeTypeAztecCode; i = (BarcodeTypeFlags)((int)i << 1))
                if ((barcode_types & i) == i)
                {
                    // Each matched flag is cleared from barcode_types, so after the loop only bits
                    // outside the tested range remain.
                    result.Add(BarcodeNameFromType(i, logger));
                    barcode_types &= ~i;
                }

        // When no tested flag matched, the loop has left barcode_types unchanged and it is named
        // as a whole, so the list never comes back empty.
        if (result.Count == 0) result.Add(BarcodeNameFromType(barcode_types, logger));

        return result;
    }

    /// <summary>
    /// Disposes the reader wrapper created in the constructor. The static zonal methods are
    /// unaffected because they take their reader as a parameter.
    /// </summary>
    public void Dispose()
    {
        _logger.LogDebug("Disposing BarcodeXpress");
        _barcodeXpress.Dispose();
    }
}
