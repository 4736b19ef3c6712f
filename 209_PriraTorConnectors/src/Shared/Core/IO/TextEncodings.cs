namespace PriraTor.Connectors.Shared.Core.IO
{
	/// <summary>
	/// Used to specify a non-default encoding for text files.
	/// </summary>
	internal enum TextEncodings
	{
		/// <summary>
		/// Unkown encoding; make the system guess
		/// </summary>
		Unknown,

		/// <summary>
		/// American (7-bit) standard
		/// </summary>
		Ascii,

		/// <summary>
		/// 7-bit Unicode
		/// </summary>
		Utf7,

		/// <summary>
		/// 8-bit Unicode
		/// </summary>
		Utf8,

		/// <summary>
		/// Least significant byte first
		/// </summary>
		Utf16LE,

		/// <summary>
		/// Most significant byte first
		/// </summary>
		Utf16BE,

		/// <summary>
		/// Least significant byte first
		/// </summary>
		Utf32LE,

		/// <summary>
		/// Most significant byte first
		/// </summary>
		Utf32BE
		}
}
