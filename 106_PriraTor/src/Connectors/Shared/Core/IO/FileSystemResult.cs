// ReSharper disable InconsistentNaming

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
        /// <summary>
        /// UnknownError is fixed at 99, apart from the implicit run from Success at 0 up to
        /// UserMappedFile at 8.
        /// </summary>
        UnknownError = 99
    }
}
