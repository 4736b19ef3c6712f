namespace PriraTor.Connectors.Shared.Core.Environment;

/// <summary>
///     Describes the possible ByteFormats
/// </summary>
/// <remarks>
///     The byte format is 1024 = KB, 1048576 = MB, 1073741824 = GB
/// </remarks>
internal enum ByteFormats
{
    /// <summary>
    /// Auto is zero, so a default-initialised value reads as Auto. The other units follow in
    /// ascending size.
    /// </summary>
    Auto = 0,
    Bytes,
    Kilobytes,
    Megabytes,
    Gigabytes,
    Terabytes
}
