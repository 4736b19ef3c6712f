namespace PriraTor.Connectors.Shared.Core.IO;

/// <summary>
/// This is not a complete list - see https://msdn.microsoft.com/en-us/library/windows/desktop/dd317756(v=vs.85).aspx
/// </summary>
internal enum TextEncodings {


  /// <summary>
  /// Unknown is member zero, so an unset value reads as Unknown rather than as a real encoding. The
  /// members have implicit values, so reordering them changes any stored numbers.
  /// </summary>
  Unknown,
  /// <summary>
  /// Same as .NET Encoding.ASCII.
  /// </summary>
  Ascii,


  /// <summary>
  /// Same as .NET Encoding.UTF7.
  /// </summary>
  Utf7,


  /// <summary>
  /// Same as .NET Encoding.UTF8.
  /// </summary>
  Utf8,


  /// <summary>
  /// Same as .NET Encoding.Unicode - sometimes called UTF16LE (Little Endian)
  /// </summary>
  Utf16LE,


  /// <summary>
  /// Same as .NET Encoding.BigEndianUnicode - sometimes called UTF16BE (Big Endian)
  /// </summary>
  Utf16BE,


  /// <summary>
  /// Same as .NET Encoding.UTF32 - sometimes called UTF32LE (Little Endian)
  /// </summary>
  Utf32LE,


  /// <summary>
  /// There is no corresponding .NET Encoding.
  /// </summary>
  Utf32BE
}
