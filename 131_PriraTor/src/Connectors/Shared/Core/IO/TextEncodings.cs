/*
 * Text encodings, naming byte order for UTF-16 and UTF-32. Unknown is 0.
 */
namespace PriraTor.Connectors.Shared.Core.IO
{
    internal enum TextEncodings
    {
        Unknown,
        Ascii,
        Utf7,
        Utf8,
        Utf16LE,
        Utf16BE,
        Utf32LE,
        Utf32BE
    }
}
