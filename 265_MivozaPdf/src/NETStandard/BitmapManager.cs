// Missing from the shipped part: written for the build from its callers. A single-byte font
// encoding, by default WinAnsiEncoding (Windows-1252); /Differences entries change single codes.
// Instance is the shared default instance, which is not changed.
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NETStandard
{
    internal partial class BitmapManager : PdfEncoding
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read and then holds
        /// that one object for every later read.
        /// </summary>
        private static BitmapManager defaultEncoding;

        /// <summary>
        /// Indexed by byte value: entry N is the character that code N decodes to, and Decode and
        /// GetChars read from it.
        /// </summary>
        private readonly char[] codeToChar = new char[256];
        /// <summary>
        /// Reverse map used by GetCode and Encode; when several codes decode to the same character,
        /// only one of those codes is kept.
        /// </summary>
        private readonly Dictionary<char, int> charToCode = new Dictionary<char, int>();

        internal BitmapManager()
            : this(1252)
        {
        }

        protected BitmapManager(int codePage)
        {
            // GetEncoding returns null for a code page the provider does not know, so Latin1 is
            // used instead and each byte maps to the character with the same value.
            Encoding encoding = CodePagesEncodingProvider.Instance.GetEncoding(codePage) ?? Encoding.Latin1;
            var one = new byte[1];
            // The loop walks down from 255, so a character produced by two codes is written last
            // with the lower code, and charToCode keeps the lowest one.
            for (int code = 255; code >= 0; code--)
            {
                one[0] = (byte)code;
                char c = encoding.GetString(one)[0];
                codeToChar[code] = c;
                charToCode[c] = code;
            }
        }

        /// <summary>The shared WinAnsiEncoding.</summary>
        internal static BitmapManager Instance => defaultEncoding ??= new BitmapManager();

        internal override void AddMapping(int code, string text)
        {
            // Codes outside 0..255 and null or empty text are ignored without error; only the
            // first character of text is stored.
            if (code < 0 || code > 255 || string.IsNullOrEmpty(text))
                return;
            codeToChar[code] = text[0];
            charToCode[text[0]] = code;
        }

        internal override int GetCode(char character)
        {
            // -1 marks a character with no code; Encode turns such a character into '?'.
            return charToCode.TryGetValue(character, out int code) ? code : -1;
        }

        internal override char[] GetChars(int code)
        {
            // Returns a one-element array, or null for codes outside 0..255.
            return code >= 0 && code < 256 ? new[] { codeToChar[code] } : null;
        }

        /// <summary>Encodes the text; a character without a code becomes '?'.</summary>
        internal override byte[] Encode(string text)
        {
            if (text == null)
                return null;
            var result = new byte[text.Length];
            Encode(text, result, 0);
            return result;
        }

        internal override int Encode(string text, byte[] buffer, int offset)
        {
            // The buffer must have room for text.Length bytes starting at offset; exactly one byte
            // is written per character, and that count is returned.
            for (int i = 0; i < text.Length; i++)
            {
                int code = GetCode(text[i]);
                // Example: with code page 1252, '€' becomes 0x80, while a character outside the
                // table, such as a CJK ideograph, becomes 63 ('?').
                buffer[offset + i] = (byte)(code < 0 ? '?' : code);
            }
            return text.Length;
        }

        internal override string Decode(byte[] bytes, int offset, int count)
        {
            var chars = new char[count];
            // Every byte value is a valid index into the 256-entry table, so no range check is
            // needed here; offset and count must lie within bytes.
            for (int i = 0; i < count; i++)
                chars[i] = codeToChar[bytes[offset + i]];
            return new string(chars);
        }
    }
}
