/*
 * Byte-count display units plus binary size constants, each 1024 times the previous: Mega = 1024 ×
 * 1024 = 1048576.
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
        Terabytes,
    }

    internal static class ByteSizes
    {
        public const long Kilo = 1024L;
        public const long Mega = 1048576L;
        public const long Giga = 1073741824L;
        public const long Tera = 1099511627776L;
    }
}
