/*
 * Outcome codes for file system operations: zero means success, small values name specific
 * failures, and 99 covers unknown errors.
 */
namespace PriraTor.Connectors.Shared.Core.IO;

internal enum FileSystemResult
{
    Success=0,
    FileNotFound=1,
    DirectoryNotFound=2,
    PathTooLong=3,
    Unauthorised=4,
    DiskFull=5,
    InUse=6,
    IllegalCharacters=7,
    UserMappedFile=8,
    UnknownError=99
}
