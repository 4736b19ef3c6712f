// PriraTor.IO: the project's own file-system helper library, not among the shipped parts. Its copy under
// 137_PriraTorConnectors/src/Shared/Core/IO is joined here as a public library, holding only what callers use.
namespace PriraTor.IO;

public enum FileSystemResult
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
  /// The file is locked by another process.
  /// </summary>
  FileLocked,
  // Names the Windows move and batch code use for the results above.
  Locked = FileLocked,
  FileInUse = InUse,
  DriveFull = DiskFull,
  FileNotFoundInSource = FileNotFound,
  /// <summary>
  /// UnknownError is set to 99 so that new specific results can fit in below it without changing
  /// its value.
  /// </summary>
  UnknownError = 99,
  // Names Core (110) uses; new members (an alias where the name means a member above).
  Cancelled = 100,
  FileDoesNotExist = FileNotFound,
  FolderDoesNotExist = DirectoryNotFound,
  InuseError = InUse,
  MutexAndSharingViolation = 104,
  OK = Success,
  Ok = Success,
  Okay = Success,
  PartialFailure = 108,
  UnknownFileCopyError = 109,
  // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
  FileNotExists = FileNotFound,
  NoFilesExist = 110,
  // DirectoryUtil.Create's result when the folder is there afterwards (made now or already).
  DirectoryCreated = Success,
}
