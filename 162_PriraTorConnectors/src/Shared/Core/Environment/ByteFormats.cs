/*
 * Unit choices for showing byte counts, with Auto as the first value.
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
        Terabytes,
    }
}
