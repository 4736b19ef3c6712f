// ReSharper disable InconsistentNaming

namespace PriraTor.Connectors.Shared.Core.IO
{
    internal enum TextEncodings
    {
        /// <summary>
        /// Unknown takes the value 0, so a default or uninitialised value reads as Unknown.
        /// </summary>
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
