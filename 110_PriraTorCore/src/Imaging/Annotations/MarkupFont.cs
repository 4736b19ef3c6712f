/*
 * Parses a font string of the form name;size;style, so "Arial;10;Bold Italic" gives Arial at size
 * 10, bold and italic. A missing or unparseable size defaults to 12, null input gives an empty
 * name, and the style words are found case-insensitively anywhere in the third part.
 */
using System.Drawing;

namespace PriraTor.Core.Imaging.Annotations;

class MarkupFont
{
    public required string Name { get; set; }

    public required decimal Size { get; set; }

    public FontStyle Style { get; set; }

    public static MarkupFont Extract(string font_string)
    {
        string[] parts = (font_string ?? string.Empty).Split(';');
        string style_text = parts.Length > 2 ? parts[2] : string.Empty;

        var font = new MarkupFont()
        {
            Name = parts[0],
            Size = parts.Length > 1 && decimal.TryParse(parts[1], out var size) ? size : 12M,
            Style = FontStyle.Regular
        };

        if (style_text.Contains("Bold", StringComparison.CurrentCultureIgnoreCase))
        {
            font.Style |= FontStyle.Bold;
        }

        if (style_text.Contains("Italic", StringComparison.CurrentCultureIgnoreCase))
        {
            font.Style |= FontStyle.Italic;
        }

        return font;
    }
}
