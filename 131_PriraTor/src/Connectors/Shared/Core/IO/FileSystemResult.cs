/*
 * File system result codes count up from Success = 0, except UnknownError, which is fixed at 99.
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
