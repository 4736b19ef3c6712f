/*
 * Checks that a file-sourced upload points at an existing index file. It shows a validating
 * status, and on failure it clears the status and warns the user with a message that tells an
 * empty path apart from a missing file. Any upload whose SourceType is not File gets false without
 * a status or a warning.
 */
using PriraTor.Configuration.Models;
using System.IO;

namespace PriraTor.Uploads.Validation;

public static class FileValidation
{
    public static bool IsValid(UploadConfiguration upload, string index_file_path, IUploadEvents events_handler)
    {
        if (upload.SourceType == UploadSources.File)
        {
            events_handler.SetStatus("Validating import options...");

            if (File.Exists(index_file_path))
            {
                return true;
            }

            events_handler.SetStatus(string.Empty);

            if (string.IsNullOrEmpty(index_file_path))
            {
                events_handler.NotifyUserOfWarning("You must select an index file to import.", "No Index File Selected");
            }
            else
            {
                events_handler.NotifyUserOfWarning($"'{index_file_path}' does not exist. Please select an existing index file to import.", "Index File Not Found");
            }
        }

        // Failure and non-file uploads both end here with false.
        return false;
    }
}
