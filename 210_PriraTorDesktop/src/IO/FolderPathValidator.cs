/*
 * Validates a folder path. Blank paths fail, and a path with a '<<' placeholder is cut back to its
 * parent before checking. Paths with forbidden characters fail and existing folders pass. Missing
 * folders go to the given IMissingFolderAction, whose failures are shown to the user; a Cancelled
 * choice becomes a failed result.
 */
using PriraTor.Desktop.Logging;
using PriraTor.Core.IO;
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Abstractions;
using System.Text.RegularExpressions;

namespace PriraTor.Desktop.IO
{
    internal class FolderPathValidator
    {
        private readonly ILogger _logger;

        public FolderPathValidator(PriraTor.Core.Common.AppContext app_context, ILogger logger)
        {
            _logger = logger;
        }

        public FluentResults.Result IsValid(string folder_path, string path_type, IMissingFolderAction missing_folder_action)
        {
            if (string.IsNullOrEmpty(folder_path))
            {
                return FluentResults.Result.Fail(path_type + " must not be blank.");
            }

            if (folder_path.Contains("<<"))
            {
                // Drops the segment holding '<<' and everything after it, so C:\Out\<<date>>\x
                // becomes C:\Out, while <<root>>\x becomes empty.
                var partial_path = Regex.Replace(folder_path, @"\\+[^\\]*<<.*$|<<.*$", string.Empty);

                if (string.IsNullOrEmpty(partial_path))
                {
                    _logger.LogWarning("Unable to validate the '{path_type}' '{folder_path}' due to a placeholder value", path_type, folder_path);
                    // With nothing left to check, the path is accepted.
                    return FluentResults.Result.Ok();
                }

                _logger.LogWarning("Unable to validate the full path '{folder_path}' due to a placeholder value attempting to validate the parent path '{partial_path}'", folder_path, partial_path);
                folder_path = partial_path;
            }

            // Backslash and colon are not in this set, so drive-letter Windows paths pass; a
            // forward slash fails.
            if (Regex.IsMatch(folder_path, @"[<>/\*""\|\?]"))
            {
                return FluentResults.Result.Fail($"Error: {path_type} \"{folder_path}\" is invalid as it contains at least one of the following characters \"< > / * \" | ?\"");
            }

            if (System.IO.Directory.Exists(folder_path))
            {
                return FluentResults.Result.Ok();
            }

            var result = missing_folder_action.Handled(folder_path, path_type);

            if (result.IsFailed)
            {
                PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser(result.Errors.First().Message, ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
            }

            // A successful Cancelled result is turned into a failure, while Skipped and Created
            // stay successes.
            if (result.IsSuccess && result.Value == FolderCreationResult.Cancelled)
            {
                return FluentResults.Result.Fail("User Cancelled");
            }

            return result.ToResult();
        }
    }
}
