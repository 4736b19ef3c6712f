namespace PriraTor.Connectors.Shared.Core.Environment;

/// <summary>
/// Contains constants to represent an information technology byte size (based on 1024 bytes per kilobyte, not 1000 as per SI)
/// </summary>
internal static class ByteSizes
{
  /// <summary>
  /// The number of bytes in a Kilobyte: 1,024 bytes
  /// </summary>
  public const long Kilo = 1024L;
  
  /// <summary>
  /// The number of bytes in a Megabyte: 1,048,576 bytes
  /// </summary>
  public const long Mega = Kilo * 1024L;
  
  /// <summary>
  /// The number of bytes in a Gigabyte: 1,073,741,824 bytes
  /// </summary>
  public const long Giga = Mega * 1024L;
  
  /// <summary>
  /// The number of bytes in a Terabyte: 1,099,511,627,776 bytes
  /// </summary>
  public const long Tera = Giga * 1024L;
}
