namespace PriraTor.Connectors.Shared.Core.Environment;

/// <summary>
/// Defines byte size formatting options
/// </summary>
internal enum ByteFormats
{
    /// <summary>
    /// Pick the byte size unit automatically
    /// </summary>
    Auto = 0,

    /// <summary>
    /// Return byte size
    /// </summary>
    Bytes = 1,

    /// <summary>
    /// Return byte size in kilobytes
    /// </summary>
    Kilobytes = 2,

    /// <summary>
    /// Return byte size in megabytes
    /// </summary>
    Megabytes = 3,

    /// <summary>
    /// Return byte size in gigabytes
    /// </summary>
    Gigabytes = 4,

    /// <summary>
    /// Return byte size in terabytes. 
    /// </summary>
    Terabytes = 5
}
