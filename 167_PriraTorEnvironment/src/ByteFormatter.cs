/*
 * Turns a byte count into a readable string with a unit suffix. FormatValue passes Decimal and
 * Binary requests to FormatScaled, which finds the unit by dividing repeatedly. For Auto it picks
 * a fixed unit from 1024-based thresholds and formats the quotient. Whole bytes and kilobytes use
 * the small format and larger units the large one.
 */
using System;

namespace PriraTor.Environment
{
	public static class ByteFormatter
	{
		public static string FormatValue(long bytes, ByteFormats format_type = ByteFormats.Auto, string small_format_specification = "#,##0", string large_format_specification = "#,##0.0")
		{
			if (format_type == ByteFormats.Decimal || format_type == ByteFormats.Binary)
			{
				return FormatScaled(bytes, format_type, small_format_specification, large_format_specification);
			}
			if (format_type == ByteFormats.Auto)
			{
				// The thresholds are strict, so exactly 1024 bytes stays "1,024 bytes" and 1025
				// becomes "1 KB". Zero and negative counts fall through to plain bytes.
				if (bytes > 1024L * 1024 * 1024 * 1024)
				{
					format_type = ByteFormats.Terabytes;
				}
				else if (bytes > 1024L * 1024 * 1024)
				{
					format_type = ByteFormats.Gigabytes;
				}
				else if (bytes > 1024L * 1024)
				{
					format_type = ByteFormats.Megabytes;
				}
				else if (bytes > 1024)
				{
					format_type = ByteFormats.Kilobytes;
				}
				else
				{
					format_type = ByteFormats.Bytes;
				}
			}
			switch (format_type)
			{
				case ByteFormats.Kilobytes:
					// Integer division truncates here, so 2047 bytes shows as "1 KB".
					return (bytes / 1024L).ToString(small_format_specification) + " KB";
				case ByteFormats.Megabytes:
					// The quotient keeps its fraction for the decimal format, so 1.5 MB shows as
					// "1.5 MB".
					return (bytes / (1024.0 * 1024)).ToString(large_format_specification) + " MB";
				case ByteFormats.Gigabytes:
					return (bytes / (1024.0 * 1024 * 1024)).ToString(large_format_specification) + " GB";
				case ByteFormats.Terabytes:
					return (bytes / (1024.0 * 1024 * 1024 * 1024)).ToString(large_format_specification) + " TB";
				default:
					return bytes.ToString(small_format_specification) + " bytes";
			}
		}

		/// <summary>
		/// Kilobytes take the small format and larger units the large one, as in FormatValue; the
		/// value is not truncated, so 1,500,000 bytes gives "1.5 MB" or "1.4 MiB".
		/// </summary>
		private static string FormatScaled(long bytes, ByteFormats format_type, string small_format_specification, string large_format_specification)
		{
			var step = format_type == ByteFormats.Decimal ? 1000d : 1024d;
			var units = format_type == ByteFormats.Decimal ? new[] { "KB", "MB", "GB", "TB" } : new[] { "KiB", "MiB", "GiB", "TiB" };
			double value = bytes;
			var unit = -1;
			// The unit index stops at the last entry, so counts beyond the terabyte range stay in
			// TB or TiB. Math.Abs lets negative counts scale as well.
			while (Math.Abs(value) >= step && unit < units.Length - 1)
			{
				value /= step;
				unit++;
			}
			if (unit < 0)
			{
				return bytes.ToString(small_format_specification) + " bytes";
			}
			return value.ToString(unit == 0 ? small_format_specification : large_format_specification) + " " + units[unit];
		}
	}
}
