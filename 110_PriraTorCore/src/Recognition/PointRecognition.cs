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

public class PointRecognition : IDisposable
{
    private readonly PriraTor.Core.Common.AppContext _appContext;
    private readonly PriraTor.Core.Data.IDataSourceLookupHandlerFactory _dataSourceLookupHandlerFactory;
    private PriraTor.Core.Imaging.ImageProcessor_Class _imageProcessor;
    private PriraTor.Core.Recognition.Barcode.BarcodeRecognition _barcodeEngine;
    private PriraTor.Core.Recognition.Text.ImageOcrRecognition _ocrRecognition;
    private bool _isDisposed;

    private readonly ILogger _logger;


    public PointRecognition(PriraTor.Core.Common.AppContext app_context,
        PriraTor.Core.Data.IDataSourceLookupHandlerFactory data_source_lookup_handler_factory,
        Microsoft.Extensions.Logging.ILogger logger)
    {
        _appContext = app_context ?? throw new ArgumentNullException("app_context");
        _dataSourceLookupHandlerFactory = data_source_lookup_handler_factory;
        _logger = logger;
    }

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
    /// Builds the colour replacement list used before binarising. When the configured range is
    /// empty, no ranges are added and the caller skips binarising unless the point is a shape.
    /// </summary>
    private static PriraTor.Images.Enhancements.AdvancedBinariseOptions CreateRegistrationPointBinariseOptions(PriraTor.Configuration.Models.KfiPointConfiguration registration_point)
    {
        PriraTor.Images.Enhancements.AdvancedBinariseOptions advancedBinariseOptions = new PriraTor.Images.Enhancements.AdvancedBinariseOptions();
        PriraTor.Images.Enhancements.ReplaceColourRangeOptions replaceColourRangeOptions = new PriraTor.Images.Enhancements.ReplaceColourRangeOptions();
        replaceColourRangeOptions.Range.Start = Color.FromArgb(registration_point.ColourRedStart, registration_point.ColourGreenStart, registration_point.ColourBlueStart);
        replaceColourRangeOptions.Range.End = Color.FromArgb(registration_point.ColourRedEnd, registration_point.ColourGreenEnd, registration_point.ColourBlueEnd);
        replaceColourRangeOptions.NewColour = Color.FromArgb(registration_point.ColourRedReplace, registration_point.ColourGreenReplace, registration_point.ColourBlueReplace);
        if (!replaceColourRangeOptions.IsEmpty())
        {
            // In exclusive mode every colour outside the configured range is first mapped to
            // opaque white. The configured range replacement is added after those ranges in both
            // modes.
            if (registration_point.ColourDropoutType == PriraTor.Configuration.Models.ColourDropoutTypes.Exclusive)
            {
                IEnumerable<PriraTor.Images.ColourRange> colourRanges = PriraTor.Images.ExclusiveColourRanges.Create(replaceColourRangeOptions.Range);
                Color replaceColour = Color.FromArgb(255, 255, 255, 255);
                foreach (PriraTor.Images.ColourRange item in colourRanges)
                {
                    advancedBinariseOptions.ReplaceColourRanges.Add(new PriraTor.Images.Enhancements.ReplaceColourRangeOptions(item, replaceColour));
                }
            }
            advancedBinariseOptions.ReplaceColourRanges.Add(replaceColourRangeOptions);
        }
        return advancedBinariseOptions;
    }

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
    /// Scales the current cropped image by the configured percentages. A percentage of 0 or less
    /// leaves that dimension at its default value, so only the configured axis changes. For
    /// example, a width of 400 at 150 percent gives 600.
    /// </summary>
    private static PriraTor.Images.Enhancements.ImageResizeOptions CreateRegistrationPointResizeOptions(PriraTor.Configuration.Models.KfiPointConfiguration registration_point, PriraTor.Images.ImageInfo image_info)
    {
        PriraTor.Images.Enhancements.ImageResizeOptions result = default(PriraTor.Images.Enhancements.ImageResizeOptions);
        if (registration_point.ResizeHorizontally > 0)
        {
            double num = (double)registration_point.ResizeHorizontally / 100.0;
            result.ImageWidth = Convert.ToInt32(Math.Round((double)image_info.ImageWidth * num));
        }
        if (registration_point.ResizeVertically > 0)
        {
            double num2 = (double)registration_point.ResizeVertically / 100.0;
            result.ImageHeight = Convert.ToInt32(Math.Round((double)image_info.ImageHeight * num2));
        }
        return result;
    }

