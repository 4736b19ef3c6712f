namespace PriraTor.Connectors.Shared.Core.IO;

/// <summary>
///     Describes the result of a File System operation
/// </summary>
internal enum FileSystemResult
{
    /// <summary>
    ///     The operation succeeded
    /// </summary>
    Success = 0,

    /// <summary>
    ///     The file was not found
    /// </summary>
    FileNotFound,

    /// <summary>
    ///     The directory was not found
    /// </summary>
    DirectoryNotFound,

    /// <summary>
    ///     The file path was too long
    /// </summary>
    PathTooLong,

    /// <summary>
    ///     The system was denied the requested access to the file
    /// </summary>
    Unauthorised,

    /// <summary>
    ///     The disk was full
    /// </summary>
    DiskFull,

    /// <summary>
    ///     The file was in use by another process
    /// </summary>
    InUse,

    /// <summary>
    ///     The specified parameter included illegal characters (such as in filenames or paths).
    /// </summary>
    IllegalCharacters,

    /// <summary>
    ///     The opened file was opened as a user mapped file
    /// </summary>
    UserMappedFile,

    /// <summary>
    ///     An unknown error occurred
    /// </summary>
    UnknownError = 99
}
