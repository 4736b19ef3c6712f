/*
 * Moves a finished batch out to its release locations on disk. The original source files can be
 * moved to their release paths. Otherwise the batch is rendered into one TIF, either beside the
 * first releasable source with the primary input's companion files moved alongside, or at a path
 * the user picks in a save dialog. Release paths come from GetSourceReleaseLocation, which places
 * integration sources under the job's default input folder. A target file that already exists is
 * only replaced after the user confirms in a message box. ShowJobFormOptions is a separate options
 * holder with a copy helper.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Desktop.Jobs.Documents;
using PriraTor.Desktop.Logging;
using PriraTor.IO;
using PriraTor.IO.Windows;
using PriraTor.Windows.Native;
using FileUtil = PriraTor.IO.FileUtil;
using System.Windows.Forms;
using PriraTor.Core.IO;
using PriraTor.Core.Settings;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Primitives;
using PriraTor.Environment;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs;

public class ShowJobFormOptions
{
	public required string AlternateTitle { get; init; }

    public BatchPageActions BatchPageAction { get; set; }

	public bool OnlyShowRestrictedScanTab { get; init; }

	public string SelectJobName { get; set; } = string.Empty;
	
	public int ScanStartingPage { get; set; }

	public ShowJobFormOptions Clone()
	{
		// MemberwiseClone gives a shallow copy, so any reference-typed member is shared with the
		// original.
		return (ShowJobFormOptions)MemberwiseClone();
	}

}

internal class ReleaseBatch(ILogger logger)
{
    private readonly ILogger _logger = logger;

    /// <summary>
    /// Each file is moved, not copied, to its release path, and its folder is created first.
    /// File.Move without an overwrite flag throws if the target already exists, which stops the
    /// loop with the earlier files already moved.
    /// </summary>
    public void AsRemainingOriginalDocuments(SourceFile[] files_to_release, Job job, AppContext app_context)
    {
        _logger.LogInformation("Releasing batch original documents " + string.Join(", ", files_to_release.Select(f => $"'{f.SourceDetails.SourceLocation}'")));

        foreach (var source_file in files_to_release)
        {
            var release_path = GetSourceReleaseLocation(job, app_context, source_file.SourceDetails, _logger);

            Directory.CreateDirectory(Path.GetDirectoryName(release_path));

            InheritedFilePermissions inherited_file_permissions = new InheritedFilePermissions(_logger);
            File.Move(source_file.CurrentLocation, release_path);
            // After the move, the file's permissions are reset to those inherited from its new
            // folder. Its recorded creation date is then restored, but only when one was recorded.
            inherited_file_permissions.TryResetOn(release_path);
            
            if (source_file.CreatedDate.HasValue)
            {
                FileSystemUtil.SetFileCreationDateTime(release_path, source_file.CreatedDate.Value, _logger);
            }
        }
    }

    /// <summary>
    /// Returns false if the user declines to overwrite or rendering fails, and true only after the
    /// TIF is rendered and the companion files are moved. The first mapping is always the TIF, and
    /// any later mappings are companion files.
    /// </summary>
    public bool AsTifWithAnyCompanionFiles(Job job, AppContext app_context, ILogger logger)
    {
        var release_mapping = DetermineUniqueReleasePathMappings(job, app_context, logger);
        // Only the TIF target's folder is created. Companion targets are built from the TIF path
        // by changing its extension.
        Directory.CreateDirectory(Path.GetDirectoryName(release_mapping.First().Target));

        var existing_files = release_mapping
            .Select(m => m.Target)
            .Where(f => File.Exists(f))
            .ToArray();

        if (existing_files.Length != 0)
        {
            // With two existing files, plural is "s", so the prompt and title both read "files".
            string plural = existing_files.Length > 1 ? "s" : string.Empty;
                    
            var result = System.Windows.MessageBox.Show("Overwrite the following file" + plural + "?\n\t" + string.Join("\n\t", existing_files), "Overwrite Existing File" + plural + "?", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                _logger.LogInformation("User requested overwriting " + string.Join(", ", existing_files.Select(f => $"'{f}'")));
            }
            else
            {
                return false;
            }
        }

        _logger.LogInformation("Releasing batch as TIF to " + string.Join(", ", release_mapping.Select(m => $"'{m.Target}'")));

        if (RenderBatchToTif(job, release_mapping.First().Target))
        {
            // Skip(1) drops the TIF mapping, so only companion files are moved. existing_files is
            // passed on so that companions the user agreed to overwrite can be cleared first.
            return ReleaseCompanionFiles(release_mapping.Skip(1).ToArray(), existing_files);
        }

        return false;
    }
    
    /// <summary>
    /// Suggests the derived TIF path in a save dialog. The chosen name is forced back to the
    /// suggested extension, so typing "report.pdf" yields "report.tif".
    /// </summary>
    public bool AsTifWithPromptForFileName(Job job, AppContext app_context, ILogger logger)
    {
        var tif_release_file_path = DetermineUniqueTifReleasePath(job, app_context, logger);
        var tif_release_folder = Path.GetDirectoryName(tif_release_file_path);
        Directory.CreateDirectory(tif_release_folder);
        
        using (var save_as_dialog = new OIFileDialog(FileDialogTypes.SaveFileDialog, false))
        {
            save_as_dialog.FilePath = Path.GetFileName(tif_release_file_path);
            save_as_dialog.DirectoryPath = tif_release_folder;
            save_as_dialog.AddFileType("TIFF Images", "*.tif");
            save_as_dialog.Title = "Release Batch to Image";

            // Cancelling the dialog returns false before any folder content is written.
            if (save_as_dialog.ShowDialog(job.MainWindowHandle) != DialogResult.OK)
            {
                return false;
            }

            tif_release_file_path = Path.ChangeExtension(save_as_dialog.FilePath, Path.GetExtension(tif_release_file_path));
        }
		
        if (File.Exists(tif_release_file_path))
        {
            var result = System.Windows.MessageBox.Show("Overwrite the following file?\n\t" + tif_release_file_path, "Overwrite Existing File?", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                _logger.LogInformation($"User requested overwriting '{tif_release_file_path}'");
            }
            else
            {
                return false;
            }
        }
            
        _logger.LogInformation($"Releasing batch as TIF to '{tif_release_file_path}'");

        return RenderBatchToTif(job, tif_release_file_path);
    }
    
    /// <summary>
    /// Renders every batch page, in batch order, into one TIF using the job's export settings. On
    /// failure the user is warned and false is returned. The progress item is completed either way.
    /// </summary>
    private bool RenderBatchToTif(Job job, string tif_release_file_path)
    {
        var page_references = job.BatchContext.Batch.Pages().Select(p => p.PageReference).ToArray();

        using (var progress = job.ItemProgressFactory.CreateItemProgress("Releasing to TIF", " ", page_references.Length,0))
        {
            
            if (PageExportToTiffManager.RenderTiffUsingJobSettings(tif_release_file_path, job.JobConfiguration, page_references, _logger))
            {
                progress.Complete("TIF Released");

                return true;
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser("Failed to render TIF. Unable to continue.", $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Render Failed");
                progress.Complete("Render failed");
            } 
        }

        return false;
    }

    /// <summary>
    /// File.Move fails on an existing target, so confirmed companion targets are deleted first. The
    /// TIF mapping was skipped by the caller, so the freshly rendered TIF is not touched. This
    /// method always returns true, and a failed move surfaces as an exception.
    /// </summary>
    private bool ReleaseCompanionFiles(IList<Mapping<string, string>> release_files_mapping, string[] existing_files)
    {
        FileUtil.SafeDeleteFiles(existing_files.Intersect(release_files_mapping.Select(m => m.Target)), new LoggedSafeFileDeleter(_logger));

        release_files_mapping.ToList().ForEach(m => ReleaseCompanionFile(m.Source, m.Target));

        return true;
    }

    private void ReleaseCompanionFile(string source, string destination)
    {
        InheritedFilePermissions inherited_file_permissions = new InheritedFilePermissions(_logger);
        File.Move(source, destination);
        inherited_file_permissions.TryResetOn(destination);
    }

    /// <summary>
    /// Builds source-to-target pairs: first the TIF with an empty source, then each companion file
    /// of the primary input. Each companion is aimed at the TIF path with the companion's original
    /// extension. For example, TIF "C:\in\a.tif" with a companion originally named "x.xml" gives
    /// "C:\in\a.xml".
    /// </summary>
    private List<Mapping<string, string>> DetermineUniqueReleasePathMappings(Job job, AppContext app_context, ILogger logger)
    {
        var tif_release_path = DetermineUniqueTifReleasePath(job, app_context, logger);

        List<Mapping<string, string>> mappings = [new(string.Empty, tif_release_path)];

        if (job.BatchContext.Batch.PrimaryInputDocument?.CompanionFiles?.Count > 0)
        {
            mappings.AddRange(job.BatchContext.Batch.PrimaryInputDocument.CompanionFiles
                .Select(f => new Mapping<string, string>(f.CurrentLocation, Path.ChangeExtension(tif_release_path, Path.GetExtension(f.SourceDetails.SourceLocation)))));
        }

        // All targets go through the versioned-path generator together. Its results are written
        // back by index, so it must keep the order and count of its input.
        var unique_paths = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePaths(mappings.Select(m => m.Target)).ToArray();

        for (var index = 0; index < mappings.Count; index++)
        {
            mappings[index].Target = unique_paths[index];
        }

        return mappings;
    }

    /// <summary>
    /// Uses the release location of the first page whose source file can be released, with the
    /// extension changed to .tif. For example, "D:\scans\in.pdf" becomes "D:\scans\in.tif".
    /// Otherwise the path falls back to Scanned.tif in an import folder.
    /// </summary>
    private static string DetermineUniqueTifReleasePath(Job job, AppContext app_context, ILogger logger)
    {
        var batch = job.BatchContext.Batch;
        var releasable_page = batch.Pages().FirstOrDefault(page => page.SourceDocument?.SourceFile?.CanRelease() == true);

        var source_location = releasable_page != null
            ? GetSourceReleaseLocation(job, app_context, releasable_page.SourceDocument.SourceFile.SourceDetails, logger)
            : null;

        // The fallback folder is chosen in this order: the import folder context's selected
        // folder, then its base folder, then the job's default input directory with placeholders
        // replaced.
        if (source_location == null)
        {
            // Use import folder as release path when there are no input
            // sources OR the source file/document is not releasable
            var folder = job.ImportFolderContext?.SelectedFolder ??
                         job.ImportFolderContext?.BaseFolder ??
                         JobUtil.JobPlaceholderReplacer(job.JobConfiguration, app_context, logger).Replace(new JobDefaultValues(app_context).ExpandInputDirectoryOrDefault(job.JobConfiguration.DefInputDirectory));

            return PathUtil.Combine(folder, "Scanned.tif");
        }

        return Path.ChangeExtension(source_location, ".tif");
    }

    /// <summary>
    /// Integration sources are released under the job's default input folder, using their original
    /// file name. Any other source is released back to its own source location.
    /// </summary>
    internal static string GetSourceReleaseLocation(Job job, AppContext app_context, ISourceDetails source_details, ILogger logger)
    {
        if (source_details is SourceDetailsIntegration)
        {
            var replacer = JobUtil.JobPlaceholderReplacer(job.JobConfiguration, app_context, logger);
            var base_folder = replacer.Replace(new JobDefaultValues(app_context).ExpandInputDirectoryOrDefault(job.JobConfiguration.DefInputDirectory));

            return PathUtil.Combine(base_folder, source_details.OriginalFileName);
        }
        else
        {
            return source_details.SourceLocation;
        }
    }
}
