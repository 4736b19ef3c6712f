/*
 * Finds a configured registration point on a scanned page and reports where it was found. The
 * search rectangle is scaled from template to image resolution and cropped out of the page. The
 * crop then runs through the point's enhancement steps, and the point is found by OCR text search,
 * barcode reading or shape matching. The lazily created image processor holds the working image
 * from LoadImage until ReleaseImage hands it to the caller, so each call processes one image at a
 * time. Exceptions are logged and returned as failed FluentResults, not rethrown.
 */
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using Drarivan.ImagXpressSdk;

using PriraTor.Core.Abstractions.Data.Queries;
using PriraTor.Core.Common;
using PriraTor.Core.Data;
using PriraTor.Core.Imaging;
using PriraTor.Core.Images;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Data;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Recognition.SmartZone;
using PriraTor.Recognition.SmartZone.Icr;
using PriraTor.Recognition.SmartZone.Text;
using PriraTor.Recognition.Text;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Documents.Abstractions;
using PriraTor.Kfis.Models;
using PriraTor.Ocr;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition;

/// <summary>
/// Owns the image processor, barcode engine and OCR engine it creates on first use, and releases
/// them in Dispose, so callers should dispose an instance when they are done with it.
/// </summary>
public class PointRecognition : IDisposable
{
    /// <summary>
    /// Only read for its licence, which decides whether barcode points may be recognised.
    /// </summary>
    private readonly PriraTor.Core.Common.AppContext _appContext;
    /// <summary>
    /// Used only when a text point takes its search texts from an ODBC lookup. It is not
    /// null-checked here, so a null factory only fails once such a lookup runs.
    /// </summary>
    private readonly PriraTor.Core.Data.IDataSourceLookupHandlerFactory _dataSourceLookupHandlerFactory;
    /// <summary>
    /// Created on first use by the ImageProcessor property. It keeps the currently loaded crop
    /// between LoadImage and ReleaseImage, so the steps in CropAndGetPoint act on one shared image.
    /// </summary>
    private PriraTor.Core.Imaging.ImageProcessor_Class _imageProcessor;
    private PriraTor.Core.Recognition.Barcode.BarcodeRecognition _barcodeEngine;
    private PriraTor.Core.Recognition.Text.ImageOcrRecognition _ocrRecognition;
    /// <summary>
    /// Makes Dispose run its release logic only once.
    /// </summary>
    private bool _isDisposed;

    private readonly ILogger _logger;


    /// <summary>
    /// Only app_context is required. The factory and the logger are stored as given.
    /// </summary>
    public PointRecognition(PriraTor.Core.Common.AppContext app_context,
        PriraTor.Core.Data.IDataSourceLookupHandlerFactory data_source_lookup_handler_factory,
        Microsoft.Extensions.Logging.ILogger logger)
    {
        _appContext = app_context ?? throw new ArgumentNullException("app_context");
        _dataSourceLookupHandlerFactory = data_source_lookup_handler_factory;
        _logger = logger;
    }

    /// <summary>
    /// Creates the processor on first access and returns the same instance afterwards, so every
    /// crop and enhancement in this object goes through one processor and one ImagXpressControl.
    /// </summary>
    private PriraTor.Core.Imaging.ImageProcessor_Class ImageProcessor
    {
        get
        {
            if (_imageProcessor == null)
            {
                _imageProcessor = new PriraTor.Core.Imaging.ImageProcessor_Class(_logger);
            }
            return _imageProcessor;
        }
    }

    /// <summary>
    /// Created on first access and kept for later barcode reads until Dispose.
    /// </summary>
    private PriraTor.Core.Recognition.Barcode.BarcodeRecognition BarcodeEngine
    {
        get
        {
            if (_barcodeEngine == null)
            {
                _barcodeEngine = new PriraTor.Core.Recognition.Barcode.BarcodeRecognition(_logger);
            }
            return _barcodeEngine;
        }
    }

    /// <summary>
    /// The engine comes from the shared factory with a null image optimiser, so OCR runs on the
    /// image exactly as the enhancement steps left it.
    /// </summary>
    private PriraTor.Core.Recognition.Text.ImageOcrRecognition OcrRecognition
    {
        get
        {
            if (_ocrRecognition == null)
            {
                _ocrRecognition = PriraTor.Core.Recognition.Text.ImageOcrRecognitionFactory.Instance.Create(true, PriraTor.Core.Recognition.Text.NullOcrImageOptimiser.Instance);
            }
            return _ocrRecognition;
        }
    }

    /// <summary>
    /// Builds the colour replacement used during binarisation from the point's start, end and
    /// replace RGB values. If the options report empty, the returned options hold no ranges.
    /// CropAndGetPoint then skips binarisation unless the point is a Shape point.
    /// </summary>
    private static PriraTor.Images.Enhancements.AdvancedBinariseOptions CreateRegistrationPointBinariseOptions(PriraTor.Configuration.Models.KfiPointConfiguration registration_point)
    {
        PriraTor.Images.Enhancements.AdvancedBinariseOptions advancedBinariseOptions = new PriraTor.Images.Enhancements.AdvancedBinariseOptions();
        PriraTor.Images.Enhancements.ReplaceColourRangeOptions replaceColourRangeOptions = new PriraTor.Images.Enhancements.ReplaceColourRangeOptions();
        replaceColourRangeOptions.Range.Start = Color.FromArgb(registration_point.ColourRedStart, registration_point.ColourGreenStart, registration_point.ColourBlueStart);
        replaceColourRangeOptions.Range.End = Color.FromArgb(registration_point.ColourRedEnd, registration_point.ColourGreenEnd, registration_point.ColourBlueEnd);
        replaceColourRangeOptions.NewColour = Color.FromArgb(registration_point.ColourRedReplace, registration_point.ColourGreenReplace, registration_point.ColourBlueReplace);
        // In Exclusive mode, each range produced by ExclusiveColourRanges from the configured
        // range is mapped to opaque white before the configured replacement is added.
        if (!replaceColourRangeOptions.IsEmpty())
        {
            if (registration_point.ColourDropoutType == PriraTor.Configuration.Models.ColourDropoutTypes.Exclusive)
            {
                IEnumerable<PriraTor.Images.ColourRange> colourRanges = PriraTor.Images.ExclusiveColourRanges.Create(replaceColourRangeOptions.Range);
                // Alpha 255 with full red, green and blue is opaque white.
                Color replaceColour = Color.FromArgb(255, 255, 255, 255);
                foreach (PriraTor.Images.ColourRange item in colourRanges)
                {
                    advancedBinariseOptions.ReplaceColourRanges.Add(new PriraTor.Images.Enhancements.ReplaceColourRangeOptions(item, replaceColour));
                }
            }
            // Added in both modes, and after any exclusive ranges, so the configured replacement
            // keeps its place at the end of the list.
            advancedBinariseOptions.ReplaceColourRanges.Add(replaceColourRangeOptions);
        }
        return advancedBinariseOptions;
    }

    /// <summary>
    /// Maps the point's rotation setting to degrees. Any value other than 90, 180 or 270 yields a
    /// 0-degree rotation, although CropAndGetPoint only calls this when Rotation is not None.
    /// </summary>
    private static PriraTor.Images.Enhancements.ImageRotateOptions CreateRegistrationPointRotationOptions(PriraTor.Configuration.Models.KfiPointConfiguration registration_point)
    {
        switch (registration_point.Rotation)
        {
            case PriraTor.Configuration.Models.PointRotationTypes.Degrees90:
                return new PriraTor.Images.Enhancements.ImageRotateOptions(90.0);
            case PriraTor.Configuration.Models.PointRotationTypes.Degrees180:
                return new PriraTor.Images.Enhancements.ImageRotateOptions(180.0);
            case PriraTor.Configuration.Models.PointRotationTypes.Degrees270:
                return new PriraTor.Images.Enhancements.ImageRotateOptions(270.0);
            default:
                return new PriraTor.Images.Enhancements.ImageRotateOptions(0.0);
        }
    }

