namespace PriraTor.Images.Enhancements.Drarivan;

/// <summary>
/// Represents a condition that is bitonal (black and white).
/// </summary>
public class BitonalCondition:
    IEnhancementCondition
{
    /// <inheritdoc />
    public string Name => "Bitonal";

    /// <inheritdoc />
    public bool EnhancementRequired(ImageInfo image_info)
    {
        // True only for 1-bpp images.
        return image_info.ImageBPP == 1;
    }
}
