/*
 * Outcome codes for file-system operations; members count up from Success = 0, while UnknownError
 * is fixed at 99.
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
