/*
 * Units for showing a byte count, plus an Auto option.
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
