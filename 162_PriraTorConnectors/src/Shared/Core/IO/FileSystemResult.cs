/*
 * Outcome codes for file operations: Success is 0, and UnknownError is fixed at 99.
 */
namespace PriraTor.Connectors.Shared.Core.IO
{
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
}
