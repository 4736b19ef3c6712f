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
        ResizeUnitPaperSize
    }
}
