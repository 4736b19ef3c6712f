/*
 * Byte count units from bytes to terabytes, plus an Auto option.
 */
namespace PriraTor.Connectors.Shared.Core.Environment;

internal enum ByteFormats
{
    Auto,
    Bytes,
    Kilobytes,
    Megabytes,
    Gigabytes,
    Terabytes
}
