/*
 * Releases a batch's files back to where they came from. It either moves the remaining original
 * files to their source locations, or renders the batch's pages to a TIF beside the first
 * releasable source, optionally moving the primary input document's companion files with it.
 * GetSourceReleaseLocation supplies release locations, resolving integration sources against the
 * job's input folder. Each move is followed by a best-effort reset of inherited file permissions.
 * If a target file already exists the user is asked whether to overwrite it, and a declined prompt
 * or a cancelled dialog returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

using PriraTor.Core.Common;
using PriraTor.Core.IO;
using PriraTor.Core.Documents;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Desktop.Jobs.Documents;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Documents;
using PriraTor.IO;
using PriraTor.IO.Windows;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal class ReleaseBatch
    {
        private readonly ILogger _logger;

        public ReleaseBatch(ILogger logger)
        {
            _logger = logger;
        }
        
        /// <summary>
        /// Moves each file to its release location, creating the folder first. File.Move throws if
        /// the target already exists, which stops the loop with earlier files already moved. A
        /// failed permission reset is only logged at debug level, and the original creation date is
        /// restored when it is known.
        /// </summary>
        public void AsRemainingOriginalDocuments(SourceFile[] files_to_release, JobContext job_context, AppContext app_context)
        {
            _logger.LogInformation("Releasing batch original documents " + string.Join(", ", files_to_release.Select(f => "'" + f.SourceDetails.SourceLocation + "'")));

            foreach (var file in files_to_release)
            {
                var fileFullPath = GetSourceReleaseLocation(job_context, app_context, file.SourceDetails, _logger);
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fileFullPath));
                var resetInheritedFilePermissions = new ResetInheritedFilePermissions(fileFullPath);
                System.IO.File.Move(file.CurrentLocation, fileFullPath);
                try
                {
                    resetInheritedFilePermissions.Execute();
                }
                catch (Exception exception)
                {
                    _logger.LogDebug("Failed to reset inherited permissions on moved file '" + resetInheritedFilePermissions.FilePath + "' - " + exception.Message);
                }
                if (file.CreatedDate.HasValue)
                {
                    FileSystemUtil.SetFileCreationDateTime(fileFullPath, file.CreatedDate.Value, _logger);
                }
            }
        }

        /// <summary>
        /// Renders the batch to the TIF target and moves companion files to matching names; the
        /// first mapping is the TIF and the rest are companions. If any target exists, the user
        /// must agree to overwrite all of them, otherwise nothing is written. Returns true only
        /// when rendering succeeds.
        /// </summary>
        public bool AsTifWithAnyCompanionFiles(JobContext job_context, AppContext app_context, Microsoft.Extensions.Logging.ILogger logger)
        {
            var mappings = DetermineUniqueReleasePathMappings(job_context, app_context, logger);
            // The mapping list always holds at least the TIF entry, so First() cannot fail here.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(mappings.First().Target));
                
            var existingFiles= mappings
                .Select(m => m.Target)
                .Where(f => System.IO.File.Exists(f))
                .ToArray();

            if (existingFiles.Any())
            {
                var plural = existingFiles.Length > 1 ? "s" : string.Empty;
                if (MessageBox.Show("Overwrite the following file" + plural + "?\n\t" + string.Join("\n\t", existingFiles), "Overwrite Existing File" + plural + "?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    _logger.LogInformation("User requested overwriting " + string.Join(", ", existingFiles.Select(f => "'" + f + "'")));
                }
                else
                {
                    return false;
                }
            }

            _logger.LogInformation("Releasing batch as TIF to " + string.Join(", ", mappings.Select(m => "'" + m.Target + "'")));

            // The && short-circuits, so a failed render leaves the companion files where they are.
            return RenderBatchToTif(job_context, mappings.First().Target)
                   && ReleaseCompanionFiles(mappings.Skip(1).ToArray(), existingFiles);
        }
        
        /// <summary>
        /// Offers the derived TIF path in a Save As dialog and renders there. The user's folder and
        /// file name are kept but the extension is reset to the derived one, so typing "a.png"
        /// still writes "a.tif".
        /// </summary>
        public bool AsTifWithPromptForFileName(JobContext job_context, AppContext app_context, Microsoft.Extensions.Logging.ILogger logger)
        {
            var releaseFilePath = DetermineUniqueTifReleasePath(job_context, app_context, logger);
            var directory = System.IO.Path.GetDirectoryName(releaseFilePath);
            Directory.CreateDirectory(directory);
                        
            using (var fileDialog = new OIFileDialog(FileDialogTypes.SaveAs, false))
            {
                fileDialog.FilePath = System.IO.Path.GetFileName(releaseFilePath);
                fileDialog.DirectoryPath = directory;
                fileDialog.AddFileType("TIFF Images", "*.tif");
                fileDialog.Title = "Release Batch to Image";

                if (fileDialog.ShowDialog(job_context.MainWindowHandle) != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }
                
                // preserve the original extension, we just want to use fileDialog.FilePath to let us know what the user chose
                releaseFilePath = System.IO.Path.ChangeExtension(fileDialog.FilePath, System.IO.Path.GetExtension(releaseFilePath));
            }
                                
            if (System.IO.File.Exists(releaseFilePath))
            {
                if (MessageBox.Show("Overwrite the following file?\n\t" + releaseFilePath, "Overwrite Existing File?", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return false;
                }
                _logger.LogInformation("User requested overwriting '" + releaseFilePath + "'");
            }
            _logger.LogInformation("Releasing batch as TIF to '" + releaseFilePath + "'");

            return RenderBatchToTif(job_context, releaseFilePath);
        }
        
        private bool RenderBatchToTif(JobContext job_context, string tif_release_file_path)
        {
            // Progress is sized by page count, and the renderer receives the page references in
            // batch order.
            var pageReferences = job_context.BatchContext.Batch.Pages().Select(p => p.PageReference).ToArray();

            using (var progress = job_context.ItemProgressFactory.CreateItemProgress("Releasing to TIF", " ", pageReferences.Length))
            {
                if (PageExportToTiffManager.RenderTiffUsingJobSettings(tif_release_file_path, job_context.Job, pageReferences, _logger))
                {
                    progress.Complete("TIF Released");
                    return true;
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("Failed to render TIF. Unable to continue.", ApplicationInstance.ApplicationInfo.ApplicationName + " - Render Failed");
                    progress.Complete("Render failed");
                    return false;
                }
            }
        }

        private bool ReleaseCompanionFiles(IList<Mapping<string,string>> release_files_mapping, string[] existing_files)
        {
            // Existing files at companion destinations are deleted first because File.Move does
            // not overwrite; the TIF target is not in this list.
            FileUtil.SafeDeleteFiles(existing_files.Intersect(release_files_mapping.Select(m => m.Target)), new LoggedSafeFileDeleter(_logger));
            release_files_mapping.ToList().ForEach(m => ReleaseCompanionFile(m.Source, m.Target));
            // Always returns true; a failing move throws instead of returning false.
            return true;
        }
        
        private void ReleaseCompanionFile(string source, string destination)
        {
            var resetInheritedFilePermissions = new ResetInheritedFilePermissions(destination);
            System.IO.File.Move(source, destination);
            try
            {
                resetInheritedFilePermissions.Execute();
            }
            catch (Exception exception)
            {
                _logger.LogDebug("Failed to reset inherited permissions on moved file '" + resetInheritedFilePermissions.FilePath + "' - " + exception.Message);
            }
        }
        
        /// <summary>
        /// Builds the TIF target plus one target per companion, sharing the TIF's base name and
        /// keeping the companion's source extension; for example, C:\in\Scan.tif with companion
        /// doc.xml gives C:\in\Scan.xml. The TIF mapping has a null source because it is rendered,
        /// not moved. All targets are versioned together and written back by index, which relies on
        /// the generator returning paths in input order.
        /// </summary>
        private List<Mapping<string, string>> DetermineUniqueReleasePathMappings(JobContext job_context, AppContext app_context, Microsoft.Extensions.Logging.ILogger logger)
        {
            var tifReleasePath = DetermineUniqueTifReleasePath(job_context, app_context, logger);

            var mappings = new List<Mapping<string, string>> {new Mapping<string, string>(null, tifReleasePath)};
            
            if (job_context.BatchContext.Batch.PrimaryInputDocument?.CompanionFiles?.Any() == true)
            {
                mappings.AddRange(job_context.BatchContext.Batch.PrimaryInputDocument.CompanionFiles.Select(f =>
                    new Mapping<string, string>(f.CurrentLocation, System.IO.Path.ChangeExtension(tifReleasePath, System.IO.Path.GetExtension(f.SourceDetails.SourceLocation)))));
            }

            var uniqueReleasePaths = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePaths(mappings.Select(m => m.Target)).ToArray();

            for (var i = 0; i < mappings.Count; i++)
            {
                mappings[i].Target = uniqueReleasePaths[i];
            }
            return mappings;
        }

        private static string DetermineUniqueTifReleasePath(JobContext job_context, AppContext app_context, Microsoft.Extensions.Logging.ILogger logger)
        {
            // The first page whose source file can be released decides the folder and base name.
            // Otherwise the file is Scanned.tif in the selected import folder, the import base
            // folder or the job's input directory, tried in that order.
            var firstPageFromReleasableFile = job_context.BatchContext.Batch.Pages().FirstOrDefault(page => page.SourceDocument?.SourceFile?.CanRelease() == true);
            var releaseFilePath = firstPageFromReleasableFile != null ? GetSourceReleaseLocation(job_context, app_context, firstPageFromReleasableFile.SourceDocument.SourceFile.SourceDetails, logger) : null;
            if (releaseFilePath == null)
            {
                var directory = job_context.ImportFolderContext?.SelectedFolder ?? job_context.ImportFolderContext?.BaseFolder ?? JobUtil.JobPlaceholderReplacer(job_context.Job, app_context, logger).Replace(job_context.Job.GetDefInputDirectoryOrDefault(app_context));
                return PathUtil.Combine(directory, "Scanned.tif");
            }
            return System.IO.Path.ChangeExtension(releaseFilePath, ".tif");
        }

        /// <summary>
        /// Sources other than integrations return their recorded SourceLocation unchanged.
        /// </summary>
        internal static string GetSourceReleaseLocation(JobContext job_context, AppContext app_context, ISourceDetails source_details, Microsoft.Extensions.Logging.ILogger logger)
        {
            if (source_details is SourceDetailsIntegration)
            {
                // integration paths aren't absolute - they are relative to the source folder, which may be determined by an active import context - used the configured (or default) source folder
                var directory = JobUtil.JobPlaceholderReplacer(job_context.Job, app_context, logger).Replace(job_context.Job.GetDefInputDirectoryOrDefault(app_context));
                return PathUtil.Combine(directory, source_details.OriginalFileName);
            }
            
            return source_details.SourceLocation;
        }
    }
}
