/*
 * Result codes for file system operations, with UnknownError fixed at 99, and a list of text
 * encodings including byte order variants.
 */
namespace PriraTor.Connectors.Shared.Core.IO;

enum FileSystemResult
{
    Success,
    FileNotFound,
    DirectoryNotFound,
    PathTooLong,
    Unauthorised,
    DiskFull,
    InUse,
    IllegalCharacters,
    UserMappedFile,
    UnknownError = 99
}

enum TextEncodings
{
    Unknown,
    Ascii,
    Utf7,
    Utf8,
    Utf16LE,
    Utf16BE,
    Utf32LE,
    Utf32BE
}
