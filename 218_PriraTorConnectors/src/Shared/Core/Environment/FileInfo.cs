/*
 * Byte-size constants in powers of 1024, and the units, with Auto scaling, for formatting a byte
 * count.
 */
namespace PriraTor.Connectors.Shared.Core.Environment;

/// <summary>
/// Byte size constants
/// </summary>
internal static class ByteSizes
{
	public const long Kilo = 1024;
	/// <summary>
	/// 1024 × 1024; Giga and Tera each multiply by 1024 again.
	/// </summary>
	public const long Mega = 1048576;
	public const long Giga = 1073741824;
	public const long Tera = 1099511627776;
}

/// <summary>
/// Formats for returning the byte size
/// </summary>
internal enum ByteFormats
{
	/// <summary>
	/// Check for size and auto-scale
	/// </summary>
	Auto,
	Bytes,
	Kilobytes,
	Megabytes,
	Gigabytes,
	Terabytes
}