    /// <summary>
    /// The resize settings are percentages of the current size. For example, ResizeHorizontally 150
    /// on a 200-pixel-wide crop gives 1.5 and a width of 300. A setting of 0 or less leaves that
    /// dimension at the struct default.
    /// </summary>
    private static PriraTor.Images.Enhancements.ImageResizeOptions CreateRegistrationPointResizeOptions(PriraTor.Configuration.Models.KfiPointConfiguration registration_point, PriraTor.Images.ImageInfo image_info)
    {
        PriraTor.Images.Enhancements.ImageResizeOptions result = default(PriraTor.Images.Enhancements.ImageResizeOptions);
        if (registration_point.ResizeHorizontally > 0)
        {
            double horizontal_scale = registration_point.ResizeHorizontally / 100.0;
            result.ImageWidth = Convert.ToInt32(Math.Round(image_info.ImageWidth * horizontal_scale));
        }
        if (registration_point.ResizeVertically > 0)
        {
            double vertical_scale = registration_point.ResizeVertically / 100.0;
            result.ImageHeight = Convert.ToInt32(Math.Round(image_info.ImageHeight * vertical_scale));
        }
        return result;
    }

    /// <summary>
    /// Line thickness and length thresholds are given in template pixels and are divided by the
    /// template-to-image resolution ratio. When the current resolution already equals the
    /// template's, the ratios are 1 and the configured values pass through unchanged. The maximum
    /// gap is passed through without scaling.
    /// </summary>
    private static PriraTor.Images.Enhancements.ImageLineRemovalOptions CreateRegistrationPointLineRemovalOptions(PriraTor.Configuration.Models.KfiPointConfiguration registration_point, double horizontal_resize, double vertical_resize)
    {
        PriraTor.Images.Enhancements.ImageLineRemovalOptions result = default(PriraTor.Images.Enhancements.ImageLineRemovalOptions);
        result.MaximumGap = registration_point.ZoneRemoveLineMaxPixelGapWidth;
        result.MaximumThickness = Convert.ToInt32(Math.Round(registration_point.RemoveLinesThinnerThan / horizontal_resize));
        result.MinimumHorizontalLength = Convert.ToInt32(Math.Round(registration_point.RemoveLinesLongerThan / horizontal_resize));
        result.MinimumVerticalLength = Convert.ToInt32(Math.Round(registration_point.RemoveLinesLongerThan / vertical_resize));
        result.MinimumAspectRatio = registration_point.RemoveLinesMinimumAspectRatio;
        // A repair size of -1 means "derive it": the minimum horizontal line length, clamped to
        // 0..100. For example, a minimum length of 150 gives a repair size of 100.
        if (registration_point.RemoveLinesCharacterRepairSize == -1)
        {
            result.CharacterRepairSize = Math.Max(Math.Min(result.MinimumHorizontalLength, 100), 0);
        }
        else
        {
            // An explicit repair size is scaled by the vertical ratio, unlike the maximum
            // thickness, which uses the horizontal ratio.
            result.CharacterRepairSize = Convert.ToInt32(Math.Round(registration_point.RemoveLinesCharacterRepairSize / vertical_resize));
        }
        return result;
    }

    /// <summary>
    /// Despeckling uses one configured pixel count for both the speckle width and the speckle
    /// height.
    /// </summary>
    private static PriraTor.Images.Enhancements.ImageDespeckleOptions CreateRegistrationPointDespeckleOptions(PriraTor.Configuration.Models.KfiPointConfiguration registration_point)
    {
        return new PriraTor.Images.Enhancements.ImageDespeckleOptions
        {
            SpeckleHeight = registration_point.DespecklePixels,
            SpeckleWidth = registration_point.DespecklePixels
        };
    }

    /// <summary>
    /// Fixed settings, 2 pixels in both directions, used when the point asks for lines to be
    /// thickened.
    /// </summary>
    private static PriraTor.Images.Enhancements.ImageDilateOptions CreateRegistrationPointDilateOptions()
    {
        return new PriraTor.Images.Enhancements.ImageDilateOptions
        {
            Direction = PriraTor.Images.Enhancements.DilateDirection.Both,
            Amount = 2
        };
    }

    /// <summary>
    /// Fixed settings, 1 pixel in both directions, used when the point asks for lines to be
    /// thinned.
    /// </summary>
    private static PriraTor.Images.Enhancements.ImageErodeOptions CreateRegistrationPointErodeOptions()
    {
        return new PriraTor.Images.Enhancements.ImageErodeOptions
        {
            Direction = PriraTor.Images.Enhancements.ErodeDirection.Both,
            Amount = 1
        };
    }

    /// <summary>
    /// Convenience overload for callers that only need the match. It takes the enhanced image from
    /// the main overload and always disposes it in finally, whether the search succeeded, failed or
    /// threw.
    /// </summary>
    public FluentResults.Result<PriraTor.Kfis.Models.RegoPointMatch> CropAndGetPoint(PriraTor.Configuration.Models.KfiTemplatePageConfiguration template_page, PriraTor.Configuration.Models.KfiPointConfiguration registration_point, int point_index, PriraTor.Documents.Abstractions.IFilePageReference file_page, bool rotate_image_180, bool defining_template)
    {
        Drarivan.ImagXpressSdk.ImageX enhanced_image = null;
        try
        {
            _logger.LogTrace("Executing CropAndGetPoint");
            // The out argument is assigned before the call returns, so the finally block sees
            // whatever image the main overload produced.
            return CropAndGetPoint(template_page, registration_point, point_index, file_page, rotate_image_180, defining_template, out enhanced_image);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return FluentResults.Result.Fail(new FluentResults.ExceptionalError(ex));
        }
        finally
        {
            enhanced_image?.Dispose();
        }
    }

