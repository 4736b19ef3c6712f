namespace PriraTor.Connectors.Shared.Core.IO;

/// <summary>
/// Contains values that represent the result of a file system operation
/// </summary>
internal enum FileSystemResult {
    /// <summary>
    /// Operation succeeded
    /// </summary>
    Success,

    /// <summary>
    /// The file wasn't found
    /// </summary>
    FileNotFound,

    /// <summary>
    /// The directory wasn't found
    /// </summary>
    DirectoryNotFound,

    /// <summary>
    /// The path is too long
    /// </summary>
    PathTooLong,

    /// <summary>
    /// Access is denied/unauthorised
    /// </summary>
    Unauthorised,

    /// <summary>
    /// The disk is out of space
    /// </summary>
    DiskFull,

    /// <summary>
    /// The file is in use by another process
    /// </summary>
    InUse,

    /// <summary>
    /// The path provided contains illegal characters
    /// </summary>
    IllegalCharacters,

    /// <summary>
    /// The file or directory location is a redirected system or user folder
    /// </summary>
    UserMappedFile,

    /// <summary>
    /// An unknown error occurred
    /// </summary>
    UnknownError = 99
}
