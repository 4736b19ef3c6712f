namespace PriraTor.Images.Enhancements.Drarivan;

/// <summary>
/// Represents a condition that is colour or grayscale.
/// </summary>
public class ColourOrGrayscaleCondition:
    IEnhancementCondition
{
    /// <inheritdoc />
    public string Name => "Colour or Grayscale";

    /// <inheritdoc />
    public bool EnhancementRequired(ImageInfo image_info)
    {
        // Anything other than 1-bpp counts, which includes 8-bpp grayscale.
        return image_info.ImageBPP > 1;
    }
}
