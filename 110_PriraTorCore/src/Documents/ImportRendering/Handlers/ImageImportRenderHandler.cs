/*
 * Imports bitmap images (BMP, GIF, JPEG, JPEG 2000, PNG and TIFF) and decides whether a source
 * page can be kept as it is. A page qualifies only when its resolution is unchanged, its bit depth
 * lies within the configured range, and, for JPEG, its EXIF orientation is not a turning code. The
 * colour helper flattens alpha onto white and dithers the image to a depth clamped into the range.
 * The ImagXpress instance and Processor come from the caller.
 */
using System;
using System.Drawing;
using System.Linq;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public partial class ImageImportRenderHandler : IImportRenderHandler
{
    public string[] SupportedFileTypes { get; } =
    [
        ".bmp",
        ".gif",
        ".jpg",
        ".jpeg",
        ".jp2",
        ".png",
        ".tif",
        ".tiff"
    ];

    public string[] SupportedMimeTypes { get; } =
    [
        "image/bmp",
        "image/x-windows-bmp",
        "image/gif",
        "image/jpeg",
        "image/png",
        "image/tiff",
        "image/x-tiff"
    ];

    /// <summary>
    /// Supplies the bit-depth limits used by both checks below.
    /// </summary>
    private readonly ImageImportRenderOptions _options;

    private readonly PageRenderCounter _pageRenderCounter;

    private readonly ILogger _logger;

    public ImageImportRenderHandler(ImageImportRenderOptions options, PageRenderCounter page_render_counter, ILogger logger)
    {
        _options = options;
        _pageRenderCounter = page_render_counter;
        _logger = logger;
    }

    /// <summary>
    /// A page passes only if the resolution is unchanged, the depth is at least MinBitDepth, and
    /// the depth is at most MaxBitDepth, where a MaxBitDepth of 0 or less means no upper limit.
    /// With limits 1 and 24 at unchanged DPI, an 8-bit PNG passes and a 32-bit PNG fails. A JPEG
    /// also needs an orientation code of 0. When it fails only on orientation, jpeg_rotation
    /// carries that code out to the caller.
    /// </summary>
    private bool SourceImageCanBeUsedAsInitialRender(string source_path, Dpi current_resolution, Dpi new_resolution, ImageInfo image_info, bool is_jpeg, ImagXpress imagxpress, int page_number, out int jpeg_rotation)
    {
        // Stays 0 whenever the depth or resolution test fails, because the orientation is then
        // never read.
        jpeg_rotation = 0;
        if (Dpi.ValueEquals(current_resolution, new_resolution) && _options.MinBitDepth <= image_info.ImageBPP && (_options.MaxBitDepth <= 0 || _options.MaxBitDepth >= image_info.ImageBPP))
        {
            if (is_jpeg)
            {
                jpeg_rotation = GetJpegRotation(imagxpress, source_path, page_number);
                return jpeg_rotation == 0;
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the raw orientation code, not an angle. If tag 274, the standard EXIF orientation
    /// tag, is missing or empty, the result is 0.
    /// </summary>
    private int GetJpegRotation(ImagXpress imagxpress, string source_path, int page_number)
    {
        try
        {
            using ImageX src = ImageX.ReadAllMetaData(imagxpress, source_path, page_number);
            var orientation_tag = src.Tags?.Cast<ImageXTag>().FirstOrDefault(t => t.TagNumber == 274);
            var orientation = orientation_tag?.GetTagUInt16().FirstOrDefault() ?? 0;
            // Only the codes that RenderPage turns (3, 6 and 8) count as a rotation; 1 (upright)
            // and any other code give 0.
            return orientation is 3 or 6 or 8 ? orientation : 0;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            _logger.LogWarning("Failed to determine the orientation for file '{source_path}'", source_path);
            return 0;
        }
    }

    /// <summary>
    /// Clamps the depth into the range, where 0 on either side means no limit. For example, a
    /// 32-bit image with limits 1 and 24 gets a target of 24 and is first flattened onto white. The
    /// later comparison reads the depth after flattening, so a conversion runs only if the
    /// flattened image still differs from the target. An empty description turns off the log lines.
    /// </summary>
    private void ChangeImageColourDepth(Processor processor, int minimum_bit_depth, int maximum_bit_depth, string description, out int new_bit_depth, out bool image_was_modified)
    {
        image_was_modified = false;
        new_bit_depth = 0;
        try
        {
            new_bit_depth = processor.Image.BitsPerPixel;
            if (minimum_bit_depth != 0 && processor.Image.BitsPerPixel < minimum_bit_depth)
            {
                new_bit_depth = minimum_bit_depth;
            }
            else if (maximum_bit_depth != 0 && processor.Image.BitsPerPixel > maximum_bit_depth)
            {
                new_bit_depth = maximum_bit_depth;
            }

            // Depths above 24 bits per pixel are treated as carrying an alpha channel.
            if (processor.Image.BitsPerPixel > 24)
            {
                if (!string.IsNullOrEmpty(description))
                {
                    _logger.LogDebug("Removing " + description + " alpha channel using white background");
                }

                processor.AlphaFlatten(Color.White);
                image_was_modified = true;
            }

            if (new_bit_depth != processor.Image.BitsPerPixel)
            {
                if (!string.IsNullOrEmpty(description))
                {
                    _logger.LogInformation($"Changing {description} bit depth: Current={processor.Image.BitsPerPixel}; New={new_bit_depth}");
                }

                // An 8-bit target gets a gray palette, and any other target gets an optimised
                // palette, both with Floyd-Steinberg dithering.
                PaletteType palette_type = new_bit_depth == 8 ? PaletteType.Gray : PaletteType.Optimized;
                processor.ColorDepth(new_bit_depth, palette_type, DitherType.FloydSteinberg);
                image_was_modified = true;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            throw;
        }
    }
}
