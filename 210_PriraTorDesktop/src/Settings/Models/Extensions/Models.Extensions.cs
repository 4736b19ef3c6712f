/*
 * Converts an annotation font configuration into a System.Drawing Font. It starts from the regular
 * style and ORs in one FontStyle flag per enabled option, so any combination can be set.
 */
using PriraTor.Configuration.Models;
using System.Drawing;

namespace PriraTor.Desktop.Settings.Models.Extensions;

static class AnnotationFontExtensions
{
    public static Font ToDrawingFont(this AnnotationFontConfiguration font)
    {
        var style = (FontStyle)0;
        if (font.Bold)
            style |= FontStyle.Bold;
        if (font.Italic)
            style |= FontStyle.Italic;
        if (font.Strikethrough)
            style |= FontStyle.Strikeout;
        if (font.Underline)
            style |= FontStyle.Underline;
        
        return new Font(font.Name, Convert.ToSingle(font.Size), style);
    }
}
