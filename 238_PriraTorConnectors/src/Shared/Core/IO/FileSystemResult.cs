/*
 * Result codes for file system operations, with Success at zero and UnknownError set apart at 99.
 */
using System.ComponentModel.Design;

namespace PriraTor.Connectors.Shared.Core.IO
{
    /// <summary>
    /// Defines file system results.
    /// </summary>
    internal enum FileSystemResult
    {
        Success = 0,
        FileNotFound,
        DirectoryNotFound,
        PathTooLong,
        Unauthorised,
        DiskFull,
        InUse,
        IllegalCharacters,
        UserMappedFile,
        UnknownError = 99,
    }
}
