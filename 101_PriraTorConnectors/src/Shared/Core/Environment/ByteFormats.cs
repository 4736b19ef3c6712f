namespace PriraTor.Connectors.Shared.Core.Environment
{
    internal enum ByteFormats
    {
        /// <summary>
        /// Auto format.
        /// </summary>
        Auto,

        /// <summary>
        /// Formatted as Bytes.
        /// </summary>
        Bytes,

        /// <summary>
        /// Formatted as Kilobytes.
        /// </summary>
        Kilobytes,

        /// <summary>
        /// Formatted as Megabytes.
        /// </summary>
        Megabytes,

        /// <summary>
        /// Formatted as Gigabytes.
        /// </summary>
        Gigabytes,

        /// <summary>
        /// Formatted as Terabytes.
        /// </summary>
        Terabytes
    }

    internal static class ByteSizes
    {
        // Byte-sizes are in binary units.
        public const long Kilo = 1024;
        public const long Mega = Kilo * 1024;
        public const long Giga = Mega * 1024;
        /// <summary>
        /// Tera is 1,099,511,627,776, which only fits because these constants are typed as long.
        /// </summary>
        public const long Tera = Giga * 1024;
    }
}
