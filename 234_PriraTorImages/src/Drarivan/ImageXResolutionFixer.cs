/*
 * Checks and repairs an image's resolution. Both public methods first set the resolution units to
 * inches, so the values they read and write are per inch.
 */
using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging;
using System.Drawing;

namespace PriraTor.Images.Drarivan;

public class ImageXResolutionFixer
{
    private readonly ImageX _image;
    private readonly ILogger _logger;

    public ImageXResolutionFixer(ImageX image, ILogger logger)
    {
        _image = image;
        _logger = logger;
    }

    public bool HasValidResolution()
    {
        _logger.LogDebug("Verifying image ResX and ResY values");
        EnsureUnitsInInches();

        // Both axes must be positive; a zero or negative value on either axis fails the check.
        return _image.HorizontalResolution > 0f && _image.VerticalResolution > 0f;
    }

    private void EnsureUnitsInInches()
    {
        if (_image.Resolution.Units != GraphicsUnit.Inch)
        {
            _image.Resolution.Units = GraphicsUnit.Inch;
        }
    }

    /// <summary>
    /// Replaces only zero values with 200; other values are kept, including negative ones. For
    /// example, 0 by 300 becomes 200 by 300.
    /// </summary>
    public void RepairResolution()
    {
        EnsureUnitsInInches();

        var horizontal_dpi = _image.HorizontalResolution;
        var vertical_dpi = _image.VerticalResolution;
        if (horizontal_dpi == 0) { horizontal_dpi = 200f; }
        if (vertical_dpi == 0) { vertical_dpi = 200f; }
        // Logs the values before repair next to the repaired ones.
        _logger.LogWarning($"Repairing invalid image resolution of (x {_image.HorizontalResolution}, y {_image.VerticalResolution}) to (x {horizontal_dpi}, y {vertical_dpi})");
        _image.Resolution.Dimensions = new SizeF(horizontal_dpi, vertical_dpi);
    }
}
