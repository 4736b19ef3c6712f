/*
 * Fill colours for redaction, numbered explicitly from 0 to 7; each short colour name is an alias,
 * so Black and RedactBlack are both 0.
 */
namespace PriraTor.Configuration.Models
{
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
        Black = RedactBlack,
        Blue = RedactBlue,
        Cyan = RedactCyan,
        Green = RedactGreen,
        Magenta = RedactMagenta,
        Red = RedactRed,
        White = RedactWhite,
        Yellow = RedactYellow,
    }
}
