/*
 * Text encodings told apart by byte order, with Unknown as the default zero value.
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
