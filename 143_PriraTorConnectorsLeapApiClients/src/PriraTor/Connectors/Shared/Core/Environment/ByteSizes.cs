/*
 * Lists byte units for formatting and their binary multiples, each 1,024 times the previous one,
 * so Mega is 1,024 × 1,024.
 */
namespace PriraTor.Connectors.Shared.Core.Environment {
	internal enum ByteFormats { Auto, Bytes, Kilobytes, Megabytes, Gigabytes, Terabytes }

	internal static class ByteSizes {
		public const long Kilo = 1_024;
		public const long Mega = 1_048_576;
		public const long Giga = 1_073_741_824;
		public const long Tera = 1_099_511_627_776;
	}
}
