/*
 * Outcome codes for file operations. UnknownError is pinned at 99, while the others count up from
 * 0.
 */
namespace PriraTor.Connectors.Shared.Core.IO;

internal enum FileSystemResult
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
