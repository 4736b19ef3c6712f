namespace PriraTor.Connectors.Shared.Core.Environment;

/// <summary>
///     Specifies different sizing methods for a byte count to be expressed in as a string.
/// </summary>
internal enum ByteFormats
{
    /// <summary>
    ///     Automatically chooses the most appropriate order of magnitude for the value
    /// </summary>
    Auto,

    /// <summary>
    ///     Bytes (1B)
    /// </summary>
    Bytes,
  
    /// <summary>
    ///     Kilobytes (1024B)
    /// </summary>
    Kilobytes,

    /// <summary>
    ///     Megabytes (1024K)
    /// </summary>
    Megabytes,

    /// <summary>
    ///     Gigabytes (1024M)
    /// </summary>
    Gigabytes,

    /// <summary>
    ///     Terabytes (1024G)
    /// </summary>
    Terabytes,
}

/// <summary>
///     Provides definitions for byte-multipliers used as SI prefixes
/// </summary>
internal static class ByteSizes
{
    /// <summary>
    ///     Number of bytes representative as a one kilobyte
    /// </summary>
    public const long Kilo = 1024;

    /// <summary>
    ///     Number of bytes representative as a one megabyte
    /// </summary>
    public const long Mega = 1048576;

    /// <summary>
    ///     Number of bytes representative as a one gigabyte
    /// </summary>
    public const long Giga = 1073741824;

    /// <summary>
    ///     Number of bytes representative as a one terabyte
    /// </summary>
    public const long Tera = 1099511627776;
}
