/*
 * Extension that maps an exact, case-sensitive colour name to a System.Drawing colour; eight names
 * are recognised, and anything else, including "red" in lower case or null, falls back to red.
 */
using System.Drawing;

namespace PriraTor.Core.Imaging.Annotations;

internal static class FontColourConverter
{
    public static Color FromName(this string colour_name)
    {
        switch (colour_name)
        {
            case "Red":
                return Color.Red;
            case "Green":
                return Color.Green;
            case "Blue":
                return Color.Blue;
            case "Cyan":
                return Color.Cyan;
            case "Yellow":
                return Color.Yellow;
            case "Magenta":
                return Color.Magenta;
            case "Black":
                return Color.Black;
            case "White":
                return Color.White;
            default:
                return Color.Red;
        }
    }
}
