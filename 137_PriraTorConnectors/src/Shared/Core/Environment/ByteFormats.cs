namespace PriraTor.Connectors.Shared.Core.Environment;

/// <summary>
/// The units used to format a byte size
/// </summary>
internal enum ByteFormats
{
  /// <summary>
  /// Auto leaves the unit to the formatter, the others force one unit.
  /// </summary>
  Auto,
  Bytes,
  Kilobytes,
  Megabytes,
  Gigabytes,
  Terabytes
}
