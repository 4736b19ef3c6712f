/*
 * Writes text to the console with a foreground and background colour for each segment, and puts
 * the console colours back afterwards. Every public Write and WriteLine overload wraps its
 * arguments in ColouredText and passes them to WriteColour or WriteLineColour. Those set both
 * console colours, where a null colour means the default captured when the type is initialised.
 * Each overload then calls Console.ResetColor, so later plain console output is not coloured.
 * Disposing an instance also resets the colours, which are shared console state and not per
 * instance.
 */
namespace PriraTor.Environment.ColouredConsole {
  public class ColourConsole : IDisposable {
    private static ConsoleColor _defaultForegroundColour;
    private static ConsoleColor _defaultBackgroundColour;
    private bool _isDisposed;

    /// <summary>
    /// ResetColor runs first so that the captured defaults are the console's reset colours, not
    /// whatever colours earlier code left set.
    /// </summary>
    static ColourConsole() {
      Console.ResetColor();
      _defaultForegroundColour = Console.ForegroundColor;
      _defaultBackgroundColour = Console.BackgroundColor;
    }

    public static void WriteLine(string text, ConsoleColor? foreground_colour, ConsoleColor? background_colour = null) {
      WriteLine(new ColouredText(text, foreground_colour, background_colour));
    }

    public static void WriteLine(string text, TextColour colours) {
      WriteLine(new ColouredText(text, colours));
    }

    public static void WriteLine(ColouredText coloured_text) {
      WriteLineColour(coloured_text);
      Console.ResetColor();
    }

    /// <summary>
    /// All segments go on one line, followed by a single newline. A null or empty array writes
    /// nothing, not even the newline.
    /// </summary>
    public static void WriteLine(params ColouredText[]? coloured_text) {
      if (coloured_text == null || coloured_text.Length == 0)
        return;

      foreach (var ct in coloured_text) {
        WriteColour(ct);
      }
      Console.WriteLine();
      Console.ResetColor();
    }

    public static void Write(string text, ConsoleColor? foreground_colour, ConsoleColor? background_colour = null) {
      Write(new ColouredText(text, foreground_colour, background_colour));
    }

    public static void Write(string text, TextColour colours) {
      Write(new ColouredText(text, colours));
    }

    public static void Write(ColouredText coloured_text) {
      WriteColour(coloured_text);
      Console.ResetColor();
    }

    public static void Write(params ColouredText[]? coloured_text) {
      if (coloured_text == null || coloured_text.Length == 0)
        return;

      for (var i = 0; i < coloured_text.Length; ++i) {
        WriteColour(coloured_text[i]);
      }
      Console.ResetColor();
    }

    private static void WriteColour(ColouredText coloured_text) {
      // A null colour falls back to the captured default. For example, ColouredText("x",
      // ConsoleColor.Red) prints red text on the default background.
      Console.ForegroundColor = coloured_text.Colour.ForegroundColour ?? _defaultForegroundColour;
      Console.BackgroundColor = coloured_text.Colour.BackgroundColour ?? _defaultBackgroundColour;
      Console.Write(coloured_text.Text);
    }

    private static void WriteLineColour(ColouredText coloured_text) {
      Console.ForegroundColor = coloured_text.Colour.ForegroundColour ?? _defaultForegroundColour;
      Console.BackgroundColor = coloured_text.Colour.BackgroundColour ?? _defaultBackgroundColour;
      Console.WriteLine(coloured_text.Text);
    }

    /// <summary>
    /// Only the first call resets the colours. Later calls find _isDisposed set and do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      if (!_isDisposed) {
        if (disposing) {
          Console.ResetColor();
        }
        _isDisposed = true;
      }
    }

    public void Dispose() {
      Dispose(true);
    }
  }
}
