namespace PriraTor.Connectors.Shared.Core.IO;

/// <summary>
/// Common file I/O results
/// </summary>
internal enum FileSystemResult
{
    /// <summary>
    /// Success
    /// </summary>
    Success = 0,

    /// <summary>
    /// File not found (i.e. parent directory exists!)
    /// </summary>
    FileNotFound = 1,

    /// <summary>
    /// Directory path not found
    /// </summary>
    DirectoryNotFound = 2,

    /// <summary>
    /// Path too long
    /// </summary>
    PathTooLong = 3,

    /// <summary>
    /// Unauthorised
    /// </summary>
    Unauthorised = 4,

    /// <summary>
    /// Disk full or no space left on device
    /// </summary>
    DiskFull = 5,

    /// <summary>
    /// In use or shared
    /// </summary>
    InUse = 6,

    /// <summary>
    /// File path contains illegal characters
    /// </summary>
    IllegalCharacters = 7,

    /// <summary>
    /// Path is a network mapped drive but the target network resource is unreachable, e.g. Z: maps \\server.domain.local\Documents but that target server isn't responding so the
    /// dialog window can't be populated
    /// </summary>
    UserMappedFile = 8,

    /// <summary>
    /// Unknown error
    /// </summary>
    UnknownError = 99
}

/// <summary>
/// Supported text encodings
/// </summary>
internal enum TextEncodings
{
    /// <summary>
    /// Unknown Encoding Format
    /// </summary>
    Unknown,

    /// <summary>
    /// Ascii Encoding Format
    /// </summary>
    Ascii,

    /// <summary>
    /// 7-bit Unicode Transformation Format, U+0000 to U+007F.
    /// </summary>
    Utf7,

    /// <summary>
    /// 8-bit Unicode Transformation Format, U+0000 to U+10FFFF
    /// </summary>
    Utf8,

    /// <summary>
    /// 16-bit Unicode Transformation Format
    /// </summary>
    Utf16LE,

    /// <summary>
    /// Big endian Unicode Transformation Format
    /// </summary>
    Utf16BE,

    /// <summary>
    /// 32-bit Unicode Transformation Format
    /// </summary>
    Utf32LE,

    /// <summary>
    /// 32-bit Unicode Transformation Format
    /// </summary>
    Utf32BE
}
