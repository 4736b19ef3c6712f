/*
 * Describes a colour range between a start and an end colour; the range counts as empty when both
 * ends are black in red, green and blue, whatever their alpha.
 */
using System.Diagnostics;
using System.Drawing;

namespace PriraTor.Images;

[DebuggerDisplay("{ToString()}")]
public class ColourRange
{
    public ColourRange() { }

    public ColourRange(Color start, Color end)
    {
        Start = start;
        End = end;
    }

    public Color Start { get; set; }

    public Color End { get; set; }

    public bool IsEmpty()
    {
        return ColourIsEmpty(Start) && ColourIsEmpty(End);
    }

    /// <summary>
    /// Only red, green and blue are checked, so a black colour with any alpha counts as empty.
    /// </summary>
    internal static bool ColourIsEmpty(Color colour)
    {
        return colour.R == 0 && colour.G == 0 && colour.B == 0;
    }

    public override string ToString()
    {
        return string.Format("{0} - {1}", Start, End);
    }
}
