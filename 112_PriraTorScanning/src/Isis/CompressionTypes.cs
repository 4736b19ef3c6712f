namespace PriraTor.Scanning.Isis;

/// <summary>
/// Identifies the current compression method on the specified side of the image.
/// </summary>
internal enum CompressionTypes  : int
{
	/// <summary>
	/// Uncompressed Data
	/// </summary>
	Uncompressed = 1,
	TAGV_COMPRESSION_NONE = Uncompressed,

	/// <summary>
	/// Run Length Encoding
	/// </summary>
	Rle = 2,

	/// <summary>
	/// CCITT GROUP 3 1985 (132 lines per inch)
	/// </summary>
	Group3 = 3,

	/// <summary>
	/// CCITT GROUP 4
	/// </summary>
	Group4 = 4,

	/// <summary>
	/// Lempel Ziv &amp; Welch
	/// </summary>
	Lzw = 5,

	/// <summary>
	/// Jpeg Technical Note #2
	/// </summary>
	Jpeg = 6,
	TAGV_COMPRESSION_JPEG = Jpeg,

	/// <summary>
	/// Run Length Encoded for Windows
	/// </summary>
	RleW = 0x8003,

	/// <summary>
	/// Macintosh RLE
	/// </summary>
	PackBits = 0x8005,

	/// <summary>
	/// jBig
	/// </summary>
	Jbig = 0x8765,

	/// <summary>
	/// PCX Run length Encoding
	/// </summary>
	Pcx = 0xC350,

	/// <summary>
	/// Delta Row Compression (proprietary algorithm currently in use only by TWAIN manufacturers)
	/// </summary>
	_4Byte = 0xC351,

	/// <summary>
	/// JBIG compressed B&amp;W file
	/// </summary>
	Gif = 0xC355,

	/// <summary>
	/// Acusoft proprietary compressed file format
	/// </summary>
	Bmp = 0xC356
}
