/*
 * Text encoding codes, where Unknown is 0 and UTF-16 and UTF-32 are split by byte order.
 */
namespace PriraTor.Connectors.Shared.Core.IO
{
    internal enum TextEncodings
    {
        Unknown = 0,

        Ascii = 1,

        Utf7 = 2,

        Utf8 = 3,

        Utf16LE = 4,

        Utf16BE = 5,

        Utf32LE = 6,

        Utf32BE = 7
    }
}
