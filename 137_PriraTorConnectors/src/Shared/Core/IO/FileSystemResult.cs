/*
 * Result codes for file operations, numbered from zero.
 */
namespace PriraTor.Connectors.Shared.Core.IO;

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
  UserMappedFile, // Streaming
  /// <summary>
  /// Pinned at 99, so it keeps its value if members are added above.
  /// </summary>
  UnknownError = 99
}
