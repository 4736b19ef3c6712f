using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Enhancements.Drarivan;

/// <summary>
/// Represents an enhancement that adjusts the brightness of an image.
/// </summary>
public class AdjustBrightnessEnhancement:
    IProcessorEnhancement
{

    /// <inheritdoc />
    public string Name => $"Adjust Brightness ({Intensity})";

    /// <inheritdoc />
    public bool RequiresUndo { get; } = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdjustBrightnessEnhancement"/> class.
    /// </summary>
    /// <param name="intensity">The intensity.</param>
    public AdjustBrightnessEnhancement(short intensity)
    {
        Intensity = intensity;
    }

    /// <summary>
    /// Gets the intensity of the brightness adjustment.
    /// </summary>
    public short Intensity { get; }

    /// <inheritdoc />
    public IEnhancementResult Enhance(ImagXpress imagxpress, Processor processor)
    {
        // The intensity is passed to the library unchanged, with no range check here, and the
        // result is always Applied.
        processor.Brightness(Intensity);
        return new EnhancementResult(EnhancementOutcome.Applied, Name);
    }
}
