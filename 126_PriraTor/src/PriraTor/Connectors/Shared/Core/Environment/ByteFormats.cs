/*
 * Units for formatting a byte count; Auto is 0, the default.
 */
namespace PriraTor.Connectors.Shared.Core.Environment;
internal enum ByteFormats {
  Auto,
  Bytes,
  Kilobytes,
  Megabytes,
  Gigabytes,
  Terabytes
}
