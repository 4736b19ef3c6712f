namespace PriraTor.Connectors.Shared.Core.IO;

/// <summary>
///     Describes the list of possible file encodings
/// </summary>
internal enum TextEncodings
{
    /// <summary>
    /// Unknown is zero, so a default-initialised value reads as Unknown.
    /// </summary>
    Unknown = 0,
    Ascii,
    Utf7,
    Utf8,
    Utf16LE,
    Utf16BE,
    Utf32LE,
    Utf32BE
}
