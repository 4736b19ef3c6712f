/*
 * Maps a glyph name to a character code. Any suffix from the first '.' or '_' is cut off, and the
 * base name is looked up in the shared static dictionary. If it is not found, the name is parsed
 * as "uni" plus hex, "u" plus hex, or "a" plus decimal digits. The result is 0 when nothing
 * matches or parsing fails. addressPosition must be non-null before LookupGlyphCode runs, because
 * TryGetValue is called on it directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Mivoza.Pdf.Core.Encodings
{
    // Summary:
    //     Represents the class used to pass specific glyph code from glyph name.
    public partial class PdfAdobeGlyphList
    {
        private static Dictionary<string, char> addressPosition;

        internal static Dictionary<string, char> SortCommand
        {
            get
            {
                return addressPosition;
            }
        }

        // Summary:
        //     Returns glyph code from glyph name.
        //
        // Parameters:
        //   charName:
        //     Glyph name for which code must be extracted.
        //
        // Returns:
        //     Glyph code.
        public static int LookupGlyphCode(string charName)
        {
            // Only the first '.' or '_' counts, so "A.sc_alt" becomes "A".
            int num = charName.IndexOfAny(new char[2]
            {
                '.',
                '_'
            });
            if (num != -1)
            {
                charName = charName.Substring(0, num);
            }

            char value = '\0';
            if (addressPosition.TryGetValue(charName, out value))
            {
                return value;
            }

            int result = 0;
            // The "uni" test must come before "u", since every "uni" name also starts with "u";
            // "uni0041" parses hex 0041 to 65.
            if (charName.StartsWith("uni"))
            {
                int.TryParse(charName.Substring(3), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result);
            }
            else if (charName.StartsWith("u"))
            {
                int.TryParse(charName.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result);
            }
            else if (charName.StartsWith("a") && charName.Length >= 3)
            {
                int.TryParse(charName.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
            }

            return result;
        }
    }
}
