/*
 * Imports an exported configuration folder into the running application, in one of two modes. A
 * whole-system import copies data files (templates, job button logos, lookups, separators,
 * dictionaries, resources) from the source folder into the common data folder, then copies a
 * license file if none exists. Any other transfer type merges only the selected settings items
 * into the live configuration, copies their related files, validates references and saves. Each
 * step folds its result into one success flag with &=; some later steps skip themselves once the
 * flag is false, while others still run. Names taken from settings are either cut to a bare file
 * name or checked with IsWithinFolder before copying.
 */
using PriraTor.Configuration.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Validation;
using PriraTor.Core.Common;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Settings;
using PriraTor.IO;
using PriraTor.Settings.Serialisers;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Settings.ImportExport;

sealed class ConfigurationImporter
{
    private readonly ILogger _logger;
    /// <summary>
    /// Holds the live configuration, the common data folder used as the import target, and the
    /// config file location used when placing the license file.
    /// </summary>
    private readonly AppContext _appContext;
    /// <summary>
    /// Receives a step name and a fixed percentage at each stage of an import.
    /// </summary>
    private readonly IImportExportProgress _progress;
    /// <summary>
    /// Backup file name pattern: the local time as yyyyMMdd_HHmmss, an underscore, then the
    /// original file name. Backups of one file therefore sort by time, and two backups made in the
    /// same second overwrite each other.
    /// </summary>
    private const string CONFIG_BACKUP_FORMAT = "{0:yyyyMMdd_HHmmss}_{1}";
    /// <summary>
    /// License file name, looked for both in the source folder and in the folder that holds the
    /// config file.
    /// </summary>
    private const string LICENSE_FILE = "PriraTor.lic";

    public ConfigurationImporter(AppContext app_context,
        IImportExportProgress progress,
        ILogger logger)
    {
        _appContext = app_context;
        _progress = progress;
        _logger = logger;
    }

    /// <summary>
    /// Source is the import folder from the options; Target is the application's common data
    /// folder. Every copy joins one of these roots with the same relative subfolder.
    /// </summary>
    record BaseDirectories(string Source, string Target);

