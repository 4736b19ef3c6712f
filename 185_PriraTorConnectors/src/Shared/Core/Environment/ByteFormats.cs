/*
 * Units for expressing byte counts; Auto is the zero value and so the default.
 */
namespace PriraTor.Connectors.Shared.Core.Environment
{
	internal enum ByteFormats
	{
		Auto,
		Bytes,
		Kilobytes,
		Megabytes,
		Gigabytes,
		Terabytes
	}
}