    /// <summary>
    /// The configured sizes are in template pixels, and dividing by the template/image resolution
    /// ratio converts them to pixels of the current image. For example, with a template at 200 dpi
    /// and an image at 300 dpi the ratio is 0.667, so a thickness of 10 becomes 15.
    /// </summary>
    private static PriraTor.Images.Enhancements.ImageLineRemovalOptions CreateRegistrationPointLineRemovalOptions(PriraTor.Configuration.Models.KfiPointConfiguration registration_point, double horizontal_resize, double vertical_resize)
    {
        PriraTor.Images.Enhancements.ImageLineRemovalOptions result = default(PriraTor.Images.Enhancements.ImageLineRemovalOptions);
        result.MaximumGap = registration_point.ZoneRemoveLineMaxPixelGapWidth;
        result.MaximumThickness = Convert.ToInt32(Math.Round((double)registration_point.RemoveLinesThinnerThan / horizontal_resize));
        result.MinimumHorizontalLength = Convert.ToInt32(Math.Round((double)registration_point.RemoveLinesLongerThan / horizontal_resize));
        result.MinimumVerticalLength = Convert.ToInt32(Math.Round((double)registration_point.RemoveLinesLongerThan / vertical_resize));
        result.MinimumAspectRatio = registration_point.RemoveLinesMinimumAspectRatio;
        // A repair size of -1 means it is derived from the minimum horizontal line length, clamped
        // to the range 0 to 100.
        if (registration_point.RemoveLinesCharacterRepairSize == -1)
        {
            result.CharacterRepairSize = Math.Max(Math.Min(result.MinimumHorizontalLength, 100), 0);
        }
        else
        {
            result.CharacterRepairSize = Convert.ToInt32(Math.Round((double)registration_point.RemoveLinesCharacterRepairSize / vertical_resize));
        }
        return result;
    }

    private static PriraTor.Images.Enhancements.ImageDespeckleOptions CreateRegistrationPointDespeckleOptions(PriraTor.Configuration.Models.KfiPointConfiguration registration_point)
    {
        return new PriraTor.Images.Enhancements.ImageDespeckleOptions
        {
            SpeckleHeight = registration_point.DespecklePixels,
            SpeckleWidth = registration_point.DespecklePixels
        };
    }

    /// <summary>
    /// Thickening dilates in both directions by 2 and thinning erodes in both directions by 1, so
    /// turning both on does not cancel out.
    /// </summary>
    private static PriraTor.Images.Enhancements.ImageDilateOptions CreateRegistrationPointDilateOptions()
    {
        return new PriraTor.Images.Enhancements.ImageDilateOptions
        {
            Direction = PriraTor.Images.Enhancements.DilateDirection.Both,
            Amount = 2
        };
    }

    private static PriraTor.Images.Enhancements.ImageErodeOptions CreateRegistrationPointErodeOptions()
    {
        return new PriraTor.Images.Enhancements.ImageErodeOptions
        {
            Direction = PriraTor.Images.Enhancements.ErodeDirection.Both,
            Amount = 1
        };
    }

