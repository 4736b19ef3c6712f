/*
 * Names text encodings, with byte order given for UTF-16 and UTF-32.
 */
using System.Text;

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
