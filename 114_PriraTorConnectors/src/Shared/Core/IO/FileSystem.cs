using System.Security.AccessControl;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.IO
{
    /// <summary>
    /// file system operation result code
    /// </summary>
    internal enum FileSystemResult
    {
        Success = 0,
        FileNotFound = 1,
        DirectoryNotFound = 2,
        PathTooLong = 3,
        Unauthorised = 4,
        DiskFull = 5,
        InUse = 6,
        IllegalCharacters = 7,
        UserMappedFile = 8,

        /// <summary>
        /// Kept apart from the numbered codes so new specific codes can be added below it.
        /// </summary>
        UnknownError = 99
    }

    /// <summary>
    /// list of text file encodings
    /// </summary>
    internal enum TextEncodings
    {
        /// <summary>
        /// Unknown is 0, so a default value means the encoding was not determined.
        /// </summary>
        Unknown = 0,
        Ascii,
        Utf7,
        Utf8,
        Utf16LE,
        Utf16BE,
        Utf32LE,
        Utf32BE
    }
}
