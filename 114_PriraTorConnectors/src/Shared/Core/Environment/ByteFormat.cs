namespace PriraTor.Connectors.Shared.Core.Environment
{
    /// <summary>
    /// Byte formatting to the <see cref="ByteSizes"/> constants, as a string representation
    /// </summary>
    internal enum ByteFormats
    {
        /// <summary>
        /// Auto picks a unit from the size; the other values force one unit.
        /// </summary>
        Auto = 0,
        Bytes,
        Kilobytes,
        Megabytes,
        Gigabytes,
        Terabytes
    }

    /// <summary>
    /// Kilobyte, Megabyte, Gigabyte and Terabyte convert helpers
    /// </summary>
    internal static class ByteSizes
    {
        /// <summary>
        /// Binary multiples: Mega is 1,048,576 and Tera is 1,099,511,627,776, which still fits in a
        /// long.
        /// </summary>
        public const long Kilo = 1024L;
        public const long Mega = 1024L * 1024L;
        public const long Giga = 1024L * 1024L * 1024L;
        public const long Tera = 1024L * 1024L * 1024L * 1024L;
    }
}
