using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Enhancements.Drarivan;

/// <summary>
/// Represents an enhancement that crops an image to a specific area.
/// </summary>
public class CropAreaEnhancement:
    IProcessorEnhancement
{

    /// <inheritdoc />
    public string Name => "Crop Area";

    /// <inheritdoc />
    public bool RequiresUndo { get; } = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="CropAreaEnhancement"/> class.
    /// </summary>
    /// <param name="crop_rectangle">The crop rectangle.</param>
    public CropAreaEnhancement(System.Drawing.Rectangle crop_rectangle)
    {
        CropRectangle = crop_rectangle;
    }

    /// <summary>
    /// Gets the crop rectangle.
    /// </summary>
    public System.Drawing.Rectangle CropRectangle { get; }

    /// <inheritdoc />
    public IEnhancementResult Enhance(ImagXpress imagxpress, Processor processor)
    {
        // CropImageX returns false for an empty rectangle or one that lies outside the image.
        if (new CropImageX(processor, CropRectangle).Execute())
        {
            return new EnhancementResult(EnhancementOutcome.Applied, Name);
        }
        return new EnhancementResult(EnhancementOutcome.NotApplied, Name);
    }
}