    /// <summary>
    /// Main pipeline: locate and crop the search area, bring the crop to template resolution, apply
    /// the point's enhancements in a fixed order, then recognise by type. The processed image is
    /// returned through enhanced_image, and the caller owns it and must dispose it. Only a failed
    /// 180-degree rotation stops processing. Other step results are only logged, and the pipeline
    /// goes on with whatever image the step left.
    /// </summary>
    public FluentResults.Result<PriraTor.Kfis.Models.RegoPointMatch> CropAndGetPoint(PriraTor.Configuration.Models.KfiTemplatePageConfiguration template_page, PriraTor.Configuration.Models.KfiPointConfiguration registration_point, int point_index, PriraTor.Documents.Abstractions.IFilePageReference file_page, bool rotate_image_180, bool defining_template, out Drarivan.ImagXpressSdk.ImageX enhanced_image)
    {
        // Set first so the out parameter is defined on every return path, including the catch.
        enhanced_image = null;
        try
        {
            // Reads only the page's size and resolution, before any pixels are loaded, to work out
            // where the crop lies.
            PriraTor.Images.ImageInfo imageInfo = PriraTor.Core.Images.ImageInfoQuery.GetImageInfo(ImageProcessor.ImagXpressControl, file_page, _logger);
            Result<Rectangle> registrationPointSearchArea = GetRegistrationPointSearchArea(template_page, registration_point, imageInfo, defining_template);
            if (registrationPointSearchArea.IsFailed)
            {
                return registrationPointSearchArea.ToResult();
            }
            // A clipped area under 2 pixels in either dimension is rejected. This also covers a
            // search area that only grazes the page edge.
            if (registrationPointSearchArea.Value.Width < 2 || registrationPointSearchArea.Value.Height < 2)
            {
                string message = $"Ignoring registration point {point_index + 1} calculated zone is too small or outside the page area";
                _logger.LogWarning(message);
                return FluentResults.Result.Fail(message);
            }
            _logger.LogDebug("Cropping registration point search area from image");
            // Loads only the search rectangle of the page into the processor. From here on,
            // coordinates are relative to the crop's top-left corner.
            ImageProcessor.LoadImage(file_page.Path, file_page.PageNumber, registrationPointSearchArea.Value);
            // Re-read because the loaded crop's dimensions, not the whole page's, drive the
            // resizes below.
            imageInfo = ImageProcessor.GetImageInfo();
            bool step_succeeded = true;
            // Applied before everything else so that every later step and the recognisers see the
            // page the right way up.
            if (rotate_image_180)
            {
                _logger.LogDebug("Rotating image 180");
                step_succeeded = ImageProcessor.RotateImage(new PriraTor.Images.Enhancements.ImageRotateOptions(180.0));
                _logger.LogDebug($"RotateImage={step_succeeded}");
                if (!step_succeeded)
                {
                    return FluentResults.Result.Fail("Failed to rotate point image");
                }
            }
            // Binarisation runs when colour ranges are configured or the point is a Shape point.
            // Shape matching counts black pixels, and the other steps that need a 1-bit image
            // check BitsPerPixel.
            PriraTor.Images.Enhancements.AdvancedBinariseOptions advancedBinariseOptions = CreateRegistrationPointBinariseOptions(registration_point);
            if (advancedBinariseOptions.ReplaceColourRanges.Any() || registration_point.RecognitionType == PriraTor.Configuration.Models.RecognitionTypes.Shape)
            {
                step_succeeded = ImageProcessor.BinariseAdvanced(advancedBinariseOptions);
                _logger.LogDebug($"BinariseImage={step_succeeded}");
            }
            // Rescales the crop so its pixels match the template's resolution, and stamps the
            // template resolution on it. For example, a 100 dpi crop on a 200 dpi template doubles
            // in both dimensions, so template pixel thresholds and shape sizes apply directly.
            if (imageInfo.ResolutionX != template_page.HorizontalResolution || imageInfo.ResolutionY != template_page.VerticalResolution)
            {
                PriraTor.Images.Enhancements.ImageResizeOptions resizeOptions = default(PriraTor.Images.Enhancements.ImageResizeOptions);
                double horizontal_resize = template_page.HorizontalResolution / imageInfo.ResolutionX;
                double vertical_resize = template_page.VerticalResolution / imageInfo.ResolutionY;
                resizeOptions.ImageWidth = Convert.ToInt32(Math.Round(imageInfo.ImageWidth * horizontal_resize));
                resizeOptions.ImageHeight = Convert.ToInt32(Math.Round(imageInfo.ImageHeight * vertical_resize));
                resizeOptions.UpdateResolution = true;
                resizeOptions.ResolutionX = template_page.HorizontalResolution;
                resizeOptions.ResolutionY = template_page.VerticalResolution;
                _logger.LogDebug("Resizing image to match template resolution");
                step_succeeded = ImageProcessor.ResizeImage(resizeOptions);
                _logger.LogDebug($"ResizeImage={step_succeeded}");
            }
            // The point's own rotation runs after the resolution match, so the percentage resize
            // below applies to the rotated dimensions.
            if (registration_point.Rotation != PriraTor.Configuration.Models.PointRotationTypes.None)
            {
                PriraTor.Images.Enhancements.ImageRotateOptions rotateOptions = CreateRegistrationPointRotationOptions(registration_point);
                step_succeeded = ImageProcessor.RotateImage(rotateOptions);
                _logger.LogDebug($"RotateImage={step_succeeded}");
            }
            if (registration_point.ResizeHorizontally > 0 || registration_point.ResizeVertically > 0)
            {
                // Refreshed so the percentages apply to the size after the template-resolution
                // resize and the point rotation.
                imageInfo = ImageProcessor.GetImageInfo();
                PriraTor.Images.Enhancements.ImageResizeOptions resizeOptions2 = CreateRegistrationPointResizeOptions(registration_point, imageInfo);
                step_succeeded = ImageProcessor.ResizeImage(resizeOptions2);
                _logger.LogDebug($"ResizeImage={step_succeeded}");
            }
            // Smoothing, line removal and despeckling only run on 1-bit images. On a colour or
            // greyscale crop that was not binarised above, they are skipped silently.
            if (registration_point.SmoothObjects && ImageProcessor.Image.BitsPerPixel == 1)
            {
                step_succeeded = ImageProcessor.SmoothImage();
                _logger.LogDebug($"SmoothImage={step_succeeded}");
            }
            if (registration_point.RemoveLines && ImageProcessor.Image.BitsPerPixel == 1)
            {
                // The line-removal ratios are measured from the image as it stands now, after the
                // earlier resizes.
                imageInfo = ImageProcessor.GetImageInfo();
                double horizontal_resize = template_page.HorizontalResolution / imageInfo.ResolutionX;
                double vertical_resize = template_page.VerticalResolution / imageInfo.ResolutionY;
                PriraTor.Images.Enhancements.ImageLineRemovalOptions lineRemovalOptions = CreateRegistrationPointLineRemovalOptions(registration_point, horizontal_resize, vertical_resize);
                step_succeeded = ImageProcessor.RemoveLinesFromImage(lineRemovalOptions);
                _logger.LogDebug($"RemoveLinesFromImage={step_succeeded}");
            }
            // Dilation runs before erosion, so a point with both flags set gets thickened and then
            // thinned.
            if (registration_point.ThickenLines)
            {
                PriraTor.Images.Enhancements.ImageDilateOptions dilateOptions = CreateRegistrationPointDilateOptions();
                step_succeeded = ImageProcessor.DilateImage(dilateOptions);
                _logger.LogDebug($"DilateImage={step_succeeded}");
            }
            if (registration_point.ThinLines)
            {
                PriraTor.Images.Enhancements.ImageErodeOptions erodeOptions = CreateRegistrationPointErodeOptions();
                step_succeeded = ImageProcessor.ErodeImage(erodeOptions);
                _logger.LogDebug($"ErodeImage={step_succeeded}");
            }
            if (registration_point.Despeckle && ImageProcessor.Image.BitsPerPixel == 1)
            {
                PriraTor.Images.Enhancements.ImageDespeckleOptions despeckleOptions = CreateRegistrationPointDespeckleOptions(registration_point);
                step_succeeded = ImageProcessor.DespeckleImage(despeckleOptions);
                _logger.LogDebug($"DespeckleImage={step_succeeded}");
            }
            // Deskew uses default options. The two out values it reports are discarded.
            if (registration_point.Deskew)
            {
                PriraTor.Images.Enhancements.Drarivan.ImageDeskewOptions options = PriraTor.Images.Enhancements.Drarivan.ImageDeskewOptions.CreateDefault();
                step_succeeded = ImageProcessor.DeskewImage(options, out var _, out var _);
                _logger.LogDebug($"DeskewImage={step_succeeded}");
            }
            if (registration_point.Negate)
            {
                step_succeeded = ImageProcessor.NegateImage();
                _logger.LogDebug($"NegateImage={step_succeeded}");
            }
            // The processed image moves from the processor into enhanced_image. From here on it
            // belongs to the caller, and the recognisers below only read it.
            Drarivan.ImagXpressSdk.ImageX? imageX = ImageProcessor.ReleaseImage();
            if (imageX != enhanced_image)
            {
                enhanced_image?.Dispose();
                enhanced_image = imageX;
            }
            // Each recogniser returns its area relative to the processed crop.
            // ScaleFoundPointToTemplate undoes the percentage resize and offsets the area by the
            // search area's location. A RecognitionType with no case throws, and the catch below
            // turns that into a failed result.
            switch (registration_point.RecognitionType)
            {
                case PriraTor.Configuration.Models.RecognitionTypes.Text:
                    {
                        _logger.LogInformation($"Finding Rego Point #{point_index + 1} (OCR)");
                        // OCR problems are logged inside the call and leave found_words empty,
                        // which SearchRegistrationResults then reports as "There are no words to
                        // search".
                        OcrRegistrationPoint(ImageProcessor.ImagXpressControl, enhanced_image, registration_point, out RecognitionWord[] found_words);

                        string[] search_texts;
                        // With a lookup enabled, the database values replace the configured
                        // SearchText entirely. A failed lookup fails the whole point instead of
                        // falling back to SearchText.
                        if (registration_point.EnableOdbcLookup)
                        {
                            if (!ExecuteOdbcLookup(_dataSourceLookupHandlerFactory, registration_point, out search_texts, out string error_message))
                            {
                                string message = "Registration Point ODBC lookup failed - " + error_message;
                                _logger.LogWarning(message);
                                return FluentResults.Result.Fail(message);
                            }
                        }
                        else
                        {
                            // A single configured search text. A null or empty value is filtered
                            // out later, and then the whole OCR text counts as the match.
                            search_texts = new string[1] { registration_point.SearchText };
                        }
                        // The match percentage is the minimum share of a search text, as a prefix,
                        // that must appear in the OCR text.
                        FluentResults.Result<OcrRegoPointMatch> result = SearchRegistrationResults(search_texts, registration_point.UseSearchTextAsRegex, registration_point.MatchPercentageRequired, found_words);
                        if (result.IsSuccess)
                        {
                            PriraTor.Kfis.Models.RegoPointMatch regoPointMatch = new PriraTor.Kfis.Models.RegoPointMatch
                            {
                                SearchArea = registrationPointSearchArea.Value,
                                Text = result.Value.Text,
                                MatchPercentage = result.Value.MatchPercentage,
                                Confidence = result.Value.Confidence
                            };
                            regoPointMatch.Area = ScaleFoundPointToTemplate(registration_point.ResizeHorizontally, registration_point.ResizeVertically, result.Value.Area, registrationPointSearchArea.Value.Location);
                            regoPointMatch.IsRotated180 = rotate_image_180;
                            _logger.LogInformation($"Found OCR registration point #{point_index + 1}: Text={regoPointMatch.Text}; Confidence={regoPointMatch.Confidence}; Left={regoPointMatch.Area.Location.X}; Top={regoPointMatch.Area.Location.Y}");
                            return regoPointMatch;
                        }
                        return result.ToResult();
                    }
                case PriraTor.Configuration.Models.RecognitionTypes.Barcode:
                    {
                        _logger.LogInformation($"Finding Rego Point #{point_index + 1} (BCR)");
                        // Barcode points need the BCR licence. Without it the point fails before
                        // any barcode reading is attempted.
                        if (_appContext.License.LicensedForBcr)
                        {
                            // The first barcode that passes the mask and the filters becomes the
                            // match. A barcode match is reported as 100% with the engine's
                            // confidence.
                            FluentResults.Result<BarcodeRegoPointMatch> result3 = BcrRegistrationPoint(enhanced_image, registration_point);
                            if (result3.IsSuccess)
                            {
                                PriraTor.Kfis.Models.RegoPointMatch regoPointMatch3 = new PriraTor.Kfis.Models.RegoPointMatch
                                {
                                    SearchArea = registrationPointSearchArea.Value,
                                    Text = result3.Value.Text,
                                    MatchPercentage = 100m,
                                    Confidence = result3.Value.Confidence
                                };
                                regoPointMatch3.Area = ScaleFoundPointToTemplate(registration_point.ResizeHorizontally, registration_point.ResizeVertically, result3.Value.Area, registrationPointSearchArea.Value.Location);
                                regoPointMatch3.IsRotated180 = rotate_image_180;
                                _logger.LogInformation($"Found BCR registration point #{point_index + 1}: Text={regoPointMatch3.Text}; Confidence={regoPointMatch3.Confidence}; Left={regoPointMatch3.Area.Location.X}; Top={regoPointMatch3.Area.Location.Y}");
                                return regoPointMatch3;
                            }
                            return result3.ToResult();
                        }
                        return FluentResults.Result.Fail("Not licensed for BCR");
                    }
                case PriraTor.Configuration.Models.RecognitionTypes.Shape:
                    {
                        _logger.LogInformation($"Finding Rego Point #{point_index + 1} (Shape)");
                        // ToHdib produces a separate DIB handle that RecogniseShapePoint disposes
                        // in its finally block. Without an enhanced image, IntPtr.Zero is passed,
                        // which that method reports as an invalid hDIB.
                        FluentResults.Result<ShapeRegoPointMatch> result2 = RecogniseShapePoint(enhanced_image?.ToHdib(false) ?? IntPtr.Zero, defining_template, registration_point);
                        if (result2.IsSuccess)
                        {
                            PriraTor.Kfis.Models.RegoPointMatch regoPointMatch2 = new PriraTor.Kfis.Models.RegoPointMatch
                            {
                                SearchArea = registrationPointSearchArea.Value,
                                Text = result2.Value.Result,
                                MatchPercentage = 100m,
                                Confidence = result2.Value.Confidence
                            };
                            regoPointMatch2.Area = ScaleFoundPointToTemplate(registration_point.ResizeHorizontally, registration_point.ResizeVertically, result2.Value.Area, registrationPointSearchArea.Value.Location);
                            regoPointMatch2.IsRotated180 = rotate_image_180;
                            _logger.LogInformation($"Found Shape registration point #{point_index + 1}: Text={regoPointMatch2.Text}; Confidence={regoPointMatch2.Confidence}; Left={regoPointMatch2.Area.Location.X}; Top={regoPointMatch2.Area.Location.Y}");
                            return regoPointMatch2;
                        }
                        return result2.ToResult();
                    }
                default:
                    throw new Exception($"No handler for {"RecognitionType"} of {registration_point.RecognitionType}");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return FluentResults.Result.Fail(new FluentResults.ExceptionalError(ex));
        }
    }

    /// <summary>
    /// Converts a found area from processed-crop pixels back to the size before the percentage
    /// resize, then moves it by the search area's location. For example, at 200% horizontally the
    /// factor is 0.5, so X 80 becomes 40, and with a search area at X 500 the result is 540.
    /// </summary>
    private static Rectangle ScaleFoundPointToTemplate(int resize_horizontally, int resize_vertically, Rectangle found_point_area, Point search_area_location)
    {
        // A factor of 1 means no scaling. It is kept when a percentage is 0, 100 or negative.
        SizeF size = new SizeF(1f, 1f);
        if (resize_horizontally > 0 && resize_horizontally != 100)
        {
            size.Width = 100f / resize_horizontally;
        }
        if (resize_vertically > 0 && resize_vertically != 100)
        {
            size.Height = 100f / resize_vertically;
        }
        Rectangle area;
        // Convert.ToInt32 on these float products rounds halves to even, so 2.5 becomes 2 and 3.5
        // becomes 4.
        if (size.Width != 1.0 || size.Height != 1.0)
        {
            Point p = new Point(Convert.ToInt32(found_point_area.Location.X * size.Width), Convert.ToInt32(found_point_area.Location.Y * size.Height));
            Size size2 = new Size(Convert.ToInt32(found_point_area.Size.Width * size.Width), Convert.ToInt32(found_point_area.Size.Height * size.Height));
            area = new Rectangle(p, size2);
        }
        else
        {
            area = found_point_area;
        }
        // The offset is applied whether or not the area was scaled.
        return new Rectangle(new Point(area.Location.X + search_area_location.X, area.Location.Y + search_area_location.Y), area.Size);
    }

    /// <summary>
    /// Runs OCR over the processed point image and returns the recognised words. Failures never
    /// propagate: a null image, a null OCR result or an exception all leave an empty or partial
    /// array, and the problem is only logged.
    /// </summary>
    private void OcrRegistrationPoint(Drarivan.ImagXpressSdk.ImagXpress imagxpress, Drarivan.ImagXpressSdk.ImageX image, PriraTor.Configuration.Models.KfiPointConfiguration registration_point, out PriraTor.Recognition.Text.RecognitionWord[] found_words)
    {

        // Assigned first so the out parameter holds an empty array on every early return and in
        // the catch.
        found_words = Array.Empty<PriraTor.Recognition.Text.RecognitionWord>();

        try
        {
            if (image == null)
            {
                _logger.LogWarning("Image is null");
                return;
            }

            _logger.LogDebug("OcrRegistrationPoint Started");

            // The character set, Tesseract filling and the speed trade-off are fixed here. Only
            // the language comes from the point's configuration.
            PriraTor.Ocr.OcrRecognitionOptions options = PriraTor.Ocr.OcrRecognitionOptions.Create(registration_point.OcrLanguage, PriraTor.Configuration.Models.OcrCharacterSets.StandardAlphaNumeric, PriraTor.Configuration.Models.OcrFillingMethods.Tesseract, PriraTor.Recognition.Text.OcrPerformanceTradeoffs.Speed, "~");
            found_words = OcrRecognition.PerformOcrRecognitionOnImageX(imagxpress, image, options) ?? Array.Empty<PriraTor.Recognition.Text.RecognitionWord>();
            // Optional pass that regroups the words into lines using the image's resolution in
            // inches, then flattens them back into one array in line order.
            if (found_words.Length != 0 && registration_point.EnhanceOcrLineDetection)
            {
                _logger.LogDebug("Optimising OCR lines");
                PriraTor.Images.ImageInfo imageInfo = PriraTor.Core.Images.ImageInfoQuery.GetImageInfo(image, _logger);
                PriraTor.Recognition.Text.OcrLineList ocr_lines = new PriraTor.Recognition.Text.OcrLineList(found_words, Size.Round(imageInfo.ResolutionInches()), 2.5);
                found_words = ocr_lines.SelectMany((PriraTor.Recognition.Text.OcrWordList ocr_line) => ocr_line.ToArray()).ToArray();
            }

            _logger.LogDebug("OcrRegistrationPoint Finished");
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Reads up to 30 barcodes from the point image and returns the first one whose masked text
    /// passes the point's start, minimum length and maximum length filters. The area and confidence
    /// are the engine's values for that barcode.
    /// </summary>
    private FluentResults.Result<BarcodeRegoPointMatch> BcrRegistrationPoint(Drarivan.ImagXpressSdk.ImageX image, PriraTor.Configuration.Models.KfiPointConfiguration registration_point)
    {
        try
        {
            if (image == null)
            {
                string message = "Image reference is null";
                _logger.LogWarning(message);
                return FluentResults.Result.Fail(message);
            }
            PriraTor.Core.Recognition.Barcode.BarcodeRecognitionOptions options = new PriraTor.Core.Recognition.Barcode.BarcodeRecognitionOptions
            {
                BarcodeTypes = registration_point.BarcodeTypes,
                MaximumBarcodes = 30,
                AutoRepairImage = false,
                ScanDistance = registration_point.BarcodeScanDistance,
                IgnoreMissingCode39StartStop = registration_point.BarcodeIgnoreMissingCode39StartStop
            };
            // A true result with a null results array gives zero iterations. The method then fails
            // with an empty message, because no mismatches were collected.
            if (BarcodeEngine.RecogniseBarcodesOnImageX(image, options, out var results))
            {
                _logger.LogInformation("Found a barcode");
                int result_count = results?.Length ?? 0;
                List<string> mismatches = new List<string>();
                for (int i = 0; i < result_count; i++)
                {
                    PriraTor.Core.Recognition.Barcode.BarcodeResult barcodeResult = results[i];
                    // A null barcode value is treated as empty text, so the mask and the filters
                    // always get a string.
                    string barcode_text = barcodeResult.Value ?? string.Empty;
                    _logger.LogInformation("Barcode Value: " + barcode_text);
                    _logger.LogInformation("Barcode Type: " + barcodeResult.BarcodeName);
                    _logger.LogDebug("Applying column mask to barcode text");
                    // The column mask cuts the barcode text to the configured columns before the
                    // filters run. Both the match text and the mismatch messages show the masked
                    // text.
                    barcode_text = PriraTor.Core.Recognition.Barcode.BarcodeRecognition.ApplyColumnMask(barcode_text, registration_point.BarcodeMaskStartingColumn, registration_point.BarcodeMaskEndingColumn);
                    if (PriraTor.Core.Recognition.Barcode.BarcodeRecognition.FoundRequiredBarcode(barcode_text, registration_point.BarcodeStartsWith, registration_point.BarcodeMinimumLength, registration_point.BarcodeMaximumLength, _logger))
                    {
                        _logger.LogInformation("Barcode part: " + barcode_text + " matches");
                        _logger.LogInformation($"Barcode skew angle = {barcodeResult.Skew}");
                        _logger.LogInformation($"Barcode confidence = {barcodeResult.Confidence}");
                        return new BarcodeRegoPointMatch
                        {
                            Text = barcode_text,
                            Area = barcodeResult.Area,
                            Confidence = barcodeResult.Confidence
                        };
                    }
                    string mismatch_message = "Barcode part: " + barcode_text + " does not match";
                    _logger.LogInformation(mismatch_message);
                    mismatches.Add(mismatch_message);
                }
                // Every failed candidate's message is joined into the one failure, so the log and
                // the caller see why each barcode was rejected.
                return FluentResults.Result.Fail(string.Join(", ", mismatches));
            }
            string no_barcodes_message = "Found no barcodes";
            _logger.LogInformation(no_barcodes_message);
            return FluentResults.Result.Fail(no_barcodes_message);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return FluentResults.Result.Fail(new FluentResults.ExceptionalError(ex));
        }
    }

    /// <summary>
    /// Searches the OCR text for each search text in order and stops at the first match. It then
    /// maps the matched character range back to OCR words to get the area and confidence. Regex
    /// mode matches the pattern as written. Literal mode matches at a word boundary,
    /// case-insensitively, and can fall back to a configured share of the text as a prefix.
    /// </summary>
    private FluentResults.Result<OcrRegoPointMatch> SearchRegistrationResults(string[] search_text_array, bool use_search_text_as_regex, int match_percentage, PriraTor.Recognition.Text.RecognitionWord[] ocr_words)
    {
        try
        {
            if (ocr_words == null || !ocr_words.Any())
            {
                string message = "There are no words to search";
                _logger.LogTrace(message);
                return FluentResults.Result.Fail(message);
            }
            // Every position below, including found_at and the word mapping in
            // WordsFromMatchedText, is an index into this joined string.
            string input = string.Join("\n", GenericOcr.TextLinesFromOcrWords(ocr_words));
            _logger.LogInformation("OCR Text = " + input);
            // Null and empty entries are dropped first. If none remain, the whole OCR text is the
            // match, at 100%, with the first word's confidence and area.
            bool no_search_text = (search_text_array = search_text_array?.Where((string s) => !string.IsNullOrEmpty(s)).ToArray()) == null || search_text_array.Length == 0;
            if (no_search_text)
            {
                RecognitionWord recognitionWord = ocr_words[0];
                return new OcrRegoPointMatch
                {
                    Text = input,
                    FoundAt = 0,
                    MatchPercentage = 100m,
                    Confidence = recognitionWord.Confidence,
                    Area = recognitionWord.Area
                };
            }
            // found_at stays -1 until something matches, and the loop condition stops at the first
            // search text that matches.
            int found_at = -1;
            string matched_text = string.Empty;
            int found_percentage = 100;
            for (int i = 0; i < search_text_array.Length && found_at == -1; i++)
            {
                string pattern = search_text_array[i];
                // Regex mode is case-insensitive and has no partial fallback. An invalid pattern
                // throws, and the catch turns that into a failed result.
                if (use_search_text_as_regex)
                {
                    Match match2 = Regex.Match(input, pattern, RegexOptions.IgnoreCase);
                    if (match2.Success)
                    {
                        found_at = match2.Index;
                        matched_text = match2.Value;
                    }
                    continue;
                }

                // The escaped literal must start at a word boundary but may end inside a word.
                // "INV" therefore matches the start of "INVOICE" at 100%.
                Match match3 = Regex.Match(input, "\\b" + Regex.Escape(pattern), RegexOptions.IgnoreCase);
                if (match3.Success)
                {
                    found_at = match3.Index;
                    matched_text = match3.Value;
                }
                // The prefix fallback only runs when this text did not match and less than 100% is
                // required.
                if (found_at >= 0 || match_percentage >= 100)
                {
                    continue;
                }
                // The prefix length is the rounded-up share of the pattern, at least 1 character.
                // For example, "INVOICE" at 60% gives ceil(4.2) = 5, so the search is for "INVOI".
                int prefix_length = Math.Max(1, Convert.ToInt32(Math.Ceiling(pattern.Length / 100.0 * match_percentage)));
                string prefix_pattern = pattern.Substring(0, prefix_length);
                match3 = Regex.Match(input, "\\b" + Regex.Escape(prefix_pattern), RegexOptions.IgnoreCase);
                if (match3.Success)
                {
                    found_at = match3.Index;
                    matched_text = match3.Value;
                    // The decimal casts avoid integer division. A 5-character prefix of a
                    // 7-character pattern reports round(71.43) = 71%.
                    found_percentage = Convert.ToInt32(Math.Round((decimal)match3.Value.Length / (decimal)pattern.Length * 100m));
                }
            }
            if (found_at > -1)
            {
                // An empty word list, such as when no word starts at or after found_at, falls
                // through to "Found no match".
                List<PriraTor.Recognition.Text.RecognitionWord> matched_words = WordsFromMatchedText(ocr_words, found_at, matched_text.Length).ToList();
                if (matched_words.Count > 0)
                {
                    // Confidence is the rounded mean over matched words that have text, and Area
                    // is the union of every matched word's rectangle. Average throws on an empty
                    // sequence, and the catch turns that into a failed result.
                    return new OcrRegoPointMatch
                    {
                        Text = matched_text,
                        FoundAt = found_at,
                        MatchPercentage = found_percentage,
                        Confidence = Convert.ToInt32(Math.Round(matched_words.Where(delegate (PriraTor.Recognition.Text.RecognitionWord word)
                        {
                            return !string.IsNullOrEmpty(word.Text);
                        }).Average(delegate (PriraTor.Recognition.Text.RecognitionWord word)
                        {
                            return word.Confidence;
                        }))),
                        Area = matched_words.Select(delegate (PriraTor.Recognition.Text.RecognitionWord word)
                        {
                            return word.Area;
                        }).Aggregate(delegate (Rectangle area1, Rectangle area2)
                        {
                            return Rectangle.Union(area1, area2);
                        })
                    };
                }
            }
            // Logged at trace level only, because a missed text point is an ordinary outcome.
            string no_match_message = "Found no match";
            _logger.LogTrace(no_match_message);
            return FluentResults.Result.Fail(no_match_message);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return FluentResults.Result.Fail(new FluentResults.ExceptionalError(ex));
        }
    }

    /// <summary>
    /// Maps a character range of the joined OCR text back to OCR words. Each word with text is
    /// counted as its length plus one separator. A textless word counts 1, and a textless NewLine
    /// counts 0. The first pass finds the first word with text that starts at or after the range
    /// start. The second pass collects words from there until the running offset reaches the range
    /// end.
    /// </summary>
    private static IEnumerable<PriraTor.Recognition.Text.RecognitionWord> WordsFromMatchedText(IList<PriraTor.Recognition.Text.RecognitionWord> ocr_words, int text_start_index, int text_length)
    {
        // Not reset between the two passes. The first pass breaks before counting the first word's
        // length, so the second pass counts it.
        int text_index = 0;
        List<PriraTor.Recognition.Text.RecognitionWord> words = new List<PriraTor.Recognition.Text.RecognitionWord>();
        int first_word_index = -1;
        int first_word_offset = 0;
        for (int i = 0; i < ocr_words.Count; i++)
        {
            PriraTor.Recognition.Text.RecognitionWord recognitionWord = ocr_words[i];
            if (!string.IsNullOrEmpty(recognitionWord.Text))
            {
                // A word that starts before the range start is skipped, even if the range begins
                // inside it. The next word is then taken, and first_word_offset records how far
                // past the start it lies.
                if (text_index >= text_start_index)
                {
                    first_word_index = i;
                    first_word_offset = text_index - text_start_index;
                    break;
                }
                text_index += recognitionWord.Text.Length + 1;
            }
            else if (recognitionWord.Type != PriraTor.Recognition.Text.OcrWordTypes.NewLine)
            {
                text_index++;
            }
        }
        int text_end_index = text_start_index + text_length;
        if (first_word_index > -1)
        {
            for (int j = first_word_index; j < ocr_words.Count; j++)
            {
                PriraTor.Recognition.Text.RecognitionWord recognitionWord2 = ocr_words[j];
                if (!string.IsNullOrEmpty(recognitionWord2.Text))
                {
                    // Once the next word with text starts at or beyond the range end, the words
                    // collected so far are returned at once, without the slicing below. That
                    // slicing only applies when collection runs to the last word.
                    if (text_index >= text_end_index)
                    {
                        return words;
                    }
                    text_index += recognitionWord2.Text.Length + 1;
                }
                else if (recognitionWord2.Type != PriraTor.Recognition.Text.OcrWordTypes.NewLine)
                {
                    text_index++;
                }
                // Textless words between matched words are collected too, so their areas join the
                // union in the caller.
                words.Add(recognitionWord2);
            }
        }
        if (first_word_offset > 0)
        {
            // Drops first_word_offset letters from the front of the first collected word.
            words[0] = words[0].Slice(first_word_offset, words[0].Letters.Count - first_word_offset);
        }
        // The gap count is the word count minus one, one separator between consecutive words. For
        // an empty list it is -1, the overshoot is negative and nothing is sliced.
        int index = words.Count - 1;
        int gap_count = index;
        // For example, words "TOTAL" and "AMOUNT" with a 9-character match "TOTAL AMO" give 5 + 6
        // + 1 - 9 = 3. The last word is then cut to "AMO".
        int overshoot = words.Sum((PriraTor.Recognition.Text.RecognitionWord w) => w.Letters.Count) + gap_count - text_length;
        if (overshoot > 0)
        {
            words[index] = words[index].Slice(0, words[index].Letters.Count - overshoot);
        }
        return words;
    }

    /// <summary>
    /// Scales the point's rectangle from template pixels to image pixels and clips it to the page.
    /// For example, a template at 200 dpi and an image at 400 dpi give a factor of 2, so a left of
    /// 150 becomes 300. An area entirely off the page, or image info reporting empty, fails.
    /// </summary>
    private FluentResults.Result<Rectangle> GetRegistrationPointSearchArea(PriraTor.Configuration.Models.KfiTemplatePageConfiguration template_page, PriraTor.Configuration.Models.KfiPointConfiguration registration_point, PriraTor.Images.ImageInfo image_info, bool defining_template)
    {
        try
        {
            Rectangle rect = new Rectangle(0, 0, image_info.ImageWidth, image_info.ImageHeight);
            if (!image_info.IsEmpty)
            {
                double horizontal_scale = image_info.ResolutionX / template_page.HorizontalResolution;
                double vertical_scale = image_info.ResolutionY / template_page.VerticalResolution;
                Rectangle scaled_area = Rectangle.Empty;
                // While a Shape template is being defined, the point's own Area is cropped instead
                // of its wider SearchArea, so the registered shape is the one drawn on the
                // template.
                if (defining_template && registration_point.RecognitionType == PriraTor.Configuration.Models.RecognitionTypes.Shape)
                {
                    Rectangle rectangle = registration_point.Area();
                    scaled_area.X = Convert.ToInt32(Math.Round(rectangle.Left * horizontal_scale));
                    scaled_area.Y = Convert.ToInt32(Math.Round(rectangle.Top * vertical_scale));
                    scaled_area.Width = Convert.ToInt32(Math.Round(rectangle.Width * horizontal_scale));
                    scaled_area.Height = Convert.ToInt32(Math.Round(rectangle.Height * vertical_scale));
                }
                else
                {
                    Rectangle rectangle2 = registration_point.SearchArea();
                    scaled_area.X = Convert.ToInt32(Math.Round(rectangle2.Left * horizontal_scale));
                    scaled_area.Y = Convert.ToInt32(Math.Round(rectangle2.Top * vertical_scale));
                    scaled_area.Width = Convert.ToInt32(Math.Round(rectangle2.Width * horizontal_scale));
                    scaled_area.Height = Convert.ToInt32(Math.Round(rectangle2.Height * vertical_scale));
                }
                // Only the part of the area inside the page is kept, so a partly off-page area
                // shrinks rather than failing.
                if (scaled_area.IntersectsWith(rect))
                {
                    return Rectangle.Intersect(scaled_area, rect);
                }
                _logger.LogWarning("Search area is outside the bounds of the image");
                return FluentResults.Result.Fail("Search area is outside the bounds of the image");
            }
            // An empty ImageInfo is reported as an invalid image path.
            _logger.LogWarning("Unable to determine search area, image path is invalid");
            return FluentResults.Result.Fail("Unable to determine search area, image path is invalid");
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return FluentResults.Result.Fail(new FluentResults.ExceptionalError(ex));
        }
    }

    /// <summary>
    /// Crops the search area and matches it to template resolution with no other enhancements or
    /// recognition, and hands the image to the caller, who must dispose it. The result is false
    /// only when an exception is thrown. If the search area cannot be found, it still returns true
    /// with point_image left null.
    /// </summary>
    public bool CropAndShowPoint(PriraTor.Configuration.Models.KfiTemplatePageConfiguration template_page, PriraTor.Configuration.Models.KfiPointConfiguration registration_point, PriraTor.Documents.Abstractions.IFilePageReference file_page, out Drarivan.ImagXpressSdk.ImageX point_image)
    {
        bool result = true;
        point_image = null;
        try
        {
            PriraTor.Images.ImageInfo imageInfo = PriraTor.Core.Images.ImageInfoQuery.GetImageInfo(ImageProcessor.ImagXpressControl, file_page, _logger);
            FluentResults.Result<Rectangle> registrationPointSearchArea = GetRegistrationPointSearchArea(template_page, registration_point, imageInfo, defining_template: false);
            if (registrationPointSearchArea.IsSuccess)
            {
                _logger.LogDebug("Cropping registration point search area from image");
                ImageProcessor.LoadImage(file_page.Path, file_page.PageNumber, registrationPointSearchArea.Value);
                imageInfo = ImageProcessor.GetImageInfo();
                // Same resolution matching as in CropAndGetPoint, but the resize result is ignored
                // here.
                if (imageInfo.ResolutionX != template_page.HorizontalResolution || imageInfo.ResolutionY != template_page.VerticalResolution)
                {
                    PriraTor.Images.Enhancements.ImageResizeOptions resizeOptions = default(PriraTor.Images.Enhancements.ImageResizeOptions);
                    double horizontal_resize = template_page.HorizontalResolution / imageInfo.ResolutionX;
                    double vertical_resize = template_page.VerticalResolution / imageInfo.ResolutionY;
                    resizeOptions.ImageWidth = Convert.ToInt32(Math.Round(imageInfo.ImageWidth * horizontal_resize));
                    resizeOptions.ImageHeight = Convert.ToInt32(Math.Round(imageInfo.ImageHeight * vertical_resize));
                    resizeOptions.UpdateResolution = true;
                    resizeOptions.ResolutionX = template_page.HorizontalResolution;
                    resizeOptions.ResolutionY = template_page.VerticalResolution;
                    _logger.LogDebug("Resizing image to match template resolution");
                    ImageProcessor.ResizeImage(resizeOptions);
                }
                point_image = ImageProcessor.ReleaseImage();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Compares two cell arrays position by position and returns the percentage of template cells
    /// that match. For example, 83 equal cells out of 100 give 83, which passes a required
    /// confidence of 80. found_confidence is only written when neither array is null.
    /// </summary>
    internal static bool CompareShapeArrays(string[] image_shape_array, string[] template_shape_array, int required_confidence, ref int found_confidence)
    {
        if (image_shape_array == null)
        {
            return false;
        }
        if (template_shape_array == null)
        {
            return false;
        }
        int matching_cells = 0;
        // The loop runs over the template's length and reads the image array at the same indexes,
        // so the image array must be at least as long.
        for (int i = 0; i < template_shape_array.Length; i++)
        {
            if (template_shape_array[i] == image_shape_array[i])
            {
                matching_cells++;
            }
        }
        found_confidence = Convert.ToInt32(Math.Round((double)matching_cells / (double)template_shape_array.Length * 100.0));
        return found_confidence >= required_confidence;
    }

    /// <summary>
    /// Uses the ICR engine's letter boxes as candidate shapes. In defining mode, the first box of
    /// at least 10x10 pixels is stored as the point's template fill pattern. Otherwise, the first
    /// box whose size and fill pattern match the registered shape is returned. The DIB handle
    /// belongs to this method, and the finally block always disposes it.
    /// </summary>
    private FluentResults.Result<ShapeRegoPointMatch> RecogniseShapePoint(IntPtr image_hdib, bool defining_template, PriraTor.Configuration.Models.KfiPointConfiguration current_point)
    {
        try
        {
            if (image_hdib == IntPtr.Zero)
            {
                string message = "Invalid image hDIB specified";
                _logger.LogWarning(message);
                return FluentResults.Result.Fail(message);
            }
            // Fixed options for finding candidate boxes: English, uppercase-only filtering,
            // multiple lines and space detection.
            PriraTor.Recognition.SmartZone.Text.SmartZoneIcrOptions options = new PriraTor.Recognition.SmartZone.Text.SmartZoneIcrOptions
            {
                DetectSpaces = true,
                MultipleTextLines = true,
                LanguageName = "English",
                CharacterFilters = PriraTor.Recognition.SmartZone.Text.SmartZoneCharacterFilters.Uppercase
            };
            using (PriraTor.Recognition.SmartZone.Text.SmartZoneIcr smartZoneIcr = new PriraTor.Recognition.SmartZone.Text.SmartZoneIcr(_logger, PriraTor.Recognition.SmartZone.Icr.SmartZoneIcrEngineFactory.Instance))
            {
                PriraTor.Recognition.SmartZone.SmartZoneImage image = PriraTor.Recognition.SmartZone.SmartZoneImage.FromHdib(image_hdib);
                IReadOnlyList<PriraTor.Recognition.Text.RecognitionLetter> readOnlyList = smartZoneIcr.RecogniseCharacters(image, options);
                _logger.LogInformation("Shape recognition: Found {Count} characters", readOnlyList.Count);
                foreach (PriraTor.Recognition.Text.RecognitionLetter item in readOnlyList)
                {
                    if (defining_template)
                    {
                        _logger.LogInformation("Detecting Template Shapes");
                        if (item.Area.Width < 10 || item.Area.Height < 10)
                        {
                            continue;
                        }
                        // Writes the new template pattern into the point configuration itself.
                        // This is how the template shape is stored.
                        current_point.TemplateShapeArray = GetShapeFillArray(image_hdib, item.Area).ToList();
                        _logger.LogInformation($"Template shape size is {item.Area.Size.Width} (W) x {item.Area.Size.Height} (H)");
                        return new ShapeRegoPointMatch
                        {
                            Result = "Shape Registered",
                            Area = item.Area,
                            Confidence = item.Confidence
                        };
                    }
                    _logger.LogInformation("Detecting Image Shapes");
                    // The candidate's size must fall within 60% to 125% of the registered shape. A
                    // 40x40 registered shape accepts widths and heights from 24 to 50 pixels.
                    if (item.Area.Width < current_point.RegisteredShapeWidth * 0.6 || item.Area.Height < current_point.RegisteredShapeHeight * 0.6 || item.Area.Width > current_point.RegisteredShapeWidth * 1.25 || item.Area.Height > current_point.RegisteredShapeHeight * 1.25)
                    {
                        continue;
                    }
                    string[] image_shape_array = GetShapeFillArray(image_hdib, item.Area);
                    // A missing template pattern becomes an empty array, and null cells become
                    // empty strings, so the cell-by-cell comparison works on strings only.
                    string[] template_shape_array = current_point.TemplateShapeArray?.ToArray().ReplaceNullsWithEmpty().ToArray() ?? Array.Empty<string>();
                    int found_confidence = 0;
                    if (CompareShapeArrays(image_shape_array, template_shape_array, current_point.MinimumShapeConfidence, ref found_confidence))
                    {
                        _logger.LogInformation($"Image shape size is {item.Area.Size.Width} (W) x {item.Area.Size.Height} (H)");
                        return new ShapeRegoPointMatch
                        {
                            Result = "Shape Registered",
                            Area = item.Area,
                            Confidence = found_confidence
                        };
                    }
                }
            }
            string no_match_message = "Shape detection found no match";
            _logger.LogInformation(no_match_message);
            return FluentResults.Result.Fail(no_match_message);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return FluentResults.Result.Fail(new FluentResults.ExceptionalError(ex));
        }
        finally
        {
            // Runs even after a successful return, so the caller must not use the handle again
            // after this call.
            if (image_hdib != IntPtr.Zero)
            {
                _logger.LogDebug("Disposing image hDIB");
                Drarivan.ImagXpressSdk.ImageX.DisposeHdib(image_hdib);
            }
        }
    }

    /// <summary>
    /// Samples the shape as a 10x10 grid of "1" and "0" cells, where "1" means more than half of
    /// that cell's pixels are black. Cells are stored row by row at row * 10 + column.
    /// </summary>
    private string[] GetShapeFillArray(IntPtr image_hdib, Rectangle shape_area)
    {
        string[] cells = new string[100];
        Drarivan.ImagXpressSdk.ImagXpress image_xpress = new PriraTor.Images.Drarivan.ImagXpressFactory(PriraTor.Core.Common.ExternalLicensingProxy.Instance).Create();
        try
        {
            // Each ImagXpress object, image and processor created here is disposed in its own
            // finally block, innermost first.
            Drarivan.ImagXpressSdk.ImageX image = Drarivan.ImagXpressSdk.ImageX.FromHdib(image_xpress, image_hdib, false);
            try
            {
                Drarivan.ImagXpressSdk.Processor processor = new Drarivan.ImagXpressSdk.Processor(image_xpress, image);
                try
                {
                    // Cropping to the shape makes the grid coordinates below relative to the
                    // shape's top-left corner.
                    new PriraTor.Images.Enhancements.Drarivan.CropImageX(processor, shape_area).Execute();
                    // Cell sizes are whole pixels, at least 1. A 45x32 shape gives 4x3 cells
                    // covering 40x30, so the last 5 columns and 2 rows of pixels are not sampled.
                    int cell_width = Math.Max(shape_area.Width / 10, 1);
                    int cell_height = Math.Max(shape_area.Height / 10, 1);
                    Rectangle rectangle = new Rectangle(0, 0, shape_area.Width, shape_area.Height);
                    Size size = new Size(cell_width, cell_height);
                    // The outer loop is the row and the inner loop is the column, so j drives X
                    // and i drives Y.
                    for (int i = 0; i < 10; i++)
                    {
                        for (int j = 0; j < 10; j++)
                        {
                            Point point = new Point(j * cell_width, i * cell_height);
                            Rectangle rectangle2 = new Rectangle(point, size);
                            // Clipping to the shape bounds matters for shapes under 10 pixels
                            // across. A width of 5 puts grid columns 5 to 9 outside the shape, and
                            // those cells become "0".
                            rectangle2.Intersect(rectangle);
                            if (rectangle2.Width > 0 && rectangle2.Height > 0)
                            {
                                using Drarivan.ImagXpressSdk.ImageX image2 = (processor.Image = image.Copy());
                                // Each cell is cropped from a fresh copy of the shape image,
                                // because cropping changes the processor's image.
                                new PriraTor.Images.Enhancements.Drarivan.CropImageX(processor, rectangle2).Execute();
                                long pixel_count = processor.Image.ImageXData.Width * processor.Image.ImageXData.Height;
                                double black_ratio = (double)processor.ColorCount(Color.Black) / (double)pixel_count;
                                // The ratio uses the cropped cell's actual pixel count. A cell
                                // that is exactly half black counts as "0".
                                cells[i * 10 + j] = ((black_ratio > 0.5) ? "1" : "0");
                            }
                            else
                            {
                                cells[i * 10 + j] = "0";
                            }
                        }
                    }

                    return cells;
                }
                finally
                {
                    processor.Dispose();
                }
            }
            finally
            {
                image.Dispose();
            }
        }
        finally
        {
            image_xpress.Dispose();
        }
    }

    /// <summary>
    /// Runs the point's configured database lookup synchronously and returns the flattened values
    /// as search texts. A failed query reports the SQL statement it tried, and an exception reports
    /// its message. values_out stays empty on every failure path.
    /// </summary>
    private bool ExecuteOdbcLookup(PriraTor.Core.Data.IDataSourceLookupHandlerFactory data_source_lookup_handler_factory, PriraTor.Configuration.Models.KfiPointConfiguration current_point, out string[] values_out, out string error_message)
    {
        values_out = Array.Empty<string>();
        error_message = string.Empty;
        try
        {
            PriraTor.Kfis.Data.OdbcLookupSettings lookupSettings = KfiOdbc.CreateRegoPointOdbcLookupSettings(current_point, false, null);
            // Blocks the calling thread until the async lookup finishes.
            PriraTor.Data.DbQueryResult result = KfiOdbc.ExecuteFieldOdbcLookupAsync(data_source_lookup_handler_factory, lookupSettings, null, null, CancellationToken.None, _logger).GetAwaiter().GetResult();
            if (result.Succeeded)
            {
                values_out = result.FlattenedResults.ToArray();
            }
            else
            {
                error_message = "Unable to run database query - " + lookupSettings.SqlStatement;
            }
            return result.Succeeded;
        }
        catch (Exception ex)
        {
            error_message = ex.Message;
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Releases only the engines that were actually created, and clears their fields. The flag
    /// makes a second call do nothing.
    /// </summary>
    public void Dispose()
    {
        if (!_isDisposed)
        {
            if (_imageProcessor != null)
            {
                _imageProcessor.Dispose();
                _imageProcessor = null;
            }
            if (_barcodeEngine != null)
            {
                _barcodeEngine.Dispose();
                _barcodeEngine = null;
            }
            if (_ocrRecognition != null)
            {
                _ocrRecognition.Dispose();
                _ocrRecognition = null;
            }
            _isDisposed = true;
        }
    }

    /// <summary>
    /// Counts the enabled registration points whose found position has X and Y both greater than 0,
    /// and checks that the count reaches the page's MinimumPoints. A found point exactly at 0 on
    /// either axis counts as not found.
    /// </summary>
    public static bool WereRequiredRegistrationPointsFound(PriraTor.Kfis.Models.ZonalPageInfo page_info, PriraTor.Configuration.Models.KfiTemplatePageConfiguration template_page, Microsoft.Extensions.Logging.ILogger logger)
    {
        try
        {
            // With no page info or no found points the count is 0, so the check passes only when
            // MinimumPoints is 0 or less. FoundPoints is indexed by template point order, and an
            // index past its end throws, which the catch turns into false.
            return (page_info?.FoundPoints == null ? 0 : Enumerable.Range(0, template_page.RegistrationPoints.Count).Count(delegate (int index)
            {
                return template_page.RegistrationPoints[index].PointEnabled && page_info.FoundPoints[index].X > 0 && page_info.FoundPoints[index].Y > 0;
            })) >= template_page.MinimumPoints;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return false;
        }
    }
}
