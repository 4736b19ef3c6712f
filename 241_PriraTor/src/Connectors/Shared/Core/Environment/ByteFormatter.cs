/*
 * Turns a byte count into a short readable string, either in a unit the caller chooses or, in Auto
 * mode, in the largest binary unit the count exceeds. The number is formatted with a .NET custom
 * format string, and a unit suffix is appended.
 */
using System;

namespace PriraTor.Connectors.Shared.Core.Environment;

internal static class ByteFormatter
{
    public static string FormatValue(long bytes, ByteFormats format_type = ByteFormats.Auto,
        string small_format_specification = "#,##0", string large_format_specification = "#,##0.0")
    {
        if (format_type == ByteFormats.Auto)
        {
            // The thresholds use strict greater-than, so exactly 1024 bytes stays as '1,024 bytes'
            // and exactly 1048576 is shown in KB.
            if (bytes > 1099511627776L) format_type = ByteFormats.Terabytes;
            else if (bytes > 1073741824L) format_type = ByteFormats.Gigabytes;
            else if (bytes > 1048576L) format_type = ByteFormats.Megabytes;
            else if (bytes > 1024L) format_type = ByteFormats.Kilobytes;
            else format_type = ByteFormats.Bytes;
        }
        switch (format_type)
        {
            // Kilobytes use integer division with the small format, so 1536 bytes gives '1 KB'.
            // Larger units divide as double, so 1572864 bytes gives '1.5 MB'.
            case ByteFormats.Kilobytes: return (bytes / 1024L).ToString(small_format_specification) + " KB";
            case ByteFormats.Megabytes: return ((double)bytes / 1048576L).ToString(large_format_specification) + " MB";
            case ByteFormats.Gigabytes: return ((double)bytes / 1073741824L).ToString(large_format_specification) + " GB";
            case ByteFormats.Terabytes: return ((double)bytes / 1099511627776L).ToString(large_format_specification) + " TB";
            case ByteFormats.Bytes:
            default: return (bytes).ToString(small_format_specification) + " bytes";
        }
    }
}
