/*
 * Handles characters from the Unicode Dingbats block, U+2700 to U+27BF. A word made only of these
 * characters is moved to the symbol font family at the same size. A word mixing them with other
 * characters keeps its font, but unless that font already is the symbol family, each dingbat
 * becomes a question mark. Words without dingbats, including empty text, come back as the same
 * instance.
 */
namespace PriraTor.Pdf.Toolkits.Mivoza.Text
{
    using System;
    using System.Text.RegularExpressions;

    public class SymbolTranslator : IPdfWordTranslator
    {
        private const string SymbolFontFamily = "Adobe Pi Std";

        public PdfWord Translate(PdfWord word)
        {
            if (TextContainsSymbols(word.Text))
            {
                if (TextContainsNonSymbols(word.Text))
                {
                    if (!FontSupportsSymbols(word.Font.Name))
                    {
                        // Example: "Done ✓" in a non-symbol font becomes "Done ?".
                        return word.CloneWithUpdatedText(ReplaceSymbolsWithQuestionMarks(word.Text));
                    }
                }
                else
                {
                    return word.CloneWithUpdatedFont(word.Font.CloneWithUpdatedFamily(SymbolFontFamily), word.Font.Size);
                }
            }

            return word;
        }

        private static bool TextContainsSymbols(string value)
        {
            return Regex.IsMatch(value, "[\u2700-\u27BF]");
        }

        private static bool TextContainsNonSymbols(string value)
        {
            return Regex.IsMatch(value, "[^\u2700-\u27BF]");
        }

        private static bool FontSupportsSymbols(string font_name)
        {
            return string.Equals(font_name, SymbolFontFamily, StringComparison.InvariantCultureIgnoreCase);
        }

        private static string ReplaceSymbolsWithQuestionMarks(string value)
        {
            return Regex.Replace(value, "[\u2700-\u27BF]", "?");
        }
    }
}
