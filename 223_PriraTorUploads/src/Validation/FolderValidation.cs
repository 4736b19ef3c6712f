/*
 * Checks that a folder-sourced upload points at an existing index folder. It shows a validating
 * status, and on failure it clears the status and warns the user with a message that tells an
 * empty path apart from a missing directory. Any upload whose SourceType is not Folder gets false
 * without a status or a warning.
 */
using PriraTor.Configuration.Models;
using System.IO;

namespace PriraTor.Uploads.Validation;

public static class FolderValidation
{
    public static bool IsValid(UploadConfiguration upload, string index_folder_path, IUploadEvents events_handler)
    {
        if (upload.SourceType == UploadSources.Folder)
        {
            events_handler.SetStatus("Validating import options...");

            if (Directory.Exists(index_folder_path))
            {
                return true;
            }

            events_handler.SetStatus(string.Empty);

            if (string.IsNullOrEmpty(index_folder_path))
            {
                events_handler.NotifyUserOfWarning("You must select an index folder to import from.", "No index source folder selected");
            }
            else
            {
                events_handler.NotifyUserOfWarning($"Directory '{index_folder_path}' does not exist. Please select an existing index source folder to import from.", "Index source folder not found");
            }
        }

        // Failure and non-folder uploads both end here with false.
        return false;
    }
}
