/*
 * Creates a missing folder and reports Created once it exists. If creation throws, the error
 * depends on whether FileSystemUtil.FindExistingPartialPath finds any existing part of the path.
 */
using PriraTor.Core.Abstractions;
using FluentResults;
using PriraTor.Core.IO;

namespace PriraTor.Desktop.IO
{
    internal class CreateMissingFolderAction : IMissingFolderAction
    {
        public static CreateMissingFolderAction Instance { get; } = new CreateMissingFolderAction();

        public Result<FolderCreationResult> Handled(string folder_path, string path_type)
        {
            var error_message = string.Empty;
            try
            {
                Directory.CreateDirectory(folder_path);

                // CreateDirectory does not throw for a folder that already exists, so the Exists
                // check is what confirms success.
                return Directory.Exists(folder_path)
                    ? FolderCreationResult.Created
                    : Result.Fail($"Error: Unable to create {path_type} \"{folder_path}\"");
            }
            catch (Exception ex)
            {
                error_message = " - " + ex.Message;
            }

            // A non-empty partial path selects the create-failure message with the exception text;
            // an empty or null one reports the path as invalid.
            return !string.IsNullOrEmpty(FileSystemUtil.FindExistingPartialPath(folder_path))
                ? Result.Fail($"Error: Unable to create {path_type} \"{folder_path}\"{error_message}")
                : Result.Fail($"Invalid {path_type} \"{folder_path}\"");
        }
    }
}