    /// <summary>
    /// This overload owns the enhanced image and always disposes it. Every exception is turned into
    /// a failed result.
    /// </summary>
    public FluentResults.Result<PriraTor.Kfis.Models.RegoPointMatch> CropAndGetPoint(PriraTor.Configuration.Models.KfiTemplatePageConfiguration template_page, PriraTor.Configuration.Models.KfiPointConfiguration registration_point, int point_index, PriraTor.Documents.Abstractions.IFilePageReference file_page, bool rotate_image_180, bool defining_template)
    {
        Drarivan.ImagXpressSdk.ImageX enhanced_image = null;
        try
        {
            _logger.LogTrace("Executing CropAndGetPoint");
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
    /// The caller owns the returned enhanced image and must dispose it. Steps run in a fixed order:
    /// crop, optional 180 turn, binarise, match the template resolution, rotate, resize, then the
    /// bitonal clean-ups. Point rectangles are in template pixels, and the found area is reported
    /// in the same space.
    /// </summary>
    public FluentResults.Result<PriraTor.Kfis.Models.RegoPointMatch> CropAndGetPoint(PriraTor.Configuration.Models.KfiTemplatePageConfiguration template_page, PriraTor.Configuration.Models.KfiPointConfiguration registration_point, int point_index, PriraTor.Documents.Abstractions.IFilePageReference file_page, bool rotate_image_180, bool defining_template, out Drarivan.ImagXpressSdk.ImageX enhanced_image)
    {
        enhanced_image = null;
        try
        {
            PriraTor.Images.ImageInfo imageInfo = PriraTor.Core.Images.ImageInfoQuery.GetImageInfo(ImageProcessor.ImagXpressControl, file_page, _logger);
            Result<Rectangle> registrationPointSearchArea = GetRegistrationPointSearchArea(template_page, registration_point, imageInfo, defining_template);
            if (registrationPointSearchArea.IsFailed)
            {
                return registrationPointSearchArea.ToResult();
            }
            // Any side under 2 pixels is treated as unusable, which also covers a zone that was
            // clipped almost entirely by the page edge.
            if (registrationPointSearchArea.Value.Width < 2 || registrationPointSearchArea.Value.Height < 2)
            {
                string text = $"Ignoring registration point {point_index + 1} calculated zone is too small or outside the page area";
                _logger.LogWarning(text);
                return FluentResults.Result.Fail(text);
            }
            _logger.LogDebug("Cropping registration point search area from image");
            ImageProcessor.LoadImage(file_page.Path, file_page.PageNumber, registrationPointSearchArea.Value);
            // Re-read the image info from the cropped image, because the resize below needs the
            // crop size rather than the size of the full page.
            imageInfo = ImageProcessor.GetImageInfo();
            bool flag = true;
            if (rotate_image_180)
            {
                _logger.LogDebug("Rotating image 180");
                flag = ImageProcessor.RotateImage(new PriraTor.Images.Enhancements.ImageRotateOptions(180.0));
                _logger.LogDebug($"RotateImage={flag}");
                if (!flag)
                {
                    return FluentResults.Result.Fail("Failed to rotate point image");
                }
            }
            PriraTor.Images.Enhancements.AdvancedBinariseOptions advancedBinariseOptions = CreateRegistrationPointBinariseOptions(registration_point);
            // Shape recognition always binarises, even with no colour ranges, because the shape
            // fill grid counts black pixels.
            if (advancedBinariseOptions.ReplaceColourRanges.Any() || registration_point.RecognitionType == PriraTor.Configuration.Models.RecognitionTypes.Shape)
            {
                flag = ImageProcessor.BinariseAdvanced(advancedBinariseOptions);
                _logger.LogDebug($"BinariseImage={flag}");
            }
            // Bring the crop to the template DPI before any point-specific resizing, so the
            // configured percentages and line sizes apply in template units.
            if (imageInfo.ResolutionX != template_page.HorizontalResolution || imageInfo.ResolutionY != template_page.VerticalResolution)
            {
                PriraTor.Images.Enhancements.ImageResizeOptions resizeOptions = default(PriraTor.Images.Enhancements.ImageResizeOptions);
                double num = (double)template_page.HorizontalResolution / imageInfo.ResolutionX;
                double num2 = (double)template_page.VerticalResolution / imageInfo.ResolutionY;
                resizeOptions.ImageWidth = Convert.ToInt32(Math.Round((double)imageInfo.ImageWidth * num));
                resizeOptions.ImageHeight = Convert.ToInt32(Math.Round((double)imageInfo.ImageHeight * num2));
                resizeOptions.UpdateResolution = true;
                resizeOptions.ResolutionX = template_page.HorizontalResolution;
                resizeOptions.ResolutionY = template_page.VerticalResolution;
                _logger.LogDebug("Resizing image to match template resolution");
                flag = ImageProcessor.ResizeImage(resizeOptions);
                _logger.LogDebug($"ResizeImage={flag}");
            }
            if (registration_point.Rotation != PriraTor.Configuration.Models.PointRotationTypes.None)
            {
                PriraTor.Images.Enhancements.ImageRotateOptions rotateOptions = CreateRegistrationPointRotationOptions(registration_point);
                flag = ImageProcessor.RotateImage(rotateOptions);
                _logger.LogDebug($"RotateImage={flag}");
            }
            if (registration_point.ResizeHorizontally > 0 || registration_point.ResizeVertically > 0)
            {
                // Refreshed so the percentages apply to the size after the template-resolution
                // resize and the point rotation.
                imageInfo = ImageProcessor.GetImageInfo();
                PriraTor.Images.Enhancements.ImageResizeOptions resizeOptions2 = CreateRegistrationPointResizeOptions(registration_point, imageInfo);
                flag = ImageProcessor.ResizeImage(resizeOptions2);
                _logger.LogDebug($"ResizeImage={flag}");
            }
            // Smoothing, line removal and despeckle only run on 1-bit images. Colour or grey crops
            // that were not binarised skip these steps.
            if (registration_point.SmoothObjects && ImageProcessor.Image.BitsPerPixel == 1)
            {
                flag = ImageProcessor.SmoothImage();
                _logger.LogDebug($"SmoothImage={flag}");
            }
            if (registration_point.RemoveLines && ImageProcessor.Image.BitsPerPixel == 1)
            {
                // Refreshed because the resolution may have been changed by the
                // template-resolution resize.
                imageInfo = ImageProcessor.GetImageInfo();
                double horizontal_resize = (double)template_page.HorizontalResolution / imageInfo.ResolutionX;
                double vertical_resize = (double)template_page.VerticalResolution / imageInfo.ResolutionY;
                PriraTor.Images.Enhancements.ImageLineRemovalOptions lineRemovalOptions = CreateRegistrationPointLineRemovalOptions(registration_point, horizontal_resize, vertical_resize);
                flag = ImageProcessor.RemoveLinesFromImage(lineRemovalOptions);
                _logger.LogDebug($"RemoveLinesFromImage={flag}");
            }
            if (registration_point.ThickenLines)
            {
                PriraTor.Images.Enhancements.ImageDilateOptions dilateOptions = CreateRegistrationPointDilateOptions();
                flag = ImageProcessor.DilateImage(dilateOptions);
                _logger.LogDebug($"DilateImage={flag}");
            }
            if (registration_point.ThinLines)
            {
                PriraTor.Images.Enhancements.ImageErodeOptions erodeOptions = CreateRegistrationPointErodeOptions();
                flag = ImageProcessor.ErodeImage(erodeOptions);
                _logger.LogDebug($"ErodeImage={flag}");
            }
            if (registration_point.Despeckle && ImageProcessor.Image.BitsPerPixel == 1)
            {
                PriraTor.Images.Enhancements.ImageDespeckleOptions despeckleOptions = CreateRegistrationPointDespeckleOptions(registration_point);
                flag = ImageProcessor.DespeckleImage(despeckleOptions);
                _logger.LogDebug($"DespeckleImage={flag}");
            }
            if (registration_point.Deskew)
            {
                PriraTor.Images.Enhancements.Drarivan.ImageDeskewOptions options = PriraTor.Images.Enhancements.Drarivan.ImageDeskewOptions.CreateDefault();
                flag = ImageProcessor.DeskewImage(options, out var _, out var _);
                _logger.LogDebug($"DeskewImage={flag}");
            }
            if (registration_point.Negate)
            {
                flag = ImageProcessor.NegateImage();
                _logger.LogDebug($"NegateImage={flag}");
            }
            // The processor hands the image over here. From this point enhanced_image holds it,
            // and the disposal paths free it.
            Drarivan.ImagXpressSdk.ImageX? imageX = ImageProcessor.ReleaseImage();
            if (imageX != enhanced_image)
            {
                enhanced_image?.Dispose();
                enhanced_image = imageX;
            }
            switch (registration_point.RecognitionType)
            {
                case PriraTor.Configuration.Models.RecognitionTypes.Text:
                    {
                        _logger.LogInformation($"Finding Rego Point #{point_index + 1} (OCR)");
                        OcrRegistrationPoint(ImageProcessor.ImagXpressControl, enhanced_image, registration_point, out RecognitionWord[] found_words);

                        // An ODBC lookup can supply several candidate search texts. Without a
                        // lookup, the configured search text is the only candidate.
                        string[] text;
                        if (registration_point.EnableOdbcLookup)
                        {
                            if (!ExecuteOdbcLookup(_dataSourceLookupHandlerFactory, registration_point, out text, out string error_message))
                            {
                                string text2 = "Registration Point ODBC lookup failed - " + error_message;
                                _logger.LogWarning(text2);
                                return FluentResults.Result.Fail(text2);
                            }
                        }
                        else
                        {
                            text = new string[1] { registration_point.SearchText };
                        }
                        FluentResults.Result<OcrRegoPointMatch> result = SearchRegistrationResults(text, registration_point.UseSearchTextAsRegex, registration_point.MatchPercentageRequired, found_words);
                        if (result.IsSuccess)
                        {
                            PriraTor.Kfis.Models.RegoPointMatch regoPointMatch = new PriraTor.Kfis.Models.RegoPointMatch
                            {
                                SearchArea = registrationPointSearchArea.Value,
                                Text = result.Value.Text,
                                MatchPercentage = result.Value.MatchPercentage,
                                Confidence = result.Value.Confidence
                            };
                            // Areas found on a point-resized image are scaled back, then offset by
                            // the crop origin to give page or template coordinates.
                            regoPointMatch.Area = ScaleFoundPointToTemplate(registration_point.ResizeHorizontally, registration_point.ResizeVertically, result.Value.Area, registrationPointSearchArea.Value.Location);
                            regoPointMatch.IsRotated180 = rotate_image_180;
                            Microsoft.Extensions.Logging.ILogger logger = _logger;
                            int num2 = point_index + 1;
                            logger.LogInformation($"Found OCR registration point #{num2}: Text={regoPointMatch.Text}; Confidence={regoPointMatch.Confidence}; Left={regoPointMatch.Area.Location.X}; Top={regoPointMatch.Area.Location.Y}");
                            return regoPointMatch;
                        }
                        return result.ToResult();
                    }
                case PriraTor.Configuration.Models.RecognitionTypes.Barcode:
                    {
                        _logger.LogInformation($"Finding Rego Point #{point_index + 1} (BCR)");
                        if (_appContext.License.LicensedForBcr)
                        {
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
                                Microsoft.Extensions.Logging.ILogger logger3 = _logger;
                                int num4 = point_index + 1;
                                logger3.LogInformation($"Found BCR registration point #{num4}: Text={regoPointMatch3.Text}; Confidence={regoPointMatch3.Confidence}; Left={regoPointMatch3.Area.Location.X}; Top={regoPointMatch3.Area.Location.Y}");
                                return regoPointMatch3;
                            }
                            return result3.ToResult();
                        }
                        return FluentResults.Result.Fail("Not licensed for BCR");
                    }
                case PriraTor.Configuration.Models.RecognitionTypes.Shape:
                    {
                        _logger.LogInformation($"Finding Rego Point #{point_index + 1} (Shape)");
                        // The HDIB made here is freed inside RecogniseShapePoint. A null image is
                        // passed as IntPtr.Zero and fails there.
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
                            Microsoft.Extensions.Logging.ILogger logger2 = _logger;
                            int num3 = point_index + 1;
                            logger2.LogInformation($"Found Shape registration point #{num3}: Text={regoPointMatch2.Text}; Confidence={regoPointMatch2.Confidence}; Left={regoPointMatch2.Area.Location.X}; Top={regoPointMatch2.Area.Location.Y}");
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
    /// Reverses the point's percentage resize and then adds the search area origin. For example, at
    /// 200 percent a found X of 40 becomes 20, and with a search area left of 300 it ends at 320.
    /// Percentages of 0 or 100 leave the axis unscaled.
    /// </summary>
    private static Rectangle ScaleFoundPointToTemplate(int resize_horizontally, int resize_vertically, Rectangle found_point_area, Point search_area_location)
    {
        SizeF size = new SizeF(1f, 1f);
        if (resize_horizontally > 0 && resize_horizontally != 100)
        {
            size.Width = 100f / (float)resize_horizontally;
        }
        if (resize_vertically > 0 && resize_vertically != 100)
        {
            size.Height = 100f / (float)resize_vertically;
        }
        Rectangle area;
        if ((double)size.Width != 1.0 || (double)size.Height != 1.0)
        {
            Point p = new Point(Convert.ToInt32((float)found_point_area.Location.X * size.Width), Convert.ToInt32((float)found_point_area.Location.Y * size.Height));
            Size size2 = new Size(Convert.ToInt32((float)found_point_area.Size.Width * size.Width), Convert.ToInt32((float)found_point_area.Size.Height * size.Height));
            area = new Rectangle(p, size2);
        }
        else
        {
            area = found_point_area;
        }
        return new Rectangle(new Point(area.Location.X + search_area_location.X, area.Location.Y + search_area_location.Y), area.Size);
    }

    /// <summary>
    /// Errors are logged and swallowed here, so a failed OCR run shows up later as "no words to
    /// search". found_words is never null.
    /// </summary>
    private void OcrRegistrationPoint(Drarivan.ImagXpressSdk.ImagXpress imagxpress, Drarivan.ImagXpressSdk.ImageX image, PriraTor.Configuration.Models.KfiPointConfiguration registration_point, out PriraTor.Recognition.Text.RecognitionWord[] found_words)
    {

        found_words = Array.Empty<PriraTor.Recognition.Text.RecognitionWord>();

        try
        {
            if (image == null)
            {
                _logger.LogWarning("Image is null");
                return;
            }

            _logger.LogDebug("OcrRegistrationPoint Started");

            PriraTor.Ocr.OcrRecognitionOptions options = PriraTor.Ocr.OcrRecognitionOptions.Create(registration_point.OcrLanguage, PriraTor.Configuration.Models.OcrCharacterSets.StandardAlphaNumeric, PriraTor.Configuration.Models.OcrFillingMethods.Tesseract, PriraTor.Recognition.Text.OcrPerformanceTradeoffs.Speed, "~");
            found_words = OcrRecognition.PerformOcrRecognitionOnImageX(imagxpress, image, options) ?? Array.Empty<PriraTor.Recognition.Text.RecognitionWord>();
            if (found_words.Length != 0 && registration_point.EnhanceOcrLineDetection)
            {
                _logger.LogDebug("Optimising OCR lines");
                PriraTor.Images.ImageInfo imageInfo = PriraTor.Core.Images.ImageInfoQuery.GetImageInfo(image, _logger);
                // Regroups the words into lines using the image DPI with a tolerance of 2.5, then
                // flattens them back into a single word array.
                PriraTor.Recognition.Text.OcrLineList list = new PriraTor.Recognition.Text.OcrLineList(found_words, Size.Round(imageInfo.ResolutionInches()), 2.5);
                found_words = list.SelectMany((PriraTor.Recognition.Text.OcrWordList ocr_line) => ocr_line.ToArray()).ToArray();
            }

            _logger.LogDebug("OcrRegistrationPoint Finished");
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private FluentResults.Result<BarcodeRegoPointMatch> BcrRegistrationPoint(Drarivan.ImagXpressSdk.ImageX image, PriraTor.Configuration.Models.KfiPointConfiguration registration_point)
    {
        try
        {
            if (image == null)
            {
                string text = "Image reference is null";
                _logger.LogWarning(text);
                return FluentResults.Result.Fail(text);
            }
            PriraTor.Core.Recognition.Barcode.BarcodeRecognitionOptions options = new PriraTor.Core.Recognition.Barcode.BarcodeRecognitionOptions
            {
                BarcodeTypes = registration_point.BarcodeTypes,
                MaximumBarcodes = 30,
                AutoRepairImage = false,
                ScanDistance = registration_point.BarcodeScanDistance,
                IgnoreMissingCode39StartStop = registration_point.BarcodeIgnoreMissingCode39StartStop
            };
            if (BarcodeEngine.RecogniseBarcodesOnImageX(image, options, out var results))
            {
                _logger.LogInformation("Found a barcode");
                int num = results?.Length ?? 0;
                List<string> list = new List<string>();
                for (int i = 0; i < num; i++)
                {
                    PriraTor.Core.Recognition.Barcode.BarcodeResult barcodeResult = results[i];
                    string text = barcodeResult.Value ?? string.Empty;
                    _logger.LogInformation("Barcode Value: " + text);
                    _logger.LogInformation("Barcode Type: " + barcodeResult.BarcodeName);
                    _logger.LogDebug("Applying column mask to barcode text");
                    text = PriraTor.Core.Recognition.Barcode.BarcodeRecognition.ApplyColumnMask(text, registration_point.BarcodeMaskStartingColumn, registration_point.BarcodeMaskEndingColumn);
                    if (PriraTor.Core.Recognition.Barcode.BarcodeRecognition.FoundRequiredBarcode(text, registration_point.BarcodeStartsWith, registration_point.BarcodeMinimumLength, registration_point.BarcodeMaximumLength, _logger))
                    {
                        _logger.LogInformation("Barcode part: " + text + " matches");
                        _logger.LogInformation($"Barcode skew angle = {barcodeResult.Skew}");
                        _logger.LogInformation($"Barcode confidence = {barcodeResult.Confidence}");
                        return new BarcodeRegoPointMatch
                        {
                            Text = text,
                            Area = barcodeResult.Area,
                            Confidence = barcodeResult.Confidence
                        };
                    }
                    string text2 = "Barcode part: " + text + " does not match";
                    _logger.LogInformation(text2);
                    list.Add(text2);
                }
                return FluentResults.Result.Fail(string.Join(", ", list));
            }
            string text3 = "Found no barcodes";
            _logger.LogInformation(text3);
            return FluentResults.Result.Fail(text3);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return FluentResults.Result.Fail(new FluentResults.ExceptionalError(ex));
        }
    }

    /// <summary>
    /// Tries each candidate in order and stops at the first hit. With no non-empty candidates, it
    /// returns all OCR text anchored at the first word.
    /// </summary>
    private FluentResults.Result<OcrRegoPointMatch> SearchRegistrationResults(string[] search_text_array, bool use_search_text_as_regex, int match_percentage, PriraTor.Recognition.Text.RecognitionWord[] ocr_words)
    {
        try
        {
            if (ocr_words == null || !ocr_words.Any())
            {
                string text = "There are no words to search";
                _logger.LogTrace(text);
                return FluentResults.Result.Fail(text);
            }
            string input = string.Join("\n", GenericOcr.TextLinesFromOcrWords(ocr_words));
            _logger.LogInformation("OCR Text = " + input);
            bool flag = (search_text_array = search_text_array?.Where((string s) => !string.IsNullOrEmpty(s)).ToArray()) == null || search_text_array.Length == 0;
            if (flag)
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
            int num = -1;
            string text2 = string.Empty;
            int num2 = 100;
            for (int i = 0; i < search_text_array.Length && num == -1; i++)
            {
                string pattern = search_text_array[i];
                if (use_search_text_as_regex)
                {
                    Match match2 = Regex.Match(input, pattern, RegexOptions.IgnoreCase);
                    if (match2.Success)
                    {
                        num = match2.Index;
                        text2 = match2.Value;
                    }
                    continue;
                }

                // A plain search is a case-insensitive prefix match at a word start, with the
                // pattern escaped. It has no trailing boundary.
                Match match3 = Regex.Match(input, "\\b" + Regex.Escape(pattern), RegexOptions.IgnoreCase);
                if (match3.Success)
                {
                    num = match3.Index;
                    text2 = match3.Value;
                }
                // A partial match is only tried for non-regex text, when the full text was not
                // found, and when the required percentage is below 100.
                if (num >= 0 || match_percentage >= 100)
                {
                    continue;
                }
                // Tries a leading prefix whose length is the rounded-up percentage of the pattern.
                // For example, a 10-character pattern at 70 percent tries the first 7 characters
                // and reports 70 percent.
                int val = Math.Max(1, Convert.ToInt32(Math.Ceiling((double)pattern.Length / 100.0 * (double)match_percentage)));
                string pattern2 = pattern.Substring(0, val);
                match3 = Regex.Match(input, "\\b" + Regex.Escape(pattern2), RegexOptions.IgnoreCase);
                if (match3.Success)
                {
                    num = match3.Index;
                    text2 = match3.Value;
                    num2 = Convert.ToInt32(Math.Round((decimal)match3.Value.Length / (decimal)pattern.Length * 100m));
                }
            }
            if (num > -1)
            {
                // Maps the character index of the match back to words. The index depends on the
                // joined text using one separator per word.
                List<PriraTor.Recognition.Text.RecognitionWord> list = WordsFromMatchedText(ocr_words, num, text2.Length).ToList();
                if (list.Count > 0)
                {
                    return new OcrRegoPointMatch
                    {
                        Text = text2,
                        FoundAt = num,
                        MatchPercentage = num2,
                        Confidence = Convert.ToInt32(Math.Round(list.Where(delegate (PriraTor.Recognition.Text.RecognitionWord word)
                        {
                            return !string.IsNullOrEmpty(word.Text);
                        }).Average(delegate (PriraTor.Recognition.Text.RecognitionWord word)
                        {
                            return word.Confidence;
                        }))),
                        Area = list.Select(delegate (PriraTor.Recognition.Text.RecognitionWord word)
                        {
                            return word.Area;
                        }).Aggregate(delegate (Rectangle area1, Rectangle area2)
                        {
                            return Rectangle.Union(area1, area2);
                        })
                    };
                }
            }
            string text3 = "Found no match";
            _logger.LogTrace(text3);
            return FluentResults.Result.Fail(text3);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return FluentResults.Result.Fail(new FluentResults.ExceptionalError(ex));
        }
    }

    /// <summary>
    /// Walks the same layout as the joined OCR text: each word plus one separator, one character
    /// for an empty non-newline word, and nothing for a newline. It collects the words that cover
    /// the range and trims the first and last words to the matched letters.
    /// </summary>
    private static IEnumerable<PriraTor.Recognition.Text.RecognitionWord> WordsFromMatchedText(IList<PriraTor.Recognition.Text.RecognitionWord> ocr_words, int text_start_index, int text_length)
    {
        int num = 0;
        List<PriraTor.Recognition.Text.RecognitionWord> list = new List<PriraTor.Recognition.Text.RecognitionWord>();
        int num2 = -1;
        int num3 = 0;
        for (int i = 0; i < ocr_words.Count; i++)
        {
            PriraTor.Recognition.Text.RecognitionWord recognitionWord = ocr_words[i];
            if (!string.IsNullOrEmpty(recognitionWord.Text))
            {
                // Only word starts are checked, so a match that starts inside a word selects the
                // next word that starts at or after the match index.
                if (num >= text_start_index)
                {
                    num2 = i;
                    num3 = num - text_start_index;
                    break;
                }
                num += recognitionWord.Text.Length + 1;
            }
            else if (recognitionWord.Type != PriraTor.Recognition.Text.OcrWordTypes.NewLine)
            {
                num++;
            }
        }
        int num4 = text_start_index + text_length;
        if (num2 > -1)
        {
            for (int j = num2; j < ocr_words.Count; j++)
            {
                PriraTor.Recognition.Text.RecognitionWord recognitionWord2 = ocr_words[j];
                if (!string.IsNullOrEmpty(recognitionWord2.Text))
                {
                    if (num >= num4)
                    {
                        return list;
                    }
                    num += recognitionWord2.Text.Length + 1;
                }
                else if (recognitionWord2.Type != PriraTor.Recognition.Text.OcrWordTypes.NewLine)
                {
                    num++;
                }
                list.Add(recognitionWord2);
            }
        }
        if (num3 > 0)
        {
            list[0] = list[0].Slice(num3, list[0].Letters.Count - num3);
        }
        int index = list.Count - 1;
        int num5 = index;
        // The overshoot equals the letters collected plus the gaps between words minus the match
        // length. That many letters are cut from the end of the last word.
        int num6 = list.Sum((PriraTor.Recognition.Text.RecognitionWord w) => w.Letters.Count) + num5 - text_length;
        if (num6 > 0)
        {
            list[index] = list[index].Slice(0, list[index].Letters.Count - num6);
        }
        return list;
    }

    /// <summary>
    /// Scales the template rectangle to the page DPI and clips it to the page. For example, with a
    /// template at 200 dpi and a page at 300 dpi, a left of 100 becomes 150.
    /// </summary>
    private FluentResults.Result<Rectangle> GetRegistrationPointSearchArea(PriraTor.Configuration.Models.KfiTemplatePageConfiguration template_page, PriraTor.Configuration.Models.KfiPointConfiguration registration_point, PriraTor.Images.ImageInfo image_info, bool defining_template)
    {
        try
        {
            Rectangle rect = new Rectangle(0, 0, image_info.ImageWidth, image_info.ImageHeight);
            if (!image_info.IsEmpty)
            {
                double num = image_info.ResolutionX / (double)template_page.HorizontalResolution;
                double num2 = image_info.ResolutionY / (double)template_page.VerticalResolution;
                Rectangle empty = Rectangle.Empty;
                // When defining a shape template, the exact shape area is used instead of the
                // wider search area.
                if (defining_template && registration_point.RecognitionType == PriraTor.Configuration.Models.RecognitionTypes.Shape)
                {
                    Rectangle rectangle = registration_point.Area();
                    empty.X = Convert.ToInt32(Math.Round((double)rectangle.Left * num));
                    empty.Y = Convert.ToInt32(Math.Round((double)rectangle.Top * num2));
                    empty.Width = Convert.ToInt32(Math.Round((double)rectangle.Width * num));
                    empty.Height = Convert.ToInt32(Math.Round((double)rectangle.Height * num2));
                }
                else
                {
                    Rectangle rectangle2 = registration_point.SearchArea();
                    empty.X = Convert.ToInt32(Math.Round((double)rectangle2.Left * num));
                    empty.Y = Convert.ToInt32(Math.Round((double)rectangle2.Top * num2));
                    empty.Width = Convert.ToInt32(Math.Round((double)rectangle2.Width * num));
                    empty.Height = Convert.ToInt32(Math.Round((double)rectangle2.Height * num2));
                }
                if (empty.IntersectsWith(rect))
                {
                    return Rectangle.Intersect(empty, rect);
                }
                _logger.LogWarning("Search area is outside the bounds of the image");
                return FluentResults.Result.Fail("Search area is outside the bounds of the image");
            }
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
    /// Returns only a crop matched to the template resolution, with none of the point enhancements.
    /// It returns true even when the area fails; in that case point_image stays null.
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
                if (imageInfo.ResolutionX != template_page.HorizontalResolution || imageInfo.ResolutionY != template_page.VerticalResolution)
                {
                    PriraTor.Images.Enhancements.ImageResizeOptions resizeOptions = default(PriraTor.Images.Enhancements.ImageResizeOptions);
                    double num = (double)template_page.HorizontalResolution / imageInfo.ResolutionX;
                    double num2 = (double)template_page.VerticalResolution / imageInfo.ResolutionY;
                    resizeOptions.ImageWidth = Convert.ToInt32(Math.Round((double)imageInfo.ImageWidth * num));
                    resizeOptions.ImageHeight = Convert.ToInt32(Math.Round((double)imageInfo.ImageHeight * num2));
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
    /// Scores the cell agreement as a percentage of the template length. image_shape_array must be
    /// at least as long as the template array.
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
        int num = 0;
        for (int i = 0; i < template_shape_array.Length; i++)
        {
            // For example, 85 of 100 matching cells gives a confidence of 85.
            if (template_shape_array[i] == image_shape_array[i])
            {
                num++;
            }
        }
        found_confidence = Convert.ToInt32(Math.Round((double)num / (double)template_shape_array.Length * 100.0));
        return found_confidence >= required_confidence;
    }

    /// <summary>
    /// This method always frees image_hdib in the finally block, so callers must not use it
    /// afterwards.
    /// </summary>
    private FluentResults.Result<ShapeRegoPointMatch> RecogniseShapePoint(IntPtr image_hdib, bool defining_template, PriraTor.Configuration.Models.KfiPointConfiguration current_point)
    {
        try
        {
            if (image_hdib == IntPtr.Zero)
            {
                string text = "Invalid image hDIB specified";
                _logger.LogWarning(text);
                return FluentResults.Result.Fail(text);
            }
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
                        // While defining, glyphs under 10 pixels on a side are ignored, and the
                        // first larger one becomes the template.
                        if (item.Area.Width < 10 || item.Area.Height < 10)
                        {
                            continue;
                        }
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
                    // In matching mode, candidates must be between 60 and 125 percent of the
                    // registered size on each axis. For example, a width of 50 allows 30 to 62.5.
                    if ((double)item.Area.Width < (double)current_point.RegisteredShapeWidth * 0.6 || (double)item.Area.Height < (double)current_point.RegisteredShapeHeight * 0.6 || (double)item.Area.Width > (double)current_point.RegisteredShapeWidth * 1.25 || (double)item.Area.Height > (double)current_point.RegisteredShapeHeight * 1.25)
                    {
                        continue;
                    }
                    string[] image_shape_array = GetShapeFillArray(image_hdib, item.Area);
                    // Null cells stored in the template become empty strings, so they never equal
                    // a "0" or "1" cell.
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
            string text2 = "Shape detection found no match";
            _logger.LogInformation(text2);
            return FluentResults.Result.Fail(text2);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return FluentResults.Result.Fail(new FluentResults.ExceptionalError(ex));
        }
        finally
        {
            if (image_hdib != IntPtr.Zero)
            {
                _logger.LogDebug("Disposing image hDIB");
                Drarivan.ImagXpressSdk.ImageX.DisposeHdib(image_hdib);
            }
        }
    }

    /// <summary>
    /// Splits the shape into a 10 by 10 grid, indexed row times 10 plus column. A cell is "1" when
    /// more than half its pixels are black. Cells clipped away entirely count as "0".
    /// </summary>
    private string[] GetShapeFillArray(IntPtr image_hdib, Rectangle shape_area)
    {
        string[] array = new string[100];
        Drarivan.ImagXpressSdk.ImagXpress image_xpress = new PriraTor.Images.Drarivan.ImagXpressFactory(PriraTor.Core.Common.ExternalLicensingProxy.Instance).Create();
        try
        {
            Drarivan.ImagXpressSdk.ImageX image = Drarivan.ImagXpressSdk.ImageX.FromHdib(image_xpress, image_hdib, false);
            try
            {
                Drarivan.ImagXpressSdk.Processor processor = new Drarivan.ImagXpressSdk.Processor(image_xpress, image);
                try
                {
                    new PriraTor.Images.Enhancements.Drarivan.CropImageX(processor, shape_area).Execute();
                    // Integer division means the grid can leave a strip of remainder pixels on the
                    // right and bottom uncovered. For example, a width of 25 gives cells 2 pixels
                    // wide covering 20 pixels.
                    int num = Math.Max(shape_area.Width / 10, 1);
                    int num2 = Math.Max(shape_area.Height / 10, 1);
                    Rectangle rectangle = new Rectangle(0, 0, shape_area.Width, shape_area.Height);
                    Size size = new Size(num, num2);
                    for (int i = 0; i < 10; i++)
                    {
                        for (int j = 0; j < 10; j++)
                        {
                            Point point = new Point(j * num, i * num2);
                            Rectangle rectangle2 = new Rectangle(point, size);
                            rectangle2.Intersect(rectangle);
                            if (rectangle2.Width > 0 && rectangle2.Height > 0)
                            {
                                using Drarivan.ImagXpressSdk.ImageX image2 = (processor.Image = image.Copy());
                                new PriraTor.Images.Enhancements.Drarivan.CropImageX(processor, rectangle2).Execute();
                                long num3 = processor.Image.ImageXData.Width * processor.Image.ImageXData.Height;
                                double num4 = (double)processor.ColorCount(Color.Black) / (double)num3;
                                int num5 = i * 10 + j;
                                array[num5] = ((num4 > 0.5) ? "1" : "0");
                            }
                            else
                            {
                                int num6 = i * 10 + j;
                                array[num6] = "0";
                            }
                        }
                    }

                    return array;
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

    private bool ExecuteOdbcLookup(PriraTor.Core.Data.IDataSourceLookupHandlerFactory data_source_lookup_handler_factory, PriraTor.Configuration.Models.KfiPointConfiguration current_point, out string[] values_out, out string error_message)
    {
        values_out = Array.Empty<string>();
        error_message = string.Empty;
        try
        {
            PriraTor.Kfis.Data.OdbcLookupSettings lookupSettings = KfiOdbc.CreateRegoPointOdbcLookupSettings(current_point, false, null);
            // The async lookup is blocked on synchronously.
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
    /// A point counts as found only when it is enabled and both coordinates are above 0, so a point
    /// at an X or Y of 0 counts as missing. FoundPoints must have an entry for every template
    /// point, otherwise the catch returns false.
    /// </summary>
    public static bool WereRequiredRegistrationPointsFound(PriraTor.Kfis.Models.ZonalPageInfo page_info, PriraTor.Configuration.Models.KfiTemplatePageConfiguration template_page, Microsoft.Extensions.Logging.ILogger logger)
    {
        try
        {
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
