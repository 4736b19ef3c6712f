/*
 * Lists size units, with binary multipliers that each grow 1024 times over the previous one.
 */
using System;

namespace PriraTor.Connectors.Shared.Core.Environment;

internal enum ByteFormats
{
    Auto,
    Bytes,
    Kilobytes,
    Megabytes,
    Gigabytes,
    Terabytes
}

internal static class ByteSizes
{
    public const long Kilo = 1024;
    /// <summary>
    /// Mega is 1,048,576, and Tera, at 1024^4, still fits in a long.
    /// </summary>
    public const long Mega = Kilo * 1024;
    public const long Giga = Mega * 1024;
    public const long Tera = Giga * 1024;
}
