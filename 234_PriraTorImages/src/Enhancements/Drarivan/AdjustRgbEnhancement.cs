using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Enhancements.Drarivan;

/// <summary>
/// An RGB adjustment enhancement
/// </summary>
public class AdjustRgbEnhancement:
         IProcessorEnhancement
{
    /// <inheritdoc />
    public string Name => $"Adjust RGB ({RedAdjustment}, {GreenAdjustment}, {BlueAdjustment})";

    /// <inheritdoc />
    public bool RequiresUndo { get; } = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdjustRgbEnhancement"/> class.
    /// </summary>
    /// <param name="red">The red.</param>
    /// <param name="green">The green.</param>
    /// <param name="blue">The blue.</param>
    public AdjustRgbEnhancement(int red, int green, int blue)
    {
        RedAdjustment = red;
        GreenAdjustment = green;
        BlueAdjustment = blue;
    }

    /// <summary>
    /// Gets the red adjustment.
    /// </summary>
    /// <value>The red adjustment.</value>
    public int RedAdjustment { get; }

    /// <summary>
    /// Gets the green adjustment.
    /// </summary>
    /// <value>The green adjustment.</value>
    public int GreenAdjustment { get; }

    /// <summary>
    /// Gets the blue adjustment.
    /// </summary>
    /// <value>The blue adjustment.</value>
    public int BlueAdjustment { get; }

    /// <inheritdoc />
    public IEnhancementResult Enhance(ImagXpress imagxpress, Processor processor)
    {
        // A 1-bpp image has no colour channels to adjust, so it is reported as NotApplied and left
        // unchanged.
        if (processor.Image.BitsPerPixel > 1)
        {
            // The red, green and blue values go in the order the library expects for BlueGreenRed.
            processor.AdjustRGB(AdjustType.BlueGreenRed, 
                                RedAdjustment, 
                                GreenAdjustment, 
                                BlueAdjustment);
            return new EnhancementResult(EnhancementOutcome.Applied, Name);
        }
        return new EnhancementResult(EnhancementOutcome.NotApplied, Name);
    }
}
