/*
 * Binary byte-size multipliers as longs, each 1024 times the one before.
 */
namespace PriraTor.Connectors.Shared.Core.Environment
{
	internal static class ByteSizes
	{
		public const long Kilo = 1024L;

		public const long Mega = 1048576L;

		public const long Giga = 1073741824L;

		public const long Tera = 1099511627776L;
		}
}
