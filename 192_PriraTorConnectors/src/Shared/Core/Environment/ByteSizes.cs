namespace PriraTor.Connectors.Shared.Core.Environment
{
    /// <summary>
    /// Contains the number of bytes
    /// </summary>
    internal static class ByteSizes
    {
        /// <summary>
        /// The number of bytes in a kilobyte
        /// </summary>
        public const long Kilo = 1024L;

        /// <summary>
        /// The number of bytes in a megabyte
        /// </summary>
        public const long Mega = Kilo * 1024L;

        /// <summary>
        /// The number of bytes in a gigabyte
        /// </summary>
        public const long Giga = Mega * 1024L;

        /// <summary>
        /// The number of bytes in a terabyte
        /// </summary>
        public const long Tera = Giga * 1024L;
    }
}
