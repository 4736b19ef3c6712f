/*
 * Names the units a byte count can be shown in, with binary multipliers of 1024.
 */
namespace PriraTor.Connectors.Shared.Core.Environment;

enum ByteFormats
{
    Auto,
    Bytes,
    Kilobytes,
    Megabytes,
    Gigabytes,
    Terabytes
}

static class ByteSizes
{
    public const long Kilo = 1024;
    public const long Mega = 1024 * 1024;
    public const long Giga = 1024 * 1024 * 1024;
    /// <summary>
    /// The L suffix makes this long arithmetic: 1024^4 is 1,099,511,627,776, past the int range,
    /// while Giga's 1,073,741,824 still fits in int.
    /// </summary>
    public const long Tera = 1024L * 1024L * 1024L * 1024L;
}
