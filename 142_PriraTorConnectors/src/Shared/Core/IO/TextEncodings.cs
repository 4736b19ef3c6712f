using System.Text;

namespace PriraTor.Connectors.Shared.Core.IO
{
	internal enum TextEncodings
	{
		/// <summary>
		/// Unknown means no encoding was detected.
		/// </summary>
		Unknown,
		Ascii,		// ANSI
		Utf7,		// ANSI
		Utf8,		// ANSI
		Utf16LE,	// Little Endian: UTF16 with header 0xFF 0xFE
		Utf16BE,	// Big Endian: UTF16 with header 0xFE 0xFF
		Utf32LE,	// Little Endian: UTF32 with header 0xFF 0xFE 0x00 0x00
		Utf32BE,	// Big Endian: UTF32 with header 0x00 0x00 0xFE 0xFF
	}
}
