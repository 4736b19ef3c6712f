/*
 * Holds save settings for bitonal, greyscale and colour images and picks one by bit depth.
 */
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Drarivan;

public class ImageSaveOptions
{
    public required SaveOptions BitonalSaveOptions { get; init; }
    public required SaveOptions GrayscaleSaveOptions { get; init; }
    public required SaveOptions ColourSaveOptions { get; init; }

    /// <summary>
    /// A depth of 1 is bitonal and 8 is greyscale. Every other depth, such as 4, 24 or 32, uses the
    /// colour settings.
    /// </summary>
    public SaveOptions SelectSaveOptions(int bits_per_pixel) =>
        bits_per_pixel switch
        {
            1 => BitonalSaveOptions,
            8 => GrayscaleSaveOptions,
            _ => ColourSaveOptions
        };
}
