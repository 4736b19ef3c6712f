namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// ResizeUnitNone is 0 and the default for an unset unit.
    /// </summary>
    public enum ResizeUnits
    {
        ResizeUnitNone,
        ResizeUnitPercentage,
        ResizeUnitPixels,
        ResizeUnitInches,
        ResizeUnitMillimetres,
        ResizeUnitPaperSize,

        // Names the image enhancement code and the settings screens use for the same units.
        None = ResizeUnitNone,
        Percentage = ResizeUnitPercentage,
        Percent = ResizeUnitPercentage,
        Pixels = ResizeUnitPixels,
        Inches = ResizeUnitInches,
        Millimetres = ResizeUnitMillimetres,
        PaperSize = ResizeUnitPaperSize,
    }
}
