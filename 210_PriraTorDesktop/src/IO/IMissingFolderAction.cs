/*
 * A contract for reacting to a missing folder, reporting in a Result whether it was created,
 * skipped or cancelled.
 */
using FluentResults;

namespace PriraTor.Desktop.IO
{
  internal enum FolderCreationResult
  {
    Cancelled,
    Created,
    Skipped
  }

  internal interface IMissingFolderAction
  {
    Result<FolderCreationResult> Handled(string folder_path, string path_type);
  }
}
