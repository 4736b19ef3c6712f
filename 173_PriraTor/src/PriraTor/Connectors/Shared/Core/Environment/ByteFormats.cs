/*
 * Units for expressing a byte count, from bytes to terabytes, plus Auto.
 */
namespace PriraTor.Connectors.Shared.Core.Environment;

enum ByteFormats
{
    Auto,
    Bytes,
    Kilobytes,
    Megabytes,
    Gigabytes,
    Terabytes,
}
