/*
 * Helpers for job settings. They check a job's input and output folders after placeholder
 * replacement and report the first invalid one as a failed Result with a user-facing message. They
 * also pick the document source a job should start with, based on its flags, its scan profiles and
 * the licence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Desktop.IO;
using PriraTor.Placeholders;
using FluentResults;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Common
{
    internal static class ScanImportUtil
    {
        internal static Result JobFoldersAreValid(AppContext app_context, string input_folder_path, bool input_folder_required, string output_folder_path, MissingFolderActionFactory action_factory, PlaceholderReplacer placeholder_replacer, ILogger logger)
        {
            try
            {
                var path_validator = new FolderPathValidator(app_context, logger);
                var default_values = new JobDefaultValues(app_context);

                // A non-default input folder gets a prompting missing-folder action, while the
                // default folder is handled silently.
                IMissingFolderAction action = (input_folder_path != default_values.InputDirectory)
                    ? action_factory.CreatePrompt()
                    : action_factory.CreateSilent();

                // The input folder is checked only when required, and it is checked first; if it
                // fails, the output folder is never examined. The output check uses an
                // IgnoreMissingFolderAction rather than the action chosen above.
                if (!input_folder_required || IsPathValid(input_folder_path, "Input Directory", placeholder_replacer, path_validator, action))
                {
                    if (!IsPathValid(output_folder_path, "Output Directory", placeholder_replacer, path_validator, new IgnoreMissingFolderAction()))
                    {
                        // Both messages quote the path as entered, before placeholder replacement.
                        return Result.Fail("Warning: The job output folder is not valid. You need to choose a valid path on the Output tab before the settings can be saved.\r\n\r\nCurrent setting is '" + output_folder_path + "'");
                    }
                }
                else
                {
                    return Result.Fail("Warning: The job import folder is not valid. You need to choose a valid path on the Import tab before the settings can be saved.\r\n\r\nCurrent setting is '" + input_folder_path + "'");
                }

                return Result.Ok();
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                // An exception becomes a failed Result that carries it, through FluentResults'
                // implicit conversion from an error.
                return new ExceptionalError(ex);
            }
        }

        /// <summary>
        /// Placeholders are expanded first, so the validator sees the resolved path, and only the
        /// success flag of its result is kept.
        /// </summary>
        public static bool IsPathValid(string folder_path, string path_type, PlaceholderReplacer placeholder_replacer, FolderPathValidator path_validator, IMissingFolderAction action)
        {
            folder_path = placeholder_replacer.Replace(folder_path);
            return path_validator.IsValid(folder_path: folder_path, path_type: path_type, missing_folder_action: action).IsSuccess;
        }

        /// <summary>
        /// The order is scanner, then import file, then input queue, otherwise None, which is also
        /// returned for an unknown job or any exception. Scanner needs scanning enabled, a real
        /// scanner in some profile and a scanning licence. It still yields to import when import is
        /// enabled with ImportFromEdrms set, so such a job returns ImportFile.
        /// </summary>
        internal static DocumentSources GetJobDefaultSource(string job_name, AppContext app_context, ILogger logger)
        {
            try
            {
                var job = app_context.AppConfig.Jobs.ItemOrNullByName(job_name);
                if (job != null)
                {
                    if (job.EnableScannerProcessing && JobHasScannerDefined(job.ScanProfiles) && app_context.License.LicensedForScanning)
                    {
                        if (!(job.EnableImportFileProcessing && job.ImportFromEdrms))
                        {
                            return DocumentSources.Scanner;
                        }
                    }

                    if (job.EnableImportFileProcessing)
                    {
                        return DocumentSources.ImportFile;
                    }

                    if (job.EnableInputQueuePolling)
                    {
                        return DocumentSources.InputQueue;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

            return DocumentSources.None;
        }

        /// <summary>
        /// True when any profile names a scanner other than NONE, compared case-insensitively; a
        /// null name counts as a scanner, and an empty list gives false.
        /// </summary>
        private static bool JobHasScannerDefined(List<ScanProfileConfiguration> profiles)
        {
            return profiles.Any(profile => !string.Equals(profile.Scanner, "NONE", StringComparison.CurrentCultureIgnoreCase));
        }

    }


    /// <summary>
    /// Pairs a display name with the value it stands for.
    /// </summary>
    internal class ValueBackedComboBoxItem<T>
    {
        public string Name { get; }
        public T Value { get; }

        public ValueBackedComboBoxItem(string name, T value)
        {
            Name = name;
            Value = value;
        }
    }
}
