/*
 * Text encodings, including little- and big-endian UTF-16 and UTF-32; Unknown is the default
 * value.
 */
namespace PriraTor.Connectors.Shared.Core.IO;

enum TextEncodings
{
    Unknown,
    Ascii,
    Utf7,
    Utf8,
    Utf16LE,
    Utf16BE,
    Utf32LE,
    Utf32BE,
}
