/*
 * Immutable pair of nullable console colours, where null means use ColourConsole's default colour.
 */
namespace PriraTor.Environment.ColouredConsole {
  public struct TextColour {
    public TextColour(ConsoleColor? foreground_colour, ConsoleColor? background_colour = null) {
      ForegroundColour = foreground_colour;
      BackgroundColour = background_colour;
    }

    public ConsoleColor? ForegroundColour { get; }
    public ConsoleColor? BackgroundColour { get; }
  }
}
