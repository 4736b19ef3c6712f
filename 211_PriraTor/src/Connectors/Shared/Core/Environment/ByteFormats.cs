/*
 * Units for showing byte counts; Auto is first and so the default zero value.
 */
namespace PriraTor.Connectors.Shared.Core.Environment {
	internal enum ByteFormats {
		Auto,
		Bytes,
		Kilobytes,
		Megabytes,
		Gigabytes,
		Terabytes
	}
}
