namespace PriraTor.Connectors.Shared.Core.Environment
{
    // useful constant sizes.
    internal static class ByteSizes
    {
        // Computers use powers of 1024
        public const long Kilo = 1024L;
        /// <summary>
        /// Each step is 1024 times the last, e.g. Mega = 1024 * 1024.
        /// </summary>
        public const long Mega = 1048576L;
        public const long Giga = 1073741824L;
        public const long Tera = 1099511627776L;
    }
}
