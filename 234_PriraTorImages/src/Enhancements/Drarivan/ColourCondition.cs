namespace PriraTor.Images.Enhancements.Drarivan;

/// <summary>
/// Represents a condition that is colour.
/// </summary>
public class ColourCondition:
    IEnhancementCondition
{
    /// <inheritdoc />
    public string Name => "Colour";

    /// <inheritdoc />
    public bool EnhancementRequired(ImageInfo image_info)
    {
        // Anything deeper than 8 bpp counts as colour.
        return image_info.ImageBPP > 8;
    }
}
