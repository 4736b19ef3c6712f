/*
 * Exports the application's configuration and its on-disk data folders to a target folder,
 * reporting progress as it goes. ExportToFolder takes one of two paths. A full transfer saves the
 * in-memory settings, copies the config file and license, and then copies each data folder as a
 * whole. Otherwise TransferSettings merges only the selected named items from the source settings
 * into the target settings, copies the files those items depend on, and writes the target config
 * file. The bool-returning transfer helpers catch and log their own exceptions and return false,
 * so callers combine their results with & and carry on. Source paths start at the application's
 * common data folder and target paths at the export folder, and both use the same relative folder
 * names.
 */
using AppContext = PriraTor.Core.Common.AppContext;
using Models = PriraTor.Configuration.Models;
using PathUtil = PriraTor.IO.PathUtil;
using SettingsUtil = PriraTor.Core.Settings.SettingsUtil;
using ApplicationInstance = PriraTor.Core.Common.ApplicationInstance;

namespace PriraTor.Desktop.Settings.ImportExport;

internal sealed class ConfigurationExporter
{
    /// <param name="Source">Path to the source data on disk</param>
    /// <param name="Target">Path to the target data on disk</param>
    private record BaseDirectories(string Source, string Target);

    /// <summary>
    /// Relative subfolder names, combined with both BaseDirectories paths so that a file at
    /// Source\X is copied to Target\X. The two job button folders sit under one "Job Buttons"
    /// parent, but each is copied as a separate folder.
    /// </summary>
    private static class DataFolders
    {
        public const string Dictionaries = @"Dictionaries";
        public const string JobButtonPageLogos = @"Job Buttons\Pages";
        public const string JobButtonColumnLogos = @"Job Buttons\Columns";
        public const string Lookups = @"Lookups";
        public const string Templates = @"Templates";
        public const string Resources = @"Resources";
    }

    private readonly ILogger _logger;
    private readonly AppContext _appContext;
    private readonly IImportExportProgress _progress;

    public ConfigurationExporter(AppContext app_context, IImportExportProgress progress, ILogger logger)
    {
        _appContext = app_context;
        _progress = progress;
        _logger = logger;
    }

