namespace PriraTor.Connectors.Shared.Core.IO;

/// <summary>
/// Text encodings that are recognised within files
/// </summary>
internal enum TextEncodings
{
  /// <summary>
  /// Unknown comes first, so a default value means no encoding was found.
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
