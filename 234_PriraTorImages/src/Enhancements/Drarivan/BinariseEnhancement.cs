using PriraTor.Configuration.Models;
using Drarivan.ImagXpressSdk;
using PriraTor.Images.Drarivan;
using Microsoft.Extensions.Logging;

namespace PriraTor.Images.Enhancements.Drarivan;

/// <summary>
/// Class BinariseEnhancement.
/// Implements the <see cref="IProcessorEnhancement" />
/// </summary>
/// <seealso cref="IProcessorEnhancement" />
public class BinariseEnhancement:
             IProcessorEnhancement
{
    private readonly ILogger _logger;

    /// <inheritdoc />
    public string Name =>
        BinariseOption switch
        {
            BinariseOption.Auto => "Binarise Auto",
            BinariseOption.Bitonal => "Binarise Force Bitonal",
            BinariseOption.Grayscale => "Binarise Force Grayscale",
            _ => throw new NotImplementedException
            ($"No code to handle a BinariseOption of '{Enum.GetName(typeof(BinariseOption), BinariseOption)}' (value = {(int)BinariseOption})")
        };

    /// <inheritdoc />
    public bool RequiresUndo { get; } = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="BinariseEnhancement"/> class.
    /// </summary>
    /// <param name="binarise_option">The binarise option.</param>
    /// <param name="auto_threshold">The automatic threshold.</param>
    /// <param name="logger">The logger.</param>
    public BinariseEnhancement(BinariseOption binarise_option, int auto_threshold, ILogger logger)
    {
        BinariseOption = binarise_option;
        AutoThreshold = auto_threshold;
        _logger = logger;
    }

    /// <summary>
    /// Gets the binarise option.
    /// </summary>
    public BinariseOption BinariseOption { get; }

    /// <summary>
    /// Gets the automatic threshold.
    /// </summary>
    /// <value>The automatic threshold.</value>
    public int AutoThreshold { get; }

    /// <inheritdoc />
    public IEnhancementResult Enhance(ImagXpress imagxpress, Processor processor)
    {
        // Worked out once, before any depth change, so both steps below use the same verdict.
        var binarise_auto_and_colour_page_uses_bitonal_colours = 
                      BinariseOption == BinariseOption.Auto && 
                      ColourPageAppearsToBeBitonal(AutoThreshold, processor);

        // Deep images go to 8-bpp first. Grayscale stops there, while Bitonal and bitonal-looking
        // Auto pages go on to 1-bpp.
        if (new BitDepthForSaving(processor.Image).Query() > 8)
        {
            if ((BinariseOption == BinariseOption.Grayscale || BinariseOption == BinariseOption.Bitonal) 
                | binarise_auto_and_colour_page_uses_bitonal_colours)
            {
                _logger.LogDebug("Reducing image colour depth to 8-bpp (grayscale)");
                processor.ColorDepth(8, PaletteType.Gray, DitherType.FloydSteinberg);
                if (BinariseOption == BinariseOption.Grayscale)
                {
                    return new EnhancementResult(EnhancementOutcome.Applied, Name);
                }
            }
        }

        // The bitwise | binds tighter than &&, so the depth check covers both the Bitonal option
        // and the Auto verdict.
        if (processor.Image.BitsPerPixel > 1 &&
            BinariseOption == BinariseOption.Bitonal | binarise_auto_and_colour_page_uses_bitonal_colours)
        {
            _logger.LogDebug("Reducing image colour depth to 1-bpp (bitonal)");
            processor.ColorDepth(1, PaletteType.Binary, DitherType.FloydSteinberg);
            return new EnhancementResult(EnhancementOutcome.Applied, Name);
        }

        return new EnhancementResult(EnhancementOutcome.NotApplied, Name);

    }

    /// <summary>
    /// Colours the page appears to be bitonal.
    /// </summary>
    /// <param name="binarise_threshold">The binarise threshold.</param>
    /// <param name="processor">The processor.</param>
    /// <returns><c>true</c> if [colour page appears to be bitonal] [the specified binarise threshold]; otherwise, <c>false</c>.</returns>
    private static bool ColourPageAppearsToBeBitonal(int binarise_threshold, Processor processor)
    {
        if (processor.Image.BitsPerPixel > 1)
        {
            // The units are set to inches so that HorizontalResolution is in DPI. This changes the
            // image itself.
            processor.Image.ResolutionUnits = System.Drawing.GraphicsUnit.Inch;

            // The limit scales with DPI from a 300-DPI base. For example, a threshold of 30 at 600
            // DPI allows fewer than 60 unique colours.
            return (processor.UniqueColors() < binarise_threshold/300.0 *processor.Image.HorizontalResolution);
        }
        return false;
    }
}
