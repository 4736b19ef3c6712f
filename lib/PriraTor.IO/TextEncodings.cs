// PriraTor.IO: the project's own file-system helper library, not among the shipped parts. Its copy under
// 137_PriraTorConnectors/src/Shared/Core/IO is joined here as a public library, holding only what callers use.
namespace PriraTor.IO;

/// <summary>
/// Text encodings that are recognised within files
/// </summary>
public enum TextEncodings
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
