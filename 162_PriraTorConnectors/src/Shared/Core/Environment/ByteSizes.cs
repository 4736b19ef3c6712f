/*
 * Binary multiples held as longs: Giga is 1,073,741,824 and Tera is 1,099,511,627,776.
 */
namespace PriraTor.Connectors.Shared.Core.Environment
{
    internal static class ByteSizes
    {
        public const long Kilo = 1024;
        public const long Mega = 1024 * Kilo;
        public const long Giga = 1024 * Mega;
        public const long Tera = 1024L * Giga;
    }
}
