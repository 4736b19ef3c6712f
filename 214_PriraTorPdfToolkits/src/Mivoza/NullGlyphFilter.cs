using System.Reflection;
using Mivoza.Pdf.Content;

namespace PriraTor.Pdf.Toolkits.Mivoza;

internal class NullGlyphFilter
{
    private PropertyInfo? _codeProperty;

    // Mivoza incorrectly adds extra "\0" and " " glyphs with each line of text
    // If we don't filter them out then anyone comparing text (e.g. when rebuilding a document) may incorrectly pickup a change where none exits
    public bool IsNullOrEmptyGlyph(PdfTextGlyph glyph)
    {
        if (string.IsNullOrEmpty(glyph.Text))
        {
            return true;
        }

        if (glyph.Text == " ")
        {
            // The reflected property is looked up once and reused. It assumes every glyph passed
            // in has a non-public int "Code" property, and throws otherwise.
            _codeProperty ??= glyph.GetType().GetProperty("Code", BindingFlags.Instance | BindingFlags.NonPublic)!;

            if ((int)_codeProperty.GetValue(glyph)! == 0)
            {
                return true;
            }
        }

        return false;
    }
}
