/*
 * Byte size units, and their binary multipliers: each unit is 1024 times the previous one, so Mega
 * is 1,048,576.
 */
namespace PriraTor.Connectors.Shared.Core.Environment
{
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
        public const long Mega = Kilo * Kilo;
        public const long Giga = Kilo * Mega;
        public const long Tera = Kilo * Giga;
    }
}
