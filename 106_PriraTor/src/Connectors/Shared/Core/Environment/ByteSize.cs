/*
 * Byte display formats plus binary unit sizes, each step multiplying by 1024, so Mega is 1,048,576
 * and Tera is 1024 to the fourth power.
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
        public const long Kilo = 1024L;
        public const long Mega = Kilo * Kilo;
        public const long Giga = Kilo * Mega;
        public const long Tera = Kilo * Giga;
    }
}
