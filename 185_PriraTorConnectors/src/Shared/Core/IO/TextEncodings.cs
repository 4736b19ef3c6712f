/*
 * Names text encodings, with separate little- and big-endian forms; Unknown is the default zero
 * value.
 */
namespace PriraTor.Connectors.Shared.Core.IO
{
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
}
