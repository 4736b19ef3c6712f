/*
 * Moves the files a job has produced in its output directory into the commit folder, and can run a
 * configured command for each image file. Execute works in order: check that commit is enabled,
 * resolve the output directory, ask before overwriting, then move each file under a progress
 * display and report counts. False means the commit was aborted or failed; true covers success,
 * nothing to commit and the user declining to overwrite. With OutputCommitDontCreateImages set,
 * files stay where they are and only the command runs on them.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.IO;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using PriraTor.Collections.Extensions;

namespace PriraTor.Desktop.Jobs;

internal class CommitFilesAction {

    internal static bool Execute(AppContext app_context, JobConfiguration job, IItemProgressFactory item_progress_factory, IWin32Window owner, ILogger logger) {

        var nbr_of_files_committed = 0;

        try {

            // Commit runs only when enabled and there is either a commit folder or the no-images
            // mode, which needs no folder; otherwise nothing happens and the method returns true.
            if (job.OutputCommitDocument && (!string.IsNullOrEmpty(job.OutputCommitFolder) || job.OutputCommitDontCreateImages)) {

                if (!job.OutputCommitDontCreateImages) {
                    _ = DirectoryUtil.Create(job.OutputCommitFolder!, logger);
                }

                // The job's default output directory is expanded or defaulted by JobDefaultValues,
                // then its job placeholders are replaced; only files directly in that directory
                // are taken, not subfolders.
                var outDir = JobUtil.JobPlaceholderReplacer(job, app_context, logger).Replace(new JobDefaultValues(app_context).ExpandOutputDirectoryOrDefault(job.DefOutputDirectory)!);

                var files = Directory.EnumerateFiles(outDir).ToList();
                if (files.Count == 0) {
                    _ = LoggingNotification.LogInformationAndShowUser($"There are no files ready to commit for job '{job.Name}'", "Nothing to commit");
                    return true;
                }

                if (!job.OutputCommitDontCreateImages) {

                    // Collects commit-folder paths that a move would replace: image files always,
                    // other files only when index versioning is off, since versioned files get a
                    // new name. Example: with VersionCommitedIndexes true, index.txt is left out
                    // even if it already exists in the commit folder.
                    var overwrite = files.Where((p) => ImageTypeConverter.FromExtension(Path.GetExtension(p)) != PriraTorFileType.Unknown || !job.VersionCommitedIndexes)
                        .Select((p) => PathUtil.Combine(job.OutputCommitFolder!, Path.GetFileName(p)))
                        .Where((p) => File.Exists(p))
                        .ToList();

                    if (overwrite.Count > 0) {
                        // Answering No cancels the whole commit before any file is moved, yet
                        // still returns true.
                        if (MessageBox.Show("Overwrite the following file(s) already in the commit directory?\n" + string.Join(", ", overwrite.SurroundWithQuotes("\"")), "Overwrite Existing Files?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) {
                            return true;
                        }
                    }

                }

                var nbr_of_images = 0;
                var nbr_of_other_files = 0;

                using (var progress = item_progress_factory.CreateItemProgress(null, "Commit Files ... Please Wait", files.Count)) {
                    foreach (var file in files) {
                        var type = ImageTypeConverter.FromExtension(Path.GetExtension(file));

                        // A file that vanished since enumeration is skipped, but it is still
                        // counted below by its extension.
                        if (File.Exists(file)) {

                            string filename;

                            if (job.OutputCommitDontCreateImages) {
                                filename = file;
                            } else {

                                filename = PathUtil.Combine(job.OutputCommitFolder!, Path.GetFileName(file));

                                // For non-image files with versioning on, the returned versioned
                                // path replaces filename, so the command and the counts refer to
                                // the real destination; all other files overwrite the target.
                                if (type == PriraTorFileType.Unknown && job.VersionCommitedIndexes) {
                                    filename = FileSystemUtil.MoveFileUsingVersioning(file, filename, logger);
                                } else {
                                    FileSystemUtil.MoveFileOver(file, filename, logger);
                                }

                            }

                            // The command runs only for image files and only when a command line
                            // is configured.
                            if (type != PriraTorFileType.Unknown && !string.IsNullOrWhiteSpace(job.OutputCommitCommandLine)) {

                                var commandLine = job.OutputCommitCommandLine;

                                // A prompted name replaces <<CFN>> case-insensitively; cancelling
                                // or entering blank text aborts with false, leaving files from
                                // earlier iterations already moved.
                                if (job.OutputCommitPromptForFilename) {
                                    var promptedMetaTextBoxValue = string.Empty;
                                    if (InputBox_Dialog.InputBox("Prompt For Commit Filename", "Enter the filename", ref promptedMetaTextBoxValue, owner) == DialogResult.OK && !string.IsNullOrWhiteSpace(promptedMetaTextBoxValue)) {
                                        commandLine = commandLine.Replace("<<CFN>>", promptedMetaTextBoxValue.Trim(), StringComparison.CurrentCultureIgnoreCase);
                                    } else {
                                        _ = progress.Complete("Commit aborted");
                                        _ = LoggingNotification.LogWarningAndShowUser("Commit aborted, requires a valid filename", "Commit Aborted");
                                        return false;
                                    }
                                } else if (commandLine.Contains("<<")) {
                                    commandLine = commandLine.Replace("<<CFN>>", filename, StringComparison.CurrentCultureIgnoreCase);
                                }

                                if (commandLine.Contains("<<")) {
                                    commandLine = commandLine.Replace("<<FILE>>", filename, StringComparison.CurrentCultureIgnoreCase);
                                }

                                // A failed command stops the commit with false; after a successful
                                // one the output directory is created again so it still exists for
                                // the rest of the run.
                                if (!string.IsNullOrEmpty(commandLine)) {
                                    logger.LogInformation("Run Commit Command Line - " + commandLine);
                                    if (WindowsProcessUtil.ExecuteCommandAndWait(commandLine, WindowStates.Minimized, logger).IsFailed) {
                                        _ = progress.Complete("Failed to run commit command");
                                        _ = LoggingNotification.LogWarningAndShowUser($"Failed to run commit command {commandLine}", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                                        return false;
                                    }
                                    _ = DirectoryUtil.Create(outDir, logger);
                                }

                            }
                        }

                        if (type == PriraTorFileType.Unknown) {
                            ++nbr_of_other_files;
                        } else {
                            ++nbr_of_images;
                        }

                        // The running total drives the progress bar; after the loop it equals
                        // files.Count, skipped files included.
                        nbr_of_files_committed = nbr_of_images + nbr_of_other_files;
                        progress.StatusValue = nbr_of_files_committed;

                    }

                    _ = progress.Complete(progress.StatusMessage);
                }

                var summary = $"{nbr_of_images} document(s) were committed, {nbr_of_other_files} other file(s) were committed.";
                logger.LogInformation(summary);

                // The summary box is shown only when files went to a commit folder and no command
                // was configured.
                if (!job.OutputCommitDontCreateImages && string.IsNullOrEmpty(job.OutputCommitCommandLine)) {
                    _ = MessageBox.Show(summary, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

            }

            return true;

        } catch (Exception ex) {
            logger.LogError("{ex}", ex);
            _ = LoggingNotification.LogErrorAndShowUser($"Commit for job '{job.Name}' failed with error {ex.Message}", "Error during commit");
            return false;
        }

    }

}
