namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// BlackWhite is 0 and the default when unset.
    /// </summary>
    public enum ScanColourModes
    {
        BlackWhite,
        Grayscale,
        Colour,
        AutoColour,
        AutoGrayscale,
    }
}
