using System;

namespace PriraTor.Environment
{
	public static class ByteFormatter
	{
		public static string FormatValue(long bytes, ByteFormats format_type = ByteFormats.Auto, string small_format_specification = "#,##0", string large_format_specification = "#,##0.0")
		{
			// Each unit is picked only when the count is strictly above that unit, so exactly 1024
			// bytes shows as "1,024 bytes".
			if (format_type == ByteFormats.Auto)
			{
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
					// Integer division truncates before formatting, so 1536 bytes shows as "1 KB".
					return (bytes / 1024L).ToString(small_format_specification) + " KB";
				case ByteFormats.Megabytes:
					// The quotient is already a whole number, so the decimal format always shows
					// ".0", and 1.5 MB shows as "1.0 MB".
					return (bytes / (1024L * 1024)).ToString(large_format_specification) + " MB";
				case ByteFormats.Gigabytes:
					return (bytes / (1024L * 1024 * 1024)).ToString(large_format_specification) + " GB";
				case ByteFormats.Terabytes:
					return (bytes / (1024L * 1024 * 1024 * 1024)).ToString(large_format_specification) + " TB";
				default:
					return bytes.ToString(small_format_specification) + " bytes";
			}
		}
	}
}
