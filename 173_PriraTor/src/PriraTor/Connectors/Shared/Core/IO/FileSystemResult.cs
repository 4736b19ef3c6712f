/*
 * Outcome codes for file operations, with explicit values; 0 means Success and 99 covers unknown
 * errors.
 */
namespace PriraTor.Connectors.Shared.Core.IO;

enum FileSystemResult
{
    Success = 0,
    FileNotFound = 1,
    DirectoryNotFound = 2,
    PathTooLong = 3,
    Unauthorised = 4,
    DiskFull = 5,
    InUse = 6,
    IllegalCharacters = 7,
    UserMappedFile = 8,
    UnknownError = 99,
}
