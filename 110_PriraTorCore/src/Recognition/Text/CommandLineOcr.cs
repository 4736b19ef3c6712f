/*
 * Runs one OCR job in a separate process. OcrFile reads JSON settings from a path, then either
 * detects rotation or recognises text on one page. It writes the result as indented JSON to the
 * settings' ResultsPath. Both operations first pass the page through EnhanceImage, which may
 * binarise the image, raise its resolution, or run an optimiser, and then saves it to a temporary
 * single-page TIFF. The OCR scope then reads the chosen file as a stream, and any failure is
 * logged and reported as false.
 */
using System.Drawing;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Core.Images;
using PriraTor.Core.IO;
using PriraTor.Core.Logging;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images;
using PriraTor.IO;
using PriraTor.Ocr;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.Core.Recognition.Text;

/// <summary>
/// This is the entry point into the code for the command line compiled priraTor executable.
/// </summary>
/// <remarks>
/// Using command line program is a work around for 32-bit issues in Drarivan ImageGear v20.4 which fails to
/// use a memory mapped file in 64-bit mode.
/// When a 32-bit process attempts to load a file size that is more than 2Gb, Drarivan try to use a memory mapped file which fails
/// If we don't use Drarivan to process large images, then the program works in 64-bit mode.
/// </remarks>
public class CommandLineOcr(ILogger logger)
{
    private readonly ILogger _logger = logger;

