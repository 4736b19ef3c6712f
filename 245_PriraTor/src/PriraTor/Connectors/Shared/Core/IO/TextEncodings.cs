namespace PriraTor.Connectors.Shared.Core.IO
{
    // The text encodings that are handled by the common connectors
    internal enum TextEncodings
    {
        // Not known
        Unknown,
        // 7-bit encoding
        Ascii,
        // UniCode Transformation Format 7-bit
        Utf7,
        // UniCode Transformation Format 8-bit
        Utf8,
        // UniCode Transformation Format 16-bit Little Endian
        Utf16LE,
        // UniCode Transformation Format 16-bit Big Endian
        Utf16BE,
        // UniCode Transformation Format 32-bit Little Endian
        Utf32LE,
        // UniCode Transformation Format 32-bit Big Endian
        Utf32BE
    }
}
