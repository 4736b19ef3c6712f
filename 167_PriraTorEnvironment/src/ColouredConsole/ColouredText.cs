/*
 * Pairs an optional text with a TextColour for ColourConsole to print. A null text or null colours
 * are allowed.
 */
namespace PriraTor.Environment.ColouredConsole {
  public struct ColouredText {
    public ColouredText(string? text, TextColour colour) {
      Text = text;
      Colour = colour;
    }

    /// <summary>
    /// Builds the TextColour from the two separate colours.
    /// </summary>
    public ColouredText(string? text, ConsoleColor? foreground_colour, ConsoleColor? background_colour = null) {
      Text = text;
      Colour = new TextColour(foreground_colour, background_colour);
    }

    public string? Text { get; set; }

    ///<summary>null colours mean use the corresponding default colour</summary>
    public TextColour Colour { get; set; }
  }
}
