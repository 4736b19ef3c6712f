using System.Text;

namespace PriraTor.Connectors.Shared.Core.IO
{
	/// <summary>
	/// Defines the available text encodings.
	/// </summary>
	internal enum TextEncodings
	{
		/// <summary>
		/// Unknown is first, so it is the default value of this enum.
		/// </summary>
		Unknown,
		Ascii,
		Utf7,
		Utf8,
		Utf16LE,
		Utf16BE,
		Utf32LE,
		Utf32BE,
	}
}
