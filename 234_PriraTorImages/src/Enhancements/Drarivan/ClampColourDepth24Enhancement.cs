using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Images.Enhancements.Drarivan;

/// <summary>
/// Represents an enhancement that clamps the colour depth to 24 bits.
/// </summary>
public class ClampColourDepth24Enhancement : 
    IProcessorEnhancement
{
    private readonly ILogger _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="ClampColourDepth24Enhancement"/> class.
    /// </summary>
    /// <param name="logger">The logger.</param>
    public ClampColourDepth24Enhancement(ILogger logger)
    {
        _logger = logger;
    }

    /// <inheritdoc />
    public string Name => "Clamp Colour Depth 24";

    /// <inheritdoc />
    public bool RequiresUndo { get; } = false;

    /// <inheritdoc />
    public IEnhancementResult Enhance(ImagXpress imagxpress, Processor processor)
    {
        // Images at 24 bpp or below are left untouched and reported as NotApplied.
        if (processor.Image.BitsPerPixel > 24)
        {
            _logger.LogWarning
                ("Reducing image colour depth from {bpp} BPP to 24 BPP",processor.Image.BitsPerPixel);
            processor.ColorDepth(24, PaletteType.Full, DitherType.FloydSteinberg);
            return new EnhancementResult(EnhancementOutcome.Applied, Name);
        }
         return new EnhancementResult(EnhancementOutcome.NotApplied, Name);
    }
}
