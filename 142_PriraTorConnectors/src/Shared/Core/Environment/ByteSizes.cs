/*
 * Binary byte-unit sizes, each one 1024 times the one before it.
 */
namespace PriraTor.Connectors.Shared.Core.Environment
{
	internal static class ByteSizes
	{
		public const long Kilo = (long)(1 << 10);
		public const long Mega = (long)(1 << 20);
		public const long Giga = (long)(1 << 30);
		public const long Tera = (long)(1L << 40);
	}

}
