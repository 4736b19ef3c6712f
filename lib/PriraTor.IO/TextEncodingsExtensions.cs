// PriraTor.IO: the project's own file-system helper library, not among the shipped parts. Its copy under
// 137_PriraTorConnectors/src/Shared/Core/IO is joined here as a public library, holding only what callers use.
using System;
using System.Text;

namespace PriraTor.IO;

public static class TextEncodingsExtensions
{
    public static Encoding ToEncoding(this TextEncodings text_encoding)
    {
        switch (text_encoding)
        {
            // Unknown maps to the runtime default encoding, not to detection.
            case TextEncodings.Unknown: return Encoding.Default;
            case TextEncodings.Ascii: return Encoding.ASCII;
            case TextEncodings.Utf7: return Encoding.UTF7;
            case TextEncodings.Utf8: return Encoding.UTF8;
            case TextEncodings.Utf16LE: return Encoding.Unicode;
            case TextEncodings.Utf16BE: return Encoding.BigEndianUnicode;
            case TextEncodings.Utf32LE: return Encoding.UTF32;
            // Arguments are big-endian and with a byte order mark, matching Encoding.UTF32, which
            // is little-endian with a mark.
            case TextEncodings.Utf32BE: return new UTF32Encoding(true, true);
            default: throw new ArgumentOutOfRangeException($"TextEncoding '{text_encoding}' ({(int)text_encoding}) has no converter defined");
        }
    }
    public static string ToName(this TextEncodings text_encoding)
    {
        switch (text_encoding)
        {
            case TextEncodings.Unknown: return "Unknown";
            case TextEncodings.Ascii: return "ASCII";
            case TextEncodings.Utf7: return "UTF7";
            case TextEncodings.Utf8: return "UTF8";
            case TextEncodings.Utf16LE: return "UTF16 Little Endian";
            case TextEncodings.Utf16BE: return "UTF16 Big Endian";
            case TextEncodings.Utf32LE: return "UTF32 Little Endian";
            case TextEncodings.Utf32BE: return "UTF32 Big Endian";
            default: throw new ArgumentOutOfRangeException($"TextEncoding '{text_encoding}' ({(int)text_encoding}) has no name defined");
        }
    }
}
