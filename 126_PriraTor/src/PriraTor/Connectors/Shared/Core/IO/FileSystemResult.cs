/*
 * File operation outcomes; UnknownError is fixed at 99, the others count from 0.
 */
namespace PriraTor.Connectors.Shared.Core.IO;
internal enum FileSystemResult {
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
