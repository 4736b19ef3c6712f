namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Values are explicit, so members may be reordered without renumbering.
    /// </summary>
    public enum RedactColour
    {
        RedactBlack = 0,
        RedactBlue = 1,
        RedactCyan = 2,
        RedactGreen = 3,
        RedactMagenta = 4,
        RedactRed = 5,
        RedactWhite = 6,
        RedactYellow = 7,
        // Names Core (110) uses; new members.
        Black = 8,
        Blue = 9,
        Cyan = 10,
        Green = 11,
        Magenta = 12,
        Red = 13,
        White = 14,
        Yellow = 15,
    }
}
