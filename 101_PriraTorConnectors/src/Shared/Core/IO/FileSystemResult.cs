namespace PriraTor.Connectors.Shared.Core.IO
{
    /// <summary>
    /// UnknownError is fixed at 99 so that new results can be added before it without moving its
    /// value.
    /// </summary>
    internal enum FileSystemResult
    {
        /// <summary>The file system is ok.</summary>
        Success,

        /// <summary>The file was not found.</summary>
        FileNotFound,

        /// <summary>The directory was not found.</summary>
        DirectoryNotFound,

        /// <summary>Path is too long.</summary>
        PathTooLong,

        /// <summary>Unauthorised access.</summary>
        Unauthorised,

        /// <summary>Disk is full.</summary>
        DiskFull,

        /// <summary>File is in use.</summary>
        InUse,

        /// <summary>File path contains illegal characters.</summary>
        IllegalCharacters,

        /// <summary>IO error occurred. The path may be mapped to a network drive, but the current user may not have access to it.</summary>
        UserMappedFile,

        /// <summary>Unknown error.</summary>
        UnknownError = 99
    }
}
