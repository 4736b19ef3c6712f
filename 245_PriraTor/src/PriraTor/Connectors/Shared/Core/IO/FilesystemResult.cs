/*
 * Outcomes of a file system operation; UnknownError is fixed at 99, and the others count up from
 * Success at 0.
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
