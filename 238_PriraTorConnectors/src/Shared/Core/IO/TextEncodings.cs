/*
 * Text encodings, with Unknown as the zero default and byte order named for UTF-16 and UTF-32.
 */
namespace PriraTor.Connectors.Shared.Core.IO
{
    /// <summary>
    /// Defines text encodings.
    /// </summary>
    internal enum TextEncodings
    {
        Unknown = 0,
        Ascii,
        Utf7,
        Utf8,
        Utf16LE,
        Utf16BE,
        Utf32LE,
        Utf32BE,
    }
}