    /// <summary>
    /// Returns true only when every transfer step reports success. Any exception that escapes the
    /// steps is logged, reported as a failed export at 100% and turned into false. target_items and
    /// selected_items are used only by the selective path; in the full transfer, source_items
    /// supplies only the job names that drive separator copying.
    /// </summary>
    public bool ExportToFolder(ExportConfigurationOptions export_options, SelectedItems selected_items, SettingItems source_items, SettingItems target_items)
    {
        var result = false;
        var failMessage = string.Empty;

        try
        {
            // Source is the application's CommonDataFolder and Target is the chosen export folder;
            // every relative data folder below is resolved against both.
            var base_directories = new BaseDirectories(Source: _appContext.CommonDataFolder, Target: export_options.TargetFolder);

            // Full transfer: the target receives a file copy of the config file instead of a merge
            // of individual items.
            if (export_options.TransferType == TransferType.AllSettings)
            {
                _progress.UpdateProgress("Exporting all settings", 10);

                // We need to ensure the config-file on-disk receives all latest changes made in-memory first
                _ = SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                // Copy from current config-file to target folder
                File.Copy(_appContext.ConfigFile.FilePath, export_options.TargetConfigFilePath, overwrite: true);

                _progress.UpdateProgress("Exporting License", 20);

                // The license is optional; when it exists it is copied to the root of the target
                // folder under its own file name.
                if (File.Exists(_appContext.License.FilePath))
                    File.Copy(_appContext.License.FilePath, Path.Combine(export_options.TargetFolder, Path.GetFileName(_appContext.License.FilePath)), overwrite: true);

                _progress.UpdateProgress("Exporting Images", 40);
                // The first step assigns result instead of combining it. Each later step uses &=,
                // which does not short-circuit, so every folder is still copied after an earlier
                // failure, and the final flag is false if any step failed.
                result = TransferAllKFITemplates(base_directories);

                _progress.UpdateProgress("Exporting Job Button Logos", 60);
                result &= TransferAllJobButtonLogos(base_directories);

                _progress.UpdateProgress("Exporting Lookups", 80);
                result &= TransferAllLookups(base_directories);

                _progress.UpdateProgress("Exporting Dictionaries", 85);
                result &= TransferFiles(base_directories, DataFolders.Dictionaries);

                _progress.UpdateProgress("Exporting Resource Folder", 87);
                result &= TransferFiles(base_directories, DataFolders.Resources);

                _progress.UpdateProgress("Exporting Custom Separator Pages", 90);
                result &= TransferAllCustomSeparators(base_directories, source_items);

                _progress.UpdateProgress("Exporting " + (result ? "Successful" : "Failed"), 100);
            }
            else
            {
                // Selective transfer; AllItems only adds an initial progress message, and the
                // merge itself is the same.
                if (export_options.TransferType == TransferType.AllItems)
                    _progress.UpdateProgress("Selecting Items", 0);

                // Clearing deletes the target config file and the whole target Lookups folder
                // before the merge, so the export replaces those instead of adding to them; other
                // target folders are kept. File.Delete does not throw when the file is absent.
                if (export_options.ClearExistingContents)
                {
                    _progress.UpdateProgress("Clearing Config File", 5);
                    File.Delete(export_options.TargetConfigFilePath);

                    if (Directory.Exists(Path.Combine(export_options.TargetFolder, DataFolders.Lookups)))
                    {
                        _progress.UpdateProgress("Clearing Lookups", 6);
                        Directory.Delete(Path.Combine(export_options.TargetFolder, DataFolders.Lookups), true);
                    }
                }

                _progress.UpdateProgress("Exporting Settings", 10);
                // TransferSettings catches its own exceptions, so a failure there arrives here as
                // false, not through the catch below.
                result = TransferSettings(export_options, base_directories, selected_items, source_items, target_items);

                // Only a read-only target config file gets its own message; a missing file or any
                // other cause reports the generic one. Either message is also logged as a warning.
                if (!result)
                {
                    if (File.Exists(export_options.TargetConfigFilePath))
                    {
                        if (File.GetAttributes(export_options.TargetConfigFilePath).HasFlag(FileAttributes.ReadOnly))
                        {
                            failMessage = "Export Failed: File is Read-Only";
                            _progress.UpdateProgress(failMessage, 100);
                        }
                        else
                        {
                            failMessage = "Export Failed";
                            _progress.UpdateProgress(failMessage, 100);
                        }
                    }
                    else
                    {
                        failMessage = "Export Failed";
                        _progress.UpdateProgress(failMessage, 100);
                    }

                    _logger.LogWarning("ImportExport_Form: " + failMessage);
                }
            }

            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);

            // The progress report is guarded on its own, so an exception thrown by the progress
            // sink is logged and cannot escape, and the method still returns false.
            try
            {
                _progress.UpdateProgress("Export failed due to exception - " + ex.Message, 100);
            }
            catch (Exception exc)
            {
                _logger.LogError(exc, $"{exc}");
            }

            return false;
        }
    }

    /// <summary>
    /// Merges each named collection through SettingsUtil.MergeCollection, passing the selected
    /// names and the result of DeepClone on the source collection instead of the source collection
    /// itself. Job buttons and annotation tools replace the target's whole set, and file-backed
    /// items have their files copied alongside. After all steps run, the target settings are
    /// upgraded, stamped with environment info and the running application version, and saved to
    /// the target config file. The result is the &amp; of all steps, and any exception yields
    /// false.
    /// </summary>
    private bool TransferSettings(ExportConfigurationOptions export_options, BaseDirectories base_directories, SelectedItems selected, SettingItems source, SettingItems target)
    {
        var success = true;
        try
        {
            _progress.UpdateProgress("Exporting Settings", 10);

            if (selected.ConnectionProfiles.Count > 0)
            {
                _progress.UpdateProgress("Exporting Connection Profiles", 12);
                success &= SettingsUtil.MergeCollection("connection profile", source.ConnectionProfiles.DeepClone(), target.ConnectionProfiles, selected.ConnectionProfiles, _logger);
            }

            if (selected.Jobs.Count > 0)
            {
                _progress.UpdateProgress("Exporting Jobs", 12);

                var current_job_name = _appContext.AppConfig.CurrentJobName;
                var current_job_uid = _appContext.AppConfig.Jobs.ItemOrNullByName(current_job_name)?.Meta.Uid;

                success &= SettingsUtil.MergeCollection("job", source.Jobs.DeepClone(), target.Jobs, selected.Jobs, _logger);

                // Separator pages are copied only for the selected jobs, from their
                // Separator_Pages\<job name> folders.
                if (export_options.TransferCustomSeparators)
                {
                    _progress.UpdateProgress("Exporting Separators", 15);
                    success &= TransferCustomSeparators(base_directories, selected.Jobs);
                }
                else
                    _logger.LogInformation("Skipping separators");
            }

            // KFIs are merged only if every earlier step succeeded. Both operands of & are plain
            // bools, so the result is the same as with &&.
            if (selected.Kfis.Count > 0 & success)
            {
                _progress.UpdateProgress("Exporting KFIs", 18);

                var current_kfi_name = _appContext.AppConfig.CurrentKfiName;
                var current_kfi_uid = _appContext.AppConfig.Kfis.ItemOrNullByName(current_kfi_name)?.Meta.Uid;

                success &= SettingsUtil.MergeCollection("kfi", source.Kfis.DeepClone(), target.Kfis, selected.Kfis, _logger);

                if (export_options.TransferKfiTemplates)
                {
                    _progress.UpdateProgress("Exporting Images", 20);
                    // The image step looks up each selected name in target.Kfis and edits that
                    // entry, so it has to run after the merge that puts those entries there.
                    success &= TransferTemplateImages(base_directories, source.Kfis, target.Kfis, selected.Kfis);
                }
                else
                    _logger.LogInformation("Skipping images");
            }

            // Lookups are copied by file name whatever the outcome of earlier steps.
            if (selected.Lookups.Count > 0)
            {
                _progress.UpdateProgress("Exporting Lookups", 25);
                success &= TransferSelectedLookups(base_directories, selected.Lookups);
            }
            else
                _logger.LogInformation("Skipping lookups");

            // & binds tighter than &&, so this reads Count > 0 && (Routes not null & success).
            // Routes, uploads and reports are therefore merged only when they are selected,
            // present in the source, and every earlier step has succeeded.
            if (selected.Routes.Count > 0 && source.Routes is not null & success)
            {
                _progress.UpdateProgress("Exporting Routes", 30);

                var current_route_name = _appContext.AppConfig.CurrentRoutingName;
                var current_route_uid = _appContext.AppConfig.Routes.ItemOrNullByName(current_route_name)?.Meta.Uid;

                success &= SettingsUtil.MergeCollection("route", source.Routes.DeepClone(), target.Routes, selected.Routes, _logger);
            }

            if (selected.Uploads.Count > 0 && source.Uploads is not null & success)
            {
                _progress.UpdateProgress("Exporting Uploads", 35);

                var current_upload_name = _appContext.AppConfig.CurrentUploadName;
                var current_upload_uid = _appContext.AppConfig.Uploads.ItemOrNullByName(current_upload_name)?.Meta.Uid;

                success &= SettingsUtil.MergeCollection("upload", source.Uploads.DeepClone(), target.Uploads, selected.Uploads, _logger);
            }

            if (selected.Reports.Count > 0 && source.Reports is not null & success)
            {
                _progress.UpdateProgress("Exporting Reports", 40);

                var current_report_name = _appContext.AppConfig.CurrentReportName;
                var current_report_uid = _appContext.AppConfig.Reports.ItemOrNullByName(current_report_name)?.Meta.Uid;

                success &= SettingsUtil.MergeCollection("report", source.Reports.DeepClone(), target.Reports, selected.Reports, _logger);
            }

            // This condition has no success term, so barcodes are merged even after an earlier
            // step has failed.
            if (selected.Barcodes.Count > 0 && source.Barcodes is not null)
            {
                _progress.UpdateProgress("Exporting Barcodes", 45);

                var current_barcode_name = _appContext.AppConfig.CurrentBarcodePrintTemplateName;
                var current_barcode_uid = _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByName(current_barcode_name)?.Meta.Uid;

                success &= SettingsUtil.MergeCollection("barcode", source.Barcodes.DeepClone(), target.Barcodes, selected.Barcodes, _logger);
            }

            if (export_options.TransferJobButtons)
            {
                _progress.UpdateProgress("Exporting Job Buttons", 50);
                // The target's whole job button set is replaced first, and then the logo files
                // that set refers to are copied.
                target.JobButtons = source.JobButtons.DeepClone();
                success &= TransferJobButtonLogos(base_directories, source, target);
            }

            if (export_options.TransferAnnotations)
            {
                _progress.UpdateProgress("Exporting Annotations", 75);
                target.AnnotationTools = source.AnnotationTools.DeepClone();
            }

            if (export_options.TransferDictionaries)
            {
                _progress.UpdateProgress("Exporting Dictionaries", 80);
                success &= TransferAllDictionaries(base_directories);
            }
            else
                _logger.LogInformation("Skipping export of Dictionaries");

            if (export_options.TransferResources)
            {
                _progress.UpdateProgress("Exporting Resources Folder", 85);
                success &= TransferResourcesFolder(base_directories);
            }
            else
                _logger.LogInformation("Skipping export of Resources");

            // All data that isn't app_settings, we are done
            var msg = "Export " + (success ? "Successful" : "Failed");
            // The final "Successful" or "Failed" message is sent before the target file is saved.
            // If the save throws, the catch below logs it and the method returns false after that
            // message.
            _progress.UpdateProgress(msg, 100);

            _appContext.WaitForPendingSaves();

            // Upgrade, stamp and store new disk-file for target app-settings
            target.AppSettings.Meta.Upgrade();
            SettingsUtil.ApplyEnvironmentInfo(target.ConfigFile, _appContext.License, _logger);
            var version = ApplicationInstance.ApplicationInfo.FullVersion;
            SettingsUtil.SerialiseAndSave(target.AppSettings, version, target.ConfigFile, _logger);

            return success;
        }
        catch (Exception e)
        {
            _logger.LogError("{ex}", e);

            return false;
        }
    }

    /// <summary>
    /// Copies the image files that job buttons refer to. A common header logo that exists on disk
    /// takes precedence: only that one file is copied, from its own directory into Target\Job
    /// Buttons\Pages. For example, "D:\Art\top.png" becomes Target\Job Buttons\Pages\top.png.
    /// Otherwise the column logos are read as file names under Source\Job Buttons\Columns and
    /// copied to the matching target folder. A header path that is set but missing on disk falls
    /// back to the column logos. Empty names are skipped, and a missing column file makes File.Copy
    /// throw, which is logged and returns false.
    /// </summary>
    private bool TransferJobButtonLogos(BaseDirectories base_directories, SettingItems source, SettingItems target)
    {
        List<string> job_button_logos = [];

        try
        {
            string source_path;
            string logo_name;
            string target_path;

            string? header_logo_path = source.JobButtons.CommonHeaderLogoPath;
            if (!string.IsNullOrEmpty(header_logo_path) && File.Exists(header_logo_path))
            {
                source_path = Path.GetDirectoryName(header_logo_path);
                job_button_logos.Add(Path.GetFileName(header_logo_path));
                target_path = Path.Combine(base_directories.Target, DataFolders.JobButtonPageLogos);
            }
            else
            {
                source_path = Path.Combine(base_directories.Source, DataFolders.JobButtonColumnLogos);
                job_button_logos = [.. source.JobButtons.ColumnLogoPaths ?? []];
                target_path = Path.Combine(base_directories.Target, DataFolders.JobButtonColumnLogos);
            }

            // The target folder is created only when there is at least one name to copy.
            if (job_button_logos.Count > 0)
            {
                Directory.CreateDirectory(target_path);

                for (var i = 0; i < job_button_logos.Count; i++)
                {
                    logo_name = job_button_logos[i];

                    if (!string.IsNullOrEmpty(logo_name))
                    {
                        var source_file = Path.Combine(source_path, logo_name);
                        var target_file = Path.Combine(target_path, logo_name);
                        File.Copy(source_file, target_file, overwrite: true);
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

    /// <summary>
    /// For each named job, copies the files directly inside Source\Separator_Pages\&lt;job&gt; into
    /// Target\Separator_Pages\&lt;job&gt;. A missing Separator_Pages source folder, or a job
    /// without its own subfolder, is skipped and still counts as success. Nested folders inside a
    /// job folder are not copied, because Directory.GetFiles lists only the top level.
    /// </summary>
    private bool TransferCustomSeparators(BaseDirectories base_directories, List<string> selected_job_names)
    {
        try
        {
            var sel_jobs = selected_job_names.Count;
            if (sel_jobs > 0)
            {
                var source_separator_pages_folder = PathUtil.Combine(base_directories.Source, "Separator_Pages");
                var target_separator_pages_folder = PathUtil.Combine(base_directories.Target, "Separator_Pages");
                if (Directory.Exists(source_separator_pages_folder))
                {
                    // The target root is created as soon as the source root exists, even if no
                    // selected job has any files.
                    Directory.CreateDirectory(target_separator_pages_folder);

                    for (var j = 0; j < sel_jobs; j++)
                    {
                        if (Directory.Exists(Path.Combine(source_separator_pages_folder, selected_job_names[j])))
                        {
                            var files_in_source = Directory.GetFiles(Path.Combine(source_separator_pages_folder, selected_job_names[j]));
                            foreach (var file_name in files_in_source)
                            {
                                var source_file = Path.GetFileName(file_name);
                                var target_file = Path.Combine(Path.Combine(target_separator_pages_folder, selected_job_names[j]), source_file);

                                Directory.CreateDirectory(Path.GetDirectoryName(target_file));
                                File.Copy(file_name, target_file, overwrite: true);
                            }
                        }
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("Transfer custom separators failed. Ex={ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// For each selected KFI that has a template path, rewrites the target entry's TemplatePath to
    /// the bare file name and copies the image into Target\Templates under that name. For example,
    /// a source path "C:\Forms\invoice.tif" becomes "invoice.tif" in the target. The file that
    /// GetTemplatePath resolves against Source\Templates is then copied to
    /// Target\Templates\invoice.tif. The rewrite happens even when the source file is absent; only
    /// the copy is skipped.
    /// </summary>
    private bool TransferTemplateImages(BaseDirectories base_directories, PrimaryConfigurationCollection<global::PriraTor.Configuration.Models.KfiConfiguration> source_kfis, PrimaryConfigurationCollection<global::PriraTor.Configuration.Models.KfiConfiguration> target_kfis, List<string> selected_kfi_names)
    {
        try
        {
            var source_templates_folder = Path.Combine(base_directories.Source, DataFolders.Templates);
            var target_templates_folder = Path.Combine(base_directories.Target, DataFolders.Templates);

            for (var i = 0; i < selected_kfi_names.Count; i++)
            {
                var name = selected_kfi_names[i];
                var source_kfi = source_kfis[name];
                if (!string.IsNullOrEmpty(source_kfi.TemplatePath))
                {
                    var target_kfi = target_kfis[name];
                    var template_path = Path.GetFileName(source_kfi.TemplatePath);
                    target_kfi.TemplatePath = new PathSetting(template_path);

                    var source_file_name = PriraTor.Core.Settings.Models.Extensions.KfiExtensions.GetTemplatePath(source_kfi, source_templates_folder);
                    var target_file_name = Path.Combine(target_templates_folder, template_path);

                    if (File.Exists(source_file_name))
                        Directory.CreateDirectory(target_templates_folder);

                    if (File.Exists(source_file_name))
                        File.Copy(source_file_name, target_file_name, overwrite: true);
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("Transfer template images failed. Ex={ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Copies every top-level file in Source\Templates, not only the ones that KFIs refer to.
    /// </summary>
    private bool TransferAllKFITemplates(BaseDirectories base_directories) => TransferFiles(base_directories, DataFolders.Templates);

    /// <summary>
    /// Copies one named file when it exists; an absent file is skipped without error, and the
    /// target folder is created only when something is copied. Exceptions from the copy are not
    /// caught here and reach the caller's handler.
    /// </summary>
    private void TransferFile(string source_folder, string target_folder, string file_name)
    {
        var source_file_name = Path.Combine(source_folder, file_name);

        if (File.Exists(source_file_name))
        {
            var target_file_name = Path.Combine(target_folder, file_name);
            Directory.CreateDirectory(target_folder);
            File.Copy(source_file_name, target_file_name, overwrite: true);
        }
    }

    /// <summary>
    /// Copies the top-level files of one relative folder from source to target, overwriting files
    /// with the same name; subfolders are not copied. A missing or empty source folder leaves the
    /// target untouched and returns true. Files already in the target that the source lacks are
    /// kept. Any IO exception is logged and returns false.
    /// </summary>
    private bool TransferFiles(BaseDirectories base_directories, string relative_folder_path)
    {
        try
        {
            var source_folder = PathUtil.Combine(base_directories.Source, relative_folder_path);
            var target_folder = PathUtil.Combine(base_directories.Target, relative_folder_path);
            if (Directory.Exists(source_folder) && Directory.GetFiles(source_folder).Length != 0)
            {
                Directory.CreateDirectory(target_folder);
                foreach (var source_file in Directory.GetFiles(source_folder))
                    File.Copy(source_file, Path.Combine(target_folder, Path.GetFileName(source_file)), overwrite: true);
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("Transfer files failed. Ex={ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// &amp; evaluates both calls even if the first fails, so both the Pages folder and the Columns
    /// folder are attempted.
    /// </summary>
    private bool TransferAllJobButtonLogos(BaseDirectories base_directories) => TransferFiles(base_directories, DataFolders.JobButtonPageLogos) & TransferFiles(base_directories, DataFolders.JobButtonColumnLogos);

    private bool TransferAllLookups(BaseDirectories base_directories) => TransferFiles(base_directories, DataFolders.Lookups);

    /// <summary>
    /// Each selected lookup name maps to "&lt;name&gt;.txt" in the Lookups folder; for example,
    /// "Regions" is copied as Lookups\Regions.txt. A name without a file is skipped.
    /// </summary>
    private bool TransferSelectedLookups(BaseDirectories base_directories, List<string> selected_lookups)
    {
        try
        {
            var source_folder = PathUtil.Combine(base_directories.Source, DataFolders.Lookups);
            var target_folder = PathUtil.Combine(base_directories.Target, DataFolders.Lookups);
            foreach (var lookup in selected_lookups)
                TransferFile(source_folder, target_folder, lookup + ".txt");

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("Transfer selected lookups failed. Ex={ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Uses every job name in the source settings, so the separator folders of all jobs are copied.
    /// </summary>
    private bool TransferAllCustomSeparators(BaseDirectories base_directories, SettingItems source) => TransferCustomSeparators(base_directories, [.. source.Jobs.Names]);

    private bool TransferAllDictionaries(BaseDirectories base_directories) => TransferFiles(base_directories, DataFolders.Dictionaries);

    private bool TransferResourcesFolder(BaseDirectories base_directories) => TransferFiles(base_directories, DataFolders.Resources);
}
