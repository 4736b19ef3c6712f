/*
 * Text encodings; Unknown is zero, and UTF-16 and UTF-32 each have both byte orders.
 */
namespace PriraTor.Connectors.Shared.Core.IO;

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
