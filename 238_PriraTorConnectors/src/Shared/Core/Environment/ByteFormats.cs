namespace PriraTor.Connectors.Shared.Core.Environment
{
    /// <summary>
    /// Defines display byte formats.
    /// </summary>
    internal enum ByteFormats
    {
        /// <summary>
        /// Automatically selects the most appropriate format, ganing allowance for GB
        /// </summary>
        Auto = 0,
        /// <summary>
        /// Explicit formats follow Auto in increasing size order, so each is one step above the
        /// previous.
        /// </summary>
        Bytes,
        Kilobytes,
        Megabytes,
        Gigabytes,
        Terabytes,
    }

    internal static class ByteSizes
    {
        /// <summary>
        /// Binary multiples: Mega is 1024 * 1024 = 1048576 and Tera is 1024^4 = 1099511627776,
        /// which still fits in a long.
        /// </summary>
        public const long Kilo = 1024;
        public const long Mega = 1024 * Kilo;
        public const long Giga = 1024 * Mega;
        public const long Tera = 1024 * Giga;
    }
}
