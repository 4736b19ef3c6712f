namespace PriraTor.Connectors.Shared.Core.IO;

/// <summary>
/// Defines supported text encoding types
/// </summary>
internal enum TextEncodings
{
	/// <summary>
	/// Unknown is 0, the default value of this enum.
	/// </summary>
	Unknown = 0,
	Ascii = 1,
	Utf7 = 2,
	Utf8 = 3,
	Utf16LE = 4,
	Utf16BE = 5,
	Utf32LE = 6,
	Utf32BE = 7
}
