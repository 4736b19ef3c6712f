/*
 * Pairs a colour range with the colour that replaces it. The parameterless constructor starts with
 * a new range, and ToString supplies the debugger display.
 */
using System.Diagnostics;
using System.Drawing;

namespace PriraTor.Images.Enhancements;

[DebuggerDisplay("{ToString()}")]
public class ReplaceColourRangeOptions
{
  public ReplaceColourRangeOptions()
  {
    Range = new ColourRange();
  }

  public ReplaceColourRangeOptions(ColourRange colour_range, Color new_colour)
  {
    Range = colour_range;
    NewColour = new_colour;
  }

  public ColourRange Range { get; }
  public Color NewColour { get; set; }

  /// <summary>
  /// The options are empty only when both the range and the new colour are empty.
  /// </summary>
  public bool IsEmpty()
  {
    return Range.IsEmpty() && ColourRange.ColourIsEmpty(NewColour);
  }

  public override string ToString()
  {
    return $"Range={Range}; NewColour={NewColour}";
  }
}