    /// <summary>
    /// Returns true only when the settings were read, the operation ran and the results were
    /// written. Any exception, such as a missing file or bad JSON, is logged and gives false.
    /// detect_rotation_only decides which settings type the JSON is read as, so it must match the
    /// file's content.
    /// </summary>
    public bool OcrFile(string path, bool detect_rotation_only)
    {
        try
        {
            var serializer = new JsonSerializer();
            serializer.Formatting = Newtonsoft.Json.Formatting.Indented;
            // The same serializer reads the settings and writes the results, and null properties
            // are left out of the results file.
            serializer.NullValueHandling = NullValueHandling.Ignore;

            using (StreamReader sr = File.OpenText(path))
            {
                if (detect_rotation_only)
                {
                    var settings = (CommandLineRotateOcrSettings)serializer.Deserialize(sr, typeof(CommandLineRotateOcrSettings))!;
                    ExternalRotateOcrResult result = DetectRotation(settings);
                    using (StreamWriter sw = File.CreateText(settings.ResultsPath))
                        serializer.Serialize(sw, result);
                }
                else
                {
                    var settings = (CommandLineOcrSettings)serializer.Deserialize(sr, typeof(CommandLineOcrSettings))!;
                    ExternalOcrResult result = RecogniseText(settings);
                    using (StreamWriter sw = File.CreateText(settings.ResultsPath))
                        serializer.Serialize(sw, result);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the page reference it was given when nothing needs changing. Otherwise it returns a
    /// reference to page 1 of a new temporary TIFF that holds the processed page.
    /// </summary>
    private IFilePageReference EnhanceImage(IFilePageReference page_reference, int minimum_resolution, IOcrImageOptimiser? image_optimiser = null)
    {
        // We can't use PriraTorApplication.DrarivanVersions.LockX1ImagingActiveXRead, because the Drarivan ImagXpress SDK properties 
        // and functions return null if called from within any implicit class constructors.
        using (var imagxpress = new PriraTor.Images.Drarivan.ImagXpressFactory(ExternalLicensingProxy.Instance).Create())
        {
            ImageInfo image_info = Core.Images.ImageInfoQuery.GetImageInfo(imagxpress, page_reference.Path, page_reference.PageNumber, _logger);

            var limits = new OcrLimits(OcrService.Instance.QueryLimits());
            bool need_binarise = limits.ImageNeedsToBeReducedToBitonal(image_info);
            bool need_resolution_change = ImageNeedsResolutionChanged(image_info, minimum_resolution);
            // With no optimiser, an image that is already at or above the minimum resolution and
            // needs no binarising is used as it is, without loading or saving a copy.
            if (!need_resolution_change && !need_binarise && image_optimiser == null)
                return page_reference;

            using (var processor = new Processor(imagxpress))
            using (ImageX image = processor.Image = ImageX.FromFile(imagxpress, page_reference.Path, page_reference.PageNumber))
            {
                // Binarising runs first, so the resolution change, the optimiser and the
                // compression choice below all see the final bit depth.
                if (need_binarise)
                    processor.AutoBinarize2();

                if (need_resolution_change)
                    EnsureMinResolution(processor.Image, image_info, minimum_resolution);

                if (image_optimiser != null)
                    image_optimiser.Optimise(imagxpress, processor.Image);

                // We create single page TIFF's because the Drarivan ImagXpress beltafenOCR command line version fails to open multi-page TIFF's.
                var save_options = new SaveOptions();
                save_options.Format = ImageXFormat.Tiff;
                // A 1-bpp image, including one just binarised, gets Group 4 compression, and any
                // other image gets Flate.
                if (processor.Image.BitsPerPixel == 1)
                    save_options.Tiff.Compression = Compression.Group4;
                else
                    save_options.Tiff.Compression = Compression.Flate;
                string tmp_path = new TempFilePathGenerator(_logger).Generate(".tif");
                processor.Image.Save(tmp_path);

                // Page 1, because the saved TIFF holds only the single processed page.
                return new FilePageReference(1, tmp_path);
            }
        }
    }

    /// <summary>
    /// True when either axis is below the minimum. For example, 300x150 dpi against a minimum of
    /// 200 gives true.
    /// </summary>
    private static bool ImageNeedsResolutionChanged(ImageInfo image_info, int minimum_resolution)
    {
        return image_info.Dpi.Horizontal < minimum_resolution ||
               image_info.Dpi.Vertical < minimum_resolution;
    }

    /// <summary>
    /// Raises each axis separately to at least the minimum and leaves higher values alone, so
    /// 300x150 with a minimum of 200 becomes 300x200. The new values are set in inches on the image
    /// data.
    /// </summary>
    private void EnsureMinResolution(ImageX image, ImageInfo image_info, int minimum_resolution)
    {
        Dpi dpi = image_info.Dpi;
        var optimal_dpi = new Dpi
                          {
                              Horizontal = Math.Max(dpi.Horizontal, minimum_resolution),
                              Vertical = Math.Max(dpi.Vertical, minimum_resolution),
                          };
        _logger.LogInformation("Increasing image resolution from {OldValue} to {NewValue}", Dpi.Format(dpi), Dpi.Format(optimal_dpi));
        image.ImageXData.Resolution.Units = GraphicsUnit.Inch;
        image.ImageXData.Resolution.Dimensions = new(
            optimal_dpi.Horizontal,
            optimal_dpi.Vertical);
    }
    
    /// <summary>
    /// Uses the engine's skew-detection minimum resolution and a rotate optimiser, then stores the
    /// detected angle's value as the orientation.
    /// </summary>
    private ExternalRotateOcrResult DetectRotation(CommandLineRotateOcrSettings settings)
    {
        var page_reference = new FilePageReference(settings.PageNumber, settings.ImagePath);
        var image_optimiser = new OcrRotateImageOptimiser(_logger, false);
        IFilePageReference page_ref = EnhanceImage(page_reference, OcrService.Instance.QueryLimits().MinDetectSkewResolution, image_optimiser);
        using (OcrServiceScope scope = OcrService.Instance.CreateScope())
        {
            using (var fs = new FileStream(page_ref.Path, FileMode.Open, FileAccess.Read))
            {
                DegreesClockwise angle = scope.DetectRotation(fs, page_ref.PageNumber, false);
                return new ExternalRotateOcrResult { Orientation = angle.Value };
            }
        }
    }

    /// <summary>
    /// Uses the OCR minimum resolution and no optimiser. A null word array from the scope is
    /// written as an empty array, so the results always contain Words.
    /// </summary>
    private ExternalOcrResult RecogniseText(CommandLineOcrSettings settings)
    {
        var page_reference = new FilePageReference(settings.PageNumber, settings.ImagePath);
        IFilePageReference page_ref = EnhanceImage(page_reference, OcrService.Instance.QueryLimits().MinOcrResolution);
        using (OcrServiceScope scope = OcrService.Instance.CreateScope())
        {
            using (var fs = new FileStream(page_ref.Path, FileMode.Open, FileAccess.Read))
            {
                RecognitionWord[]? words = scope.RecogniseText(fs, page_ref.PageNumber, settings.RecognitionOptions, false);
                return new ExternalOcrResult { Words = words ?? [] };
            }
        }
    }
}
