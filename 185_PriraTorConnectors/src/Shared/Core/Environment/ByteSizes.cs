/*
 * Binary multipliers, each 1024 times the last, so Mega is 1,048,576 and Tera is
 * 1,099,511,627,776, which needs long.
 */
namespace PriraTor.Connectors.Shared.Core.Environment
{
	internal static class ByteSizes
	{
		public const long Kilo = 1024;
		public const long Mega = Kilo * Kilo;
		public const long Giga = Kilo * Mega;
		public const long Tera = Kilo * Giga;
	}
}