    /// <summary>
    /// Subfolder names relative to both roots. The job button entries contain backslashes, so on
    /// Windows they form nested folders.
    /// </summary>
    private static class DataFolders
	{
        public const string Dictionaries = "Dictionaries";
        public const string JobButtonPageLogos = @"Job Buttons\Pages";
        public const string JobButtonColumnLogos = @"Job Buttons\Columns";
        public const string Lookups = "Lookups";
        public const string Templates = "Templates";
        public const string Resources = "Resources";
    }
    /// <summary>
    /// Entry point. Returns a pair: the first item is success, and the second is true only when a
    /// whole-system import copied a license file in. The whole-system branch copies data folders
    /// and does not merge or save settings; other transfer types go through TransferSettings. An
    /// exception that escapes is logged and reported as (false, false).
    /// </summary>
    public (bool, bool) ImportFromFolder(ImportConfigurationOptions import_options,
        SelectedItems selected_items,
        SettingItems source_items,
        SettingItems target_items)
    {
        try
        {
            var import_successful = true;
            var base_directories = new BaseDirectories(import_options.SourceFolder, _appContext.CommonDataFolder); 

    		if (import_options.TransferType == TransferType.WholeSystem)
		    {
                if (import_options.TransferKfiTemplates)
                {
                    _progress.UpdateProgress("Importing images", 40);
                    // Passes every KFI name from the source, so each KFI's template image is
                    // copied and its target TemplatePath is reset to a bare file name.
                    import_successful &= TransferTemplateImages(base_directories, source_items.Kfis, target_items.Kfis, source_items.Kfis.Names.ToList());
                }
                else
                {
                    _logger.LogInformation("Not importing images");
                }
			
                if (import_options.TransferJobButtons)
				{
                    _progress.UpdateProgress("Importing job button logos", 50);
                    import_successful &= TransferAllJobButtonLogos(base_directories);
                    // Points the live header logo path into the common data folder's page logo
                    // folder, keeping only the file name.
                    RefreshJobButtonCommonHeaderLogoPath(_appContext.AppConfig.JobButtons, _appContext.CommonDataFolder);
                }
				else
				{
                    _logger.LogInformation("Not importing job button logos");
                }
                _progress.UpdateProgress("Importing lookups", 60);
                // In this mode, existing lookup files are backed up before they are overwritten.
                import_successful &= TransferAllLookups(base_directories, true);

                // Here the separator copy follows the job buttons option rather than
                // TransferCustomSeparators, and it covers every job in the source.
                if (import_options.TransferJobButtons)			
				{
                    _progress.UpdateProgress("Importing Custom Separators", 80);
                    import_successful &= TransferAllCustomSeparators(base_directories, source_items);
                }
				else
				{
                    _logger.LogInformation("Not Custom Separators");
                }

                if (import_options.TransferDictionaries)
                {
                    _progress.UpdateProgress("Importing Dictionaries", 85);
                    import_successful &= TransferFiles(base_directories, DataFolders.Dictionaries); 
                }
                else
                {
                    _logger.LogInformation("Skipping Import of Dictionaries");
                }

                if (import_options.TransferResources)
                {
                    _progress.UpdateProgress("Importing Resources", 90);
                    import_successful &= TransferFiles(base_directories, DataFolders.Resources);
                }
                else
                {
                    _logger.LogInformation("Skipping Import of Resources");
                }

                if (!import_successful)
                {
                    _progress.UpdateProgress("Import Failed", 100);
                }
                else
                {
                    _progress.UpdateProgress("Import Successful", 100);
                }
                // The returned pair comes from the license step alone; import_successful only
                // chooses the progress message above.
                return ImportLicenseFile(import_options);
            }
		    else
		    {
                import_successful = TransferSettings(import_options,
                    base_directories,
                    selected_items,
                    source_items,
                    target_items);
                // The second item is always false on this path, because no license file is copied.
                return (import_successful, false);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return (false, false);
        }
	}

	/// <summary>
	/// Merges each non-empty selection into the target collections, then copies related files,
	/// validates references, waits for pending saves, validates the full config and saves it. KFIs,
	/// routes, uploads and reports skip themselves once an earlier step has failed. Connection
	/// profiles, jobs, lookups, barcodes, job buttons, annotations, dictionaries and resources run
	/// regardless. An exception in any step jumps to the catch, so nothing after it runs and the
	/// configuration is not saved.
	/// </summary>
	private bool TransferSettings(ImportConfigurationOptions import_options,
            BaseDirectories base_directories,
            SelectedItems selected,
            SettingItems source,
            SettingItems target)
    {
        var import_successful = true;
        try
        {
            _progress.UpdateProgress("Importing Settings", 10);
            if (selected.ConnectionProfiles.Count > 0)
            {
                _progress.UpdateProgress("Importing Connection Profiles", 12);
                // Connection profiles are merged with no follow-up step that restores a current
                // selection.
                import_successful &= SettingsUtil.MergeCollection<ConnectionProfileConfiguration>(
                    "connection profile",
                    source.ConnectionProfiles.DeepClone(),
                    target.ConnectionProfiles,
                    selected.ConnectionProfiles,
                    _logger);
            }

            if (selected.Jobs.Count > 0)
            {
                _progress.UpdateProgress("Importing Jobs", 12);
                // Before we merge jobs, store a copy of the current user's currently selected job
                var current_job_name = _appContext.AppConfig.CurrentJobName;
                // The UID is read before merging because the merge can rename or replace the
                // current job. An empty string stands for no current job.
                var current_job_uid = _appContext.AppConfig.Jobs.ItemOrNullByName(current_job_name)?.Meta.Uid
                    ?? string.Empty;

                import_successful &= SettingsUtil.MergeCollection<JobConfiguration>(
                    "job",
                    source.Jobs.DeepClone(),
                    target.Jobs,
                    selected.Jobs,
                    _logger);

                // Restore the user's original UID as their selected/current job, falling back on name
                var new_job = _appContext.AppConfig.Jobs.ItemOrNullByUid(current_job_uid)
                    ?? _appContext.AppConfig.Jobs.ItemOrNullByName(current_job_name);
                // Example: the current job is "Scan A" with UID X, and the import renames that
                // entry to "Scan B". The lookup by UID finds "Scan B", so CurrentJobName is
                // updated. If the name is unchanged, or nothing matches by UID or name, the
                // current name is left as it was.
                if (new_job != null && !string.Equals(current_job_name, new_job.Name))
                {
                    _appContext.AppConfig.CurrentJobName = new_job.Name;
                }

                if (import_options.TransferCustomSeparators)
                {
                    _progress.UpdateProgress("Importing Separators", 15);
                    // Only the selected jobs' separator folders are copied.
                    import_successful &= TransferCustomSeparators(base_directories, selected.Jobs);
                }
                else
                {
                    _logger.LogInformation("Skipping separators");
                }
            }

            // Also skipped when the connection profile or job step has failed.
            if (selected.Kfis.Count > 0 && import_successful)
            {
                _progress.UpdateProgress("Importing KFIs", 18);
                // Before we merge KFIs, store a copy of the current user's currently selected KFI
                var current_kfi_name = _appContext.AppConfig.CurrentKfiName;
                var current_kfi_uid = _appContext.AppConfig.Kfis.ItemOrNullByName(current_kfi_name)?.Meta.Uid
                    ?? string.Empty;
                import_successful &= SettingsUtil.MergeCollection<KfiConfiguration>(
                    "kfi",
                    source.Kfis.DeepClone(),
                    target.Kfis,
                    selected.Kfis,
                    _logger);

                // Restore the user's original UID as their selected/current KFI, falling back on name
                var new_kfi = _appContext.AppConfig.Kfis.ItemOrNullByUid(current_kfi_uid)
                    ?? _appContext.AppConfig.Kfis.ItemOrNullByName(current_kfi_name);
                if (new_kfi != null && !string.Equals(current_kfi_name, new_kfi.Name))
                {
                    _appContext.AppConfig.CurrentKfiName = new_kfi.Name;
                }

                if (import_options.TransferKfiTemplates)
                {
                    _progress.UpdateProgress("Importing Images", 20);
                    // Only the selected KFIs get their template image copied and their path
                    // rewritten.
                    import_successful &= TransferTemplateImages(base_directories, source.Kfis, target.Kfis, selected.Kfis);
                }
                else
                {
                    _logger.LogInformation("Skipping images");
                }
            }

            if (selected.Lookups.Count > 0)
            {
                _progress.UpdateProgress("Importing Lookups", 25);
                // Each selected lookup is copied as a file named after it with .txt appended, and
                // any existing target file is backed up first.
                import_successful &= TransferSelectedLookups(base_directories, selected.Lookups);
            }
            else
            {
                _logger.LogInformation("Skipping lookups");
            }

            // Routes are skipped when source.Routes is null, even if some are selected.
            if (selected.Routes.Count > 0 && source.Routes != null && import_successful)
            {
                _progress.UpdateProgress("Importing Routes", 30);

                // Before we merge Routes, store a copy of the current user's currently selected Route
                var current_route_name = _appContext.AppConfig.CurrentRoutingName;
                var current_route_uid = _appContext.AppConfig.Routes.ItemOrNullByName(current_route_name)?.Meta.Uid
                    ?? string.Empty;

                import_successful &= SettingsUtil.MergeCollection<RouteConfiguration>(
                    "route",
                    source.Routes.DeepClone(),
                    target.Routes,
                    selected.Routes,
                    _logger);

                // Restore the user's original UID as their selected/current Route, falling back on name
                var new_route = _appContext.AppConfig.Routes.ItemOrNullByUid(current_route_uid)
                    ?? _appContext.AppConfig.Routes.ItemOrNullByName(current_route_name);
                if (new_route != null && !string.Equals(current_route_name, new_route.Name))
                {
                    _appContext.AppConfig.CurrentRoutingName = new_route.Name;
                }
            }

            if (selected.Uploads.Count > 0 && source.Uploads != null && import_successful)
            {
                _progress.UpdateProgress("Importing Uploads", 35);

                // Before we merge Uploads, store a copy of the current user's currently selected Upload
                var current_upload_name = _appContext.AppConfig.CurrentUploadName;
                var current_upload_uid = _appContext.AppConfig.Uploads.ItemOrNullByName(current_upload_name)?.Meta.Uid
                    ?? string.Empty;

                import_successful &= SettingsUtil.MergeCollection<UploadConfiguration>(
                    "upload",
                    source.Uploads.DeepClone(),
                    target.Uploads,
                    selected.Uploads,
                    _logger);

                // Restore the user's original UID as their selected/current Upload, falling back on name
                var new_upload = _appContext.AppConfig.Uploads.ItemOrNullByUid(current_upload_uid)
                    ?? _appContext.AppConfig.Uploads.ItemOrNullByName(current_upload_name);
                if (new_upload != null && !string.Equals(current_upload_name, new_upload.Name))
                {
                    _appContext.AppConfig.CurrentUploadName = new_upload.Name;
                }
            }

            if (selected.Reports.Count > 0 && source.Reports != null && import_successful)
            {
                _progress.UpdateProgress("Importing Reports", 40);

                // Before we merge Reports, store a copy of the current user's currently selected Report
                var current_report_name = _appContext.AppConfig.CurrentReportName;
                var current_report_uid = _appContext.AppConfig.Reports.ItemOrNullByName(current_report_name)?.Meta.Uid
                    ?? string.Empty;

                import_successful &= SettingsUtil.MergeCollection<ReportConfiguration>(
                    "report",
                    source.Reports.DeepClone(),
                    target.Reports,
                    selected.Reports,
                    _logger);

                // Restore the user's original UID as their selected/current Report, falling back on name
                var new_report = _appContext.AppConfig.Reports.ItemOrNullByUid(current_report_uid)
                    ?? _appContext.AppConfig.Reports.ItemOrNullByName(current_report_name);
                if (new_report != null && !string.Equals(current_report_name, new_report.Name))
                {
                    _appContext.AppConfig.CurrentReportName = new_report.Name;
                }
            }

            // Unlike routes, uploads and reports, barcodes are merged even after an earlier step
            // has failed.
            if (selected.Barcodes.Count > 0 && source.Barcodes != null)
            {
                _progress.UpdateProgress("Importing Barcodes", 45);

                // Before we merge print templates, store a copy of the current user's currently selected template
                var current_template_name = _appContext.AppConfig.CurrentBarcodePrintTemplateName;
                var current_template_uid = _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByName(current_template_name)?.Meta.Uid
                    ?? string.Empty;

                import_successful &= SettingsUtil.MergeCollection<BarcodePrintTemplateConfiguration>(
                    "barcode",
                    source.Barcodes.DeepClone(),
                    target.Barcodes,
                    selected.Barcodes,
                    _logger);

                // Restore the user's original UID as their selected/current template, falling back on name
                var new_template = _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByUid(current_template_uid)
                    ?? _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByName(current_template_name);
                if (new_template != null && !string.Equals(current_template_name, new_template.Name))
                {
                    _appContext.AppConfig.CurrentBarcodePrintTemplateName = new_template.Name;
                }
            }

            if (import_options.TransferJobButtons)
            {
                _progress.UpdateProgress("Importing Job Buttons", 50);
                // Job buttons replace the target's settings as a whole rather than being merged,
                // and their logos are copied afterwards.
                target.JobButtons = source.JobButtons.DeepClone();
                import_successful &= TransferJobButtonLogos(base_directories, source, target);
            }

            if (import_options.TransferAnnotations)
            {
                _progress.UpdateProgress("Importing Annotations", 75);
                // Annotation tools are replaced as a whole too.
                target.AnnotationTools = source.AnnotationTools.DeepClone();
            }
            if (import_options.TransferDictionaries)
            {
                _progress.UpdateProgress("Importing Dictionaries", 80);
                import_successful &= TransferAllDictionaries(base_directories);
            }
            else
            {
                _logger.LogInformation("Skipping Import of Dictionaries");
            }

            if (import_options.TransferResources)
            {
                _progress.UpdateProgress("Importing Resources Folder", 85);
                import_successful &= TransferResourcesFolder(base_directories);
            }
            else
            {
                _logger.LogInformation("Skipping Import of Resources");
            }

            _progress.UpdateProgress("Validating References", 90);
            // Reference validation runs against the live configuration after all merges. A failure
            // marks the import failed but does not stop the save below.
            import_successful &= ConfigurationReferenceValidator.ValidateAllReferences(_appContext.AppConfig,
                new NullItemProgress(_logger, null, null, 100, 0), _logger).Succeeded;

            var final_status = $"Import {(import_successful ? "Successful" : "Failed")}";
            // Progress reaches 100 before the save, so an exception thrown while saving shows only
            // in the log and in the false return.
            _progress.UpdateProgress(final_status, 100);

            // Make sure all pending saves are complete before we validate and save
            _appContext.WaitForPendingSaves();

            // The config is saved even when import_successful is false; only an exception prevents
            // the save.
            SettingsValidator.ValidateFullConfig(_appContext.AppConfig, true);
            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
            return import_successful;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Copies either the common header logo or the column logos, never both. If the header logo
    /// named in the source settings exists under the source Pages folder, only that file is copied
    /// and the live CommonHeaderLogoPath is pointed at its target. Otherwise every entry in
    /// ColumnLogoPaths is copied from the source Columns folder. Entries that resolve outside their
    /// folder are skipped with a warning, and existing target files are overwritten.
    /// </summary>
    private bool TransferJobButtonLogos(BaseDirectories base_directories, SettingItems source, SettingItems target)
    {
        var job_button_logos = new List<string>();
        try
        {
            var source_path = Path.Combine(base_directories.Source, @"Job Buttons\Pages");
            // Only the file name of the stored header path is kept, so a path recorded on another
            // machine is looked up in the export's Pages folder.
            var logo_path = Path.Combine(source_path, Path.GetFileName(source.JobButtons.CommonHeaderLogoPath));

            string target_path;
            if (!string.IsNullOrEmpty(logo_path) && File.Exists(logo_path))
            {
                // Copy common header logo
                job_button_logos.Add(Path.GetFileName(logo_path));
                target_path = Path.Combine(base_directories.Target, @"Job Buttons\Pages");
                _appContext.AppConfig.JobButtons.CommonHeaderLogoPath = Path.Combine(target_path, Path.GetFileName(logo_path));
            }
            else
            {
                // Copy column logos
                source_path = Path.Combine(base_directories.Source, @"Job Buttons\Columns");
                // A null ColumnLogoPaths becomes an empty list, which leaves nothing to copy.
                job_button_logos = (source.JobButtons.ColumnLogoPaths ?? new List<string>()).ToList();
                target_path = Path.Combine(base_directories.Target, @"Job Buttons\Columns");
            }

            if (job_button_logos.Count > 0)
            {
                Directory.CreateDirectory(target_path);
                for (var i = 0; i < job_button_logos.Count; i++)
                {
                    if (!string.IsNullOrEmpty(job_button_logos[i]))
                    {
                        var source_file_path = Path.Combine(source_path, job_button_logos[i]);
                        var target_file_path = Path.Combine(target_path, job_button_logos[i]);
                        // Example: the entry "..\other.png" resolves to the parent of the Columns
                        // folder and is skipped. A rooted entry makes Path.Combine return the
                        // entry itself, and it is rejected too unless it lies under the folder.
                        if (!IsWithinFolder(source_path, source_file_path) || !IsWithinFolder(target_path, target_file_path))
                        {
                            _logger.LogWarning("Skipping job button logo outside the logo folder: {logo}", job_button_logos[i]);
                            continue;
                        }
                        File.Copy(source_file_path, target_file_path, true);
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
    /// Leaves a blank path untouched; otherwise keeps just the file name and places it under the
    /// common data folder's Pages folder.
    /// </summary>
    private void RefreshJobButtonCommonHeaderLogoPath(JobButtonsConfiguration job_buttons, string data_folder)
    {
        if (!string.IsNullOrWhiteSpace(job_buttons.CommonHeaderLogoPath))
        {
            job_buttons.CommonHeaderLogoPath = PathUtil.Combine(_appContext.CommonDataFolder,
                                                                    @"Job Buttons\Pages",
                                                                    Path.GetFileName(job_buttons.CommonHeaderLogoPath));
        }
    }

    /// <summary>
    /// For each listed job, copies the top-level files of Separator_Pages\&lt;job name&gt;,
    /// overwriting existing files. A missing source Separator_Pages folder, an empty list or a job
    /// without its own folder copies nothing and still returns true.
    /// </summary>
    private bool TransferCustomSeparators(BaseDirectories base_directories, List<string> selected_job_names)
    {
        try
        {
            var selected_job_name_count = selected_job_names.Count;
            if (selected_job_name_count > 0)
            {
                var source_path = PathUtil.Combine(base_directories.Source, "Separator_Pages");
                var target_path = PathUtil.Combine(base_directories.Target, "Separator_Pages");

                if (Directory.Exists(source_path))
                {
                    Directory.CreateDirectory(target_path);

                    for (var i = 0; i < selected_job_name_count; i++)
                    {
                        // A job name such as "." or ".." resolves to the separator folder itself
                        // or above it, so it is skipped: IsWithinFolder requires a path strictly
                        // inside the folder.
                        if (!IsWithinFolder(source_path, Path.Combine(source_path, selected_job_names[i])) ||
                            !IsWithinFolder(target_path, Path.Combine(target_path, selected_job_names[i])))
                        {
                            _logger.LogWarning("Skipping separators for job outside the separator folder: {job}", selected_job_names[i]);
                            continue;
                        }
                        if (Directory.Exists(Path.Combine(source_path, selected_job_names[i])))
                        {
                            var files = Directory.GetFiles(Path.Combine(source_path, selected_job_names[i]));
                            foreach (var file in files)
                            {
                                var file_name = Path.GetFileName(file);
                                var target_file_path = Path.Combine(Path.Combine(target_path, selected_job_names[i]),
                                    file_name);
                                Directory.CreateDirectory(Path.GetDirectoryName(target_file_path));
                                File.Copy(file, target_file_path, true);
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
    /// Copies the license file from the source folder into the config file's folder only when none
    /// exists there, and never overwrites one. Returns (true, true) when the file was copied,
    /// (true, false) when nothing was needed, and (false, false) if anything throws.
    /// </summary>
    private (bool, bool) ImportLicenseFile(ImportConfigurationOptions import_options)
    {
        try
        {
            var licenseFilePath = Path.Combine(Path.GetDirectoryName(_appContext.ConfigFile.FilePath ?? string.Empty), LICENSE_FILE);
            var backupLicenseFilePath = Path.Combine(import_options.SourceFolder, LICENSE_FILE);

            if (!File.Exists(licenseFilePath) && File.Exists(backupLicenseFilePath))
            {
                _logger.LogInformation("Importing the license file from the backup");
                File.Copy(backupLicenseFilePath, licenseFilePath);
                return (true, true);
            }
            return (true, false);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return (false, false);
        }
    }

    /// <summary>
    /// For each selected KFI that has a template, sets the target KFI's TemplatePath to the bare
    /// file name and copies the image into Target\Templates. The image is looked for in the source
    /// Templates folder if that folder exists, otherwise in the source root. Example: a
    /// TemplatePath ending in form.png becomes "form.png", and Source\Templates\form.png is copied
    /// over Target\Templates\form.png. The path is rewritten even when no image file is found.
    /// </summary>
    private bool TransferTemplateImages(BaseDirectories base_directories,
        PrimaryConfigurationCollection<KfiConfiguration> source_kfis,
        PrimaryConfigurationCollection<KfiConfiguration> target_kfis,
        List<string> selected_kfi_names)
    {

        try
        {
            var base_source_path = Path.Combine(base_directories.Source, "Templates");

            for (var i = 0; i < selected_kfi_names.Count; i++)
            {
                var kfi_name = selected_kfi_names[i];
                var source_kfi = source_kfis[kfi_name];
                // KFIs with no TemplatePath are left untouched.
                if (!string.IsNullOrEmpty(source_kfi.TemplatePath))
                {
                    var target_kfi = target_kfis[kfi_name];
                    var template_name = Path.GetFileName(source_kfi.TemplatePath);

                    target_kfi.TemplatePath = new PathSetting(template_name);
                    string source_file_path;
                    // Check Templates folder first, check farther back, in the case of a migrated Parent TemplatePath
                    if (Directory.Exists(base_source_path))
                    {
                        source_file_path = Path.Combine(base_source_path, template_name);
                    }
                    else
                    {
                        source_file_path = Path.Combine(base_directories.Source, template_name);
                    }

                    var target_file_path = Path.Combine(base_directories.Target, DataFolders.Templates, template_name);
                    if (File.Exists(source_file_path))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(target_file_path)!);
                        File.Copy(source_file_path, target_file_path, true);
                    }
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
    /// True only when path lies strictly inside folder once both are made absolute; case is
    /// ignored. Example: for the folder C:\Data, C:\Data\a.txt passes, but C:\Data itself fails,
    /// and so does C:\DataX\a.txt, because the prefix includes the trailing separator. An empty
    /// folder stands for the current directory.
    /// </summary>
    private static bool IsWithinFolder(string folder, string path)
    {
        var folder_path = Path.TrimEndingDirectorySeparator(Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder));
        var full_path = Path.GetFullPath(path);
        return full_path.StartsWith(folder_path + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Copies one named file and overwrites the target. Names that escape either folder are skipped
    /// with a warning, and a missing source file is ignored. With backup_files set, an existing
    /// target is first copied into a Backup subfolder under a timestamped name. There is no catch
    /// here, so exceptions reach the caller.
    /// </summary>
    private void TransferFile(string source_folder, string target_folder, bool backup_files, string file_name)
    {
        if (!IsWithinFolder(source_folder, Path.Combine(source_folder, file_name)) ||
            !IsWithinFolder(target_folder, Path.Combine(target_folder, file_name)))
        {
            _logger.LogWarning("Skipping file outside the data folder: {file}", file_name);
            return;
        }
        var source_file_file_path = Path.Combine(source_folder, file_name);
        if (File.Exists(source_file_file_path))
        {
            // The target folder is created only once a source file is known to exist.
            Directory.CreateDirectory(target_folder);
            if (backup_files)
            {
                var target_file_path = Path.Combine(target_folder, file_name);
                if (File.Exists(target_file_path))
                {
                    var backup_path = Path.Combine(target_folder, "Backup");
                    Directory.CreateDirectory(backup_path);
                    var backup_target_path = Path.Combine(backup_path,
                        string.Format(CONFIG_BACKUP_FORMAT, DateTime.Now, file_name));
                    File.Copy(target_file_path, backup_target_path, true);
                }
            }
            File.Copy(source_file_file_path, Path.Combine(target_folder, file_name), true);
        }
    }

    /// <summary>
    /// Copies every top-level file of one relative subfolder from source to target, overwriting
    /// without backup; subfolders are not copied. A missing or empty source folder returns true
    /// with nothing done. An exception returns false, possibly after some files were already
    /// copied.
    /// </summary>
    private bool TransferFiles(BaseDirectories base_directories, string relative_folder_path)
    {
        try
        {
            var source_folder_path = PathUtil.Combine(base_directories.Source, relative_folder_path);
            var target_folder_path = PathUtil.Combine(base_directories.Target, relative_folder_path);
            if (Directory.Exists(source_folder_path) && Directory.GetFiles(source_folder_path).Length > 0)
            {
                Directory.CreateDirectory(target_folder_path);
                var source_files_paths = Directory.GetFiles(source_folder_path);
                foreach (var source_file_path in source_files_paths)
                {
                    File.Copy(source_file_path,
                        Path.Combine(target_folder_path,
                            Path.GetFileName(source_file_path)), true);
                }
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
    /// Same as TransferFiles, except that each existing target file is first copied into
    /// Target\&lt;folder&gt;\Backup under a CONFIG_BACKUP_FORMAT name.
    /// </summary>
    private bool TransferFilesBackingUpExisting(BaseDirectories base_directories, string relative_folder_path)
    {
        try
        {
            var source_folder_path = PathUtil.Combine(base_directories.Source, relative_folder_path);
            var target_folder_path = PathUtil.Combine(base_directories.Target, relative_folder_path);

            if (Directory.Exists(source_folder_path) && Directory.GetFiles(source_folder_path).Length > 0)
            {
                Directory.CreateDirectory(target_folder_path);
                var source_files_paths = Directory.GetFiles(source_folder_path);
                foreach (var source_file_path in source_files_paths)
                {
                    var target_file_path = Path.Combine(target_folder_path,
                                                              Path.GetFileName(source_file_path));
                    if (File.Exists(target_file_path))
                    {
                        var backup_path = Path.Combine(target_folder_path, "Backup");
                        Directory.CreateDirectory(backup_path);
                        var backup_target_path = Path.Combine(backup_path,
                            string.Format(CONFIG_BACKUP_FORMAT, DateTime.Now, Path.GetFileName(source_file_path)));
                        File.Copy(target_file_path, backup_target_path, true);
                    }
                    File.Copy(source_file_path, target_file_path, true);
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("Transfer files failed. Ex={ex}", ex);
            return false;
        }
    }

    private bool TransferAllJobButtonLogos(BaseDirectories base_directories)
    {
        // The non-short-circuit & makes sure the column logos are still copied when the page logos
        // fail.
        return TransferFiles(base_directories, DataFolders.JobButtonPageLogos) & TransferFiles(base_directories, DataFolders.JobButtonColumnLogos);
    }

    private bool TransferAllLookups(BaseDirectories base_directories, bool backup_existing)
    {
        if (backup_existing)
        {
            return TransferFilesBackingUpExisting(base_directories, DataFolders.Lookups);
        }
        else
        {
            return TransferFiles(base_directories, DataFolders.Lookups);
        }
    }

    /// <summary>
    /// Stops at the first lookup whose copy throws and returns false; lookups copied before it stay
    /// in place.
    /// </summary>
    private bool TransferSelectedLookups(BaseDirectories base_directories, List<string> selected_lookups)
    {
        try
        {


            var source_folder_path = PathUtil.Combine(base_directories.Source, DataFolders.Lookups);
            var target_folder_path = PathUtil.Combine(base_directories.Target, DataFolders.Lookups);

            foreach (var lookup in selected_lookups)
            {
                // .txt is appended to each name, so the selections hold lookup names without an
                // extension.
                TransferFile(source_folder_path, target_folder_path, true, lookup + ".txt");
            }
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("Transfer selected lookups failed. Ex={ex}", ex);
            return false;
        }
    }
    private bool TransferAllCustomSeparators(BaseDirectories base_directories, SettingItems source)
    {
        return TransferCustomSeparators(base_directories, source.Jobs.Names.ToList());
    }

    private bool TransferAllDictionaries(BaseDirectories base_directories)
    {
        return TransferFiles(base_directories, DataFolders.Dictionaries);
    }

    private bool TransferResourcesFolder(BaseDirectories base_directories)
    {
        return TransferFiles(base_directories, DataFolders.Resources);
    }
}
