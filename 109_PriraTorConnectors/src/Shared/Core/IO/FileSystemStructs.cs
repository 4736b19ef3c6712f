using PriraTor.Connectors.Shared.Core.Csv;
using PriraTor.Connectors.Shared.Core.Csv.Delimiters;
using PriraTor.Connectors.Shared.Core.Environment;
using System.IO;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.IO;

/// <summary>File system return statuses</summary>
internal enum FileSystemResult
{
    /// <summary>
    /// Success is 0, so a default-initialised value reads as success.
    /// </summary>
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
    /// Pinned to 99 so values added after InUse and the others never collide with the unknown-error
    /// code.
    /// </summary>
    UnknownError = 99,
}

/// <summary>Encoding methods for persisting file contents</summary>
internal enum TextEncodings
{
    /// <summary>Encoding is not documented, or is not recognised</summary>
    Unknown,
    
    /// <summary>ASCII encoding</summary>
    Ascii,
    
    /// <summary>Unicode UTF-7 encoding</summary>
    Utf7,
    
    /// <summary>Unicode UTF-8 encoding</summary>
    Utf8,
    
    /// <summary>Unicode UTF-16 little-endian encoding</summary>
    Utf16LE,
    
    /// <summary>Unicode UTF-16 big-endian encoding</summary>
    Utf16BE,
    
    /// <summary>Unicode UTF-32 little-endian encoding</summary>
    Utf32LE,
    
    /// <summary>Unicode UTF-32 big-endian encoding</summary>
    Utf32BE,
}
