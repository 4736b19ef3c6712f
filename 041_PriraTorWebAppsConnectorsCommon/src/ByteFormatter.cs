/*
 * Turns a byte count into a readable string with a unit suffix. The unit is either the one the
 * caller asks for or, with Auto, one picked from the size. FormatValue first settles Auto on a
 * concrete unit using the binary thresholds in ByteSizes. It then divides by that unit's size and
 * formats the result with one of two numeric patterns: the small one for bytes and kilobytes, the
 * large one for megabytes and above.
 */
using System;

namespace PriraTor.WebApps.Connectors.Common
{
    public enum ByteFormats
    {
        Auto,
        Bytes,
        Kilobytes,
        Megabytes,
        Gigabytes,
        Terabytes
    }

    public static class ByteSizes
    {
        /// <summary>
        /// Binary multiples: each constant is 1024 times the one before it.
        /// </summary>
        public const long Kilo = 1024L;
        public const long Mega = 1048576L;
        public const long Giga = 1073741824L;
        public const long Tera = 1099511627776L;
    }

    public static class ByteFormatter
    {
        /// <summary>
        /// Formats the value.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="format_type">Type of the format.</param>
        /// <param name="small_format_specification">The small format specification.</param>
        /// <param name="large_format_specification">The large format specification.</param>
        /// <returns></returns>
        public static string FormatValue(long bytes, ByteFormats format_type = ByteFormats.Auto, string small_format_specification = "#,##0", string large_format_specification = "#,##0.0")
        {
            if (format_type == ByteFormats.Auto)
            {
                // Thresholds are inclusive, so exactly 1024 stays in bytes ("1,024 bytes") while
                // 1025 becomes kilobytes, and exactly 1048576 is still shown in kilobytes.
                if (bytes <= ByteSizes.Mega)
                {
                    // Zero and negative counts are never above Kilo, so they always fall through
                    // to plain bytes.
                    format_type = bytes > ByteSizes.Kilo ? ByteFormats.Kilobytes : ByteFormats.Bytes;
                }
                else
                {
                    if (bytes <= ByteSizes.Giga)
                        format_type = ByteFormats.Megabytes;
                    else if (bytes <= ByteSizes.Tera)
                        format_type = ByteFormats.Gigabytes;
                    else
                        format_type = ByteFormats.Terabytes;
                }
            }

            // With the default patterns, 1600 bytes gives 1600 / 1024 = 1.5625 shown as "2 KB",
            // and 5242880 gives exactly 5 shown as "5.0 MB".
            switch (format_type)
            {
                case ByteFormats.Kilobytes:
                    return ((double)bytes / ByteSizes.Kilo).ToString(small_format_specification) + " KB";
                case ByteFormats.Megabytes:
                    return ((double)bytes / ByteSizes.Mega).ToString(large_format_specification) + " MB";
                case ByteFormats.Gigabytes:
                    return ((double)bytes / ByteSizes.Giga).ToString(large_format_specification) + " GB";
                case ByteFormats.Terabytes:
                    return ((double)bytes / ByteSizes.Tera).ToString(large_format_specification) + " TB";
                default:
                    // Bytes lands here, as does any enum value without its own case, and it
                    // formats the raw count with no division.
                    return bytes.ToString(small_format_specification) + " bytes";
            }
        }
    }
}
