/*
 * Byte size units and their binary multipliers, each 1024 times the one before.
 */
using System;

namespace PriraTor.Connectors.Shared.Core.Environment
{
	/// <summary>
	/// Defines the available byte formats.
	/// </summary>
	internal enum ByteFormats
	{
		Auto,
		Bytes,
		Kilobytes,
		Megabytes,
		Gigabytes,
		Terabytes,
	}

	internal static class ByteSizes
	{
		public const long Kilo = 1024;
		public const long Mega = 1024 * 1024;
		public const long Giga = 1024 * 1024 * 1024;
		/// <summary>
		/// The long cast comes first so the product is computed in 64 bits, because 1024^4
		/// overflows int.
		/// </summary>
		public const long Tera = (long)1024 * 1024 * 1024 * 1024;
	}
}
