/*
 * Copies a list of source-to-target file mappings, creating each target's folder first and
 * stopping at the first failure. Failures are reported as a bool rather than thrown: a failed
 * directory creation or copy logs a warning and returns false, and any exception is logged and
 * also returns false.
 */
using PriraTor.IO.Windows;
using PriraTor;
using PriraTor.Core.IO;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Output
{
    public class AdditionFilesOutput
    {
        private readonly ILogger _logger;

        public AdditionFilesOutput(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// A null or empty list counts as success. Mappings are processed in list order, so files
        /// copied before a later failure stay in place.
        /// </summary>
        public bool OutputAdditionalFiles(List<Mapping<string, string>> additional_files)
        {
            try
            {
                if ((additional_files != null) && (additional_files.Count > 0))
                {
                    foreach (var additional_file in additional_files)
                    {
                        // The folder is taken from the target path itself, so each mapping's
                        // Target must be a full file path and not a folder.
                        string target_folder = Path.GetDirectoryName(additional_file.Target);

                        var newDir = DirectoryUtil.Create(target_folder, _logger);
                        if (newDir != FileSystemResult.Success)
                        {
          _logger.LogWarning("Failed to create target directory '{target_folder:l}'", target_folder);
                            return false; // failed to create directory
                        }

                        _logger.LogInformation($"Copying additional file '{additional_file.Source}' to '{additional_file.Target}'");

                        var additional_file_result = FileSystemUtil.CopyFileOver(additional_file.Source, additional_file.Target, _logger);
                        if (additional_file_result != FileSystemResult.Success)
                        {
                            _logger.LogWarning("Copy additional file failed");
                            return false; // failed to create output file
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }
    }
}
