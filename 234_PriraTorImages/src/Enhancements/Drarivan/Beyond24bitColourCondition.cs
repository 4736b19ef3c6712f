namespace PriraTor.Images.Enhancements.Drarivan;

/// <summary>
/// Represents a condition that is beyond 24-bit colour.
/// </summary>
public class Beyond24bitColourCondition:
    IEnhancementCondition
{
    /// <inheritdoc />
    public string Name => "Beyond 24bit Colour";

    /// <inheritdoc />
    public bool EnhancementRequired(ImageInfo image_info)
    {
        // True only for depths above 24 bpp, which is the case ClampColourDepth24Enhancement
        // reduces.
        return image_info.ImageBPP > 24;
    }
}
