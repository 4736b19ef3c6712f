/*
 * Strips style words from a font name: each Bold or Italic preceded by a space, comma or hyphen is
 * removed, so "Arial,Bold" becomes "Arial".
 */
using System.Text.RegularExpressions;

namespace PriraTor.Pdf.Toolkits.Mivoza;

internal class ExtractFontNameFromFriendlyFontName
{
    private readonly Regex _styleRegex = new("[ ,-](Bold|Italic)");

    public string Extract(string friendly_font_name)
    {
        return _styleRegex.Replace(friendly_font_name, string.Empty);
    }
}
