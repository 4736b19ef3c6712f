using Drarivan.ImagXpressSdk;
using PriraTor.Drawing;
using Microsoft.Extensions.Logging;

namespace PriraTor.Images.Drarivan;

public class ScanFixColourDepthValidator
{
    private readonly Processor _processor;
    private readonly ILogger _logger;

    public ScanFixColourDepthValidator(Processor processor, ILogger logger)
    {
        _processor = processor;
        _logger = logger;
    }

    /// <summary>
    /// Converts the processor image in place: depths below 8 become 8-bit grey or 24-bit RGB by
    /// palette, colour 8-bit becomes 24-bit, and other depths become 24-bit. 1 bpp and 24 bpp are
    /// unchanged.
    /// </summary>
    public void MakeValid()
    {
        if (_processor.Image.BitsPerPixel > 1)
        {
            var image_colour_type = new ImageXPaletteColourTypeQuery(_processor.Image).Query();
            if (_processor.Image.BitsPerPixel < 8)
            {
                if (image_colour_type == PaletteColourType.Greyscale)
                { // ScanFix does not accept this format, so we'll fix it
                    _processor.ColorDepth(8, PaletteType.Optimized, DitherType.None);
                }
                else
                { // ScanFix does not accept this format, so we'll fix it
                    _processor.ColorDepth(24, PaletteType.RGB, DitherType.None);
                }
            }
            else if (_processor.Image.BitsPerPixel == 8)
            {
                if (image_colour_type == PaletteColourType.Colour)
                { // ScanFix does not accept this format, so we'll fix it
                    _processor.ColorDepth(24, PaletteType.RGB, DitherType.None);
                }
            }
            else if (_processor.Image.BitsPerPixel != 24)
            {
                // Images cannot be greater than 24-bit for Drarivan, we'll have to down-sample them
                // to make them ready for (ScanFix) enhancement.
                if (_processor.Image.BitsPerPixel > 24)
                {
                    _logger.LogWarning($"Reducing image colour depth from {_processor.Image.BitsPerPixel} BPP to 24 BPP");
                }
                _processor.ColorDepth(24, PaletteType.RGB, DitherType.None);
            }
        }
    }

    /// <summary>
    /// Valid depths are 1 bpp, 24 bpp, and 8 bpp with a greyscale palette or none.
    /// </summary>
    public static bool IsValid(ImageX image)
    {
        if (image.BitsPerPixel == 1)
        {
            return true;
        }

        // Paletted images are not supported, unless they are grayscale
        if (image.BitsPerPixel == 8)
        {
            var image_colour_type = new ImageXPaletteColourTypeQuery(image).Query();
            if (image_colour_type != PaletteColourType.Colour)
            {
                return true;
            }
        }

        if (image.BitsPerPixel == 24)
        {
            return true;
        }

        return false;
    }
}
