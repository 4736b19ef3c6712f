/*
 * Lists the units a byte count can be shown in, plus Auto.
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
