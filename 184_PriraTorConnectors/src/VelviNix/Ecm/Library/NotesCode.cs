// Written for the build: note texts in upload fields carry line breaks and tabs escaped (\n, \r, \t, \\).
using System.Text;

namespace PriraTor.Connectors.VelviNix.Ecm.Library;

internal static class NotesCode
{
    public static string UnescapeText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        var result = new StringBuilder(text.Length);

        for (var i = 0; i < text.Length; i++)
        {
            if (text[i] == '\\' && i + 1 < text.Length)
            {
                var next = text[i + 1];
                var replacement = next switch { 'n' => "\n", 'r' => "\r", 't' => "\t", '\\' => "\\", _ => null };

                if (replacement != null)
                {
                    result.Append(replacement);
                    i++;
                    continue;
                }
            }

            result.Append(text[i]);
        }

        return result.ToString();
    }
}
