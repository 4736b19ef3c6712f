/*
 * Moves every reference to the connector id in OLD_CONNECTOR_ID over to NEW_CONNECTOR_ID across
 * the application configuration and saves it. After a timestamped backup, Execute walks connection
 * profiles, jobs with their import profiles, KFIs with their fields, and uploads, working on the
 * value from DeepClone. Wherever an id matches, it is replaced and the relevant setting categories
 * are passed to ConnectorSettingsRemapper with both ids. All MigrationContext objects share one
 * warning list, returned after a successful save; a failed backup or save, or an exception, comes
 * back as a failed Result.
 */
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Core.Integrations.Connectors;
using FluentResults;
using Microsoft.Extensions.Logging;
using PriraTor.IO;
using PriraTor.Settings;

namespace PriraTor.Core.Settings.Migrations;

public class HPRecordsManagerConnectorToTrimNetMigrator : IMigrationTool
{
    /// <summary>
    /// Matched case-insensitively by IsTargetConnector, so other casings of this id are migrated
    /// too.
    /// </summary>
    private const string OLD_CONNECTOR_ID = "HP.RecordsManager";
    private const string NEW_CONNECTOR_ID = "TrimNet";

    private readonly ILogger _logger;
    private readonly Core.Common.AppContext _appContext;
    private readonly AppConfigurationManager _configurationManager;

    public HPRecordsManagerConnectorToTrimNetMigrator(ILogger logger, Common.IApplicationInfo application_info, Core.Common.AppContext app_context)
    {
        _logger = logger;
        _appContext = app_context;
        _configurationManager = new AppConfigurationManager(logger, application_info, app_context.License);
    }

    public Result<IReadOnlyList<MigrationWarning>> Execute()
    {
        try
        {
            //First create a backup of the current configuration so we can revert if anything goes wrong
            var backup_result = BackupConfiguration();
            // A failed backup ends the run before anything is changed or saved.
            if (backup_result.IsFailed)
                return backup_result;

            var app_config = _appContext.AppConfig.DeepClone();
            var warnings = new List<MigrationWarning>();

            //Go through all the configuration to find what needs to be migrated

            foreach (var connection_profile in app_config.ConnectionProfiles)
            {
                // Each top-level object gets its own context so a warning names the object it
                // concerns, while every context appends to the same warnings list.
                var migration_context = new MigrationContext(connection_profile, warnings);
                MigrateConnectionProfile(migration_context, connection_profile);
            }
            
            foreach (var job in app_config.Jobs)
            {
                var migration_context = new MigrationContext(job, warnings);
                MigrateJob(migration_context, job);
            }

            foreach (var kfi in app_config.Kfis)
            {
                var migration_context = new MigrationContext(kfi, warnings);
                MigrateKfi(migration_context, kfi);
            }

            foreach (var upload in app_config.Uploads)
            {
                var migration_context = new MigrationContext(upload, warnings);
                MigrateUpload(migration_context, upload);
            }

            _logger.LogInformation("Applying configuration changes");
            // Replaced only once saved, so memory keeps the file's values if writing the file
            // fails.
            var result = _configurationManager.Save(app_config, _appContext.ConfigFile);
            if(result.IsSuccess)
            {
                _appContext.AppConfig = app_config;
                // List<T> implements IReadOnlyList<T>, so this cast never yields null; the list
                // holds whatever warnings the contexts added.
                return Result.Ok(warnings as IReadOnlyList<MigrationWarning>);
            }
            return result;
        }
        catch (Exception ex)
        {
            // Any exception, including I/O errors from the backup, is logged and turned into a
            // failed Result, so callers only need to check the Result.
            _logger.LogError(ex, "Migration failed. Ex={Exception}", ex);
            return Result.Fail("Migration failed. Error = " + ex.Message);
        }
    }

    private Result BackupConfiguration()
    {
        var backup_dir = Path.Combine(_appContext.CommonDataFolder, "Backups");
        Directory.CreateDirectory(backup_dir);
        // Timestamped to the second, so two runs in the same second share a name and File.Create
        // overwrites the first backup.
        var backup_path = Path.Combine(backup_dir, $"{DateTime.Now:yyyyMMdd_HHmmss}_migrate trim com to net.cfg");
        _logger.LogInformation("Backup up configuration to {BackupFile}", backup_path);
        using var fs = File.Create(backup_path);
        return _configurationManager.SaveToStream(_appContext.AppConfig, fs);
    }

    private void MigrateConnectionProfile(MigrationContext migration_context, ConnectionProfileConfiguration connection_profile)
    {
        // Only Connector-type profiles are considered; other connection types are left alone even
        // when TargetId matches.
        if(connection_profile.Type == ConnectionTypes.Connector && IsTargetConnector(connection_profile.TargetId))
        {
            connection_profile.TargetId = NEW_CONNECTOR_ID;
            MigrateConnectionSettings(migration_context, connection_profile.ConnectorSettings);
        }
    }

    private void MigrateJob(MigrationContext migration_context, JobConfiguration job)
    {
        // Import profiles are checked on every job, whatever the job's own IntegrationType,
        // because each profile carries its own ConnectorId.
        foreach (var import_profile in job.ImportFileConnectorProfiles)
        {
            MigrateImportProfile(migration_context, import_profile);
        }

        if(IsTargetConnector(job.IntegrationType))
        {
            _logger.LogInformation("Migrating job {Name} (Uid={Uid}) connection settings to connector {ConnectorId}", job.Name, job.Meta.Uid, NEW_CONNECTOR_ID);
            job.IntegrationType = NEW_CONNECTOR_ID;
            MigrateConnectionSettings(migration_context, job.ConnectorSettings);
            // Besides the Connection category, a job also has its OutputDocument category
            // remapped.
            ConnectorSettingsRemapper.RemapConnectorId(job.ConnectorSettings, ConnectorSettingCategories.OutputDocument, OLD_CONNECTOR_ID, NEW_CONNECTOR_ID);
        }
    }

    private void MigrateImportProfile(MigrationContext migration_context, ImportConnectorProfile import_profile)
    {
        if(IsTargetConnector(import_profile.ConnectorId))
        {
            _logger.LogInformation("Migrating import profile {Name} (Uid={Uid}) connection settings to connector {ConnectorId}", import_profile.Name, import_profile.Uid, NEW_CONNECTOR_ID);
            import_profile.ConnectorId = NEW_CONNECTOR_ID;
            MigrateConnectionSettings(migration_context, import_profile.ConnectorSettings);
            // Import profiles also get the ImportDocument category remapped.
            ConnectorSettingsRemapper.RemapConnectorId(import_profile.ConnectorSettings, ConnectorSettingCategories.ImportDocument, OLD_CONNECTOR_ID, NEW_CONNECTOR_ID);
        }
    }

    private void MigrateKfi(MigrationContext migration_context, KfiConfiguration kfi)
    {
        // True only when the KFI itself pointed at the old connector; fields without an
        // alternative EDRMS depend on it to have their browse settings remapped.
        bool kfi_uses_connector = false;
        if(IsTargetConnector(kfi.EdrmsIntegrationType))
        {
            _logger.LogInformation("Migrating kfi {Name} (Uid={Uid}) connection settings to connector {ConnectorId}", kfi.Name, kfi.Meta.Uid, NEW_CONNECTOR_ID);
            kfi.EdrmsIntegrationType = NEW_CONNECTOR_ID;
            MigrateConnectionSettings(migration_context, kfi.ConnectorSettings);
            kfi_uses_connector = true;
        }

        foreach (var field in kfi.Fields)
        {
            MigrateKfiField(migration_context, field, kfi_uses_connector);
        }
    }

    private void MigrateKfiField(MigrationContext migration_context, KfiFieldConfiguration field, bool kfi_uses_connector)
    {
        // A field whose alternative is the old connector gets its id, Connection and browse
        // settings migrated. A field with an empty alternative only has its browse settings moved,
        // and only if the KFI was migrated. For example, an empty AlternativeEdrms in a KFI whose
        // EdrmsIntegrationType was the old id takes the second branch. A field naming some other
        // connector is left as is.
        if (IsTargetConnector(field.AlternativeEdrms))
        {
            // Index + 1 gives a 1-based log number, so Index 0 logs as #1.
            _logger.LogInformation("Migrating kfi field #{Number} {Name} alternative connection settings to connector {ConnectorId}", field.Index + 1, field.Name, NEW_CONNECTOR_ID);
            field.AlternativeEdrms = NEW_CONNECTOR_ID;
            MigrateConnectionSettings(migration_context, field.ConnectorSettings);
            MigrateBrowseSettings(migration_context, field);
        }
        else if (string.IsNullOrEmpty(field.AlternativeEdrms) && kfi_uses_connector)
        {
            _logger.LogInformation("Migrating kfi field #{Number} {Name} browse settings to connector {ConnectorId}", field.Index + 1, field.Name, NEW_CONNECTOR_ID);
            MigrateBrowseSettings(migration_context, field);
        }
    }

    private void MigrateBrowseSettings(MigrationContext migration_context, KfiFieldConfiguration field)
    {
        // Browse settings span two categories, KfiBrowseValue and ValidateValues, both passed with
        // the old and new ids.
        ConnectorSettingsRemapper.RemapConnectorId(field.ConnectorSettings, ConnectorSettingCategories.KfiBrowseValue, OLD_CONNECTOR_ID, NEW_CONNECTOR_ID);
        ConnectorSettingsRemapper.RemapConnectorId(field.ConnectorSettings, ConnectorSettingCategories.ValidateValues, OLD_CONNECTOR_ID, NEW_CONNECTOR_ID);
    }

    private void MigrateUpload(MigrationContext migration_context, UploadConfiguration upload)
    {
        //If the EDRMS function in the scan-desk toolbar is referencing the connector we're about to migrate.
        if(IsTargetConnector(upload.EdrmsTab))
        {
            _logger.LogInformation("Migrating upload {Name} (Uid={Uid}) connection settings to connector {ConnectorId}", upload.Name, upload.Meta.Uid, NEW_CONNECTOR_ID);
            upload.EdrmsTab = NEW_CONNECTOR_ID;
            MigrateConnectionSettings(migration_context, upload.ConnectorSettings);
            // Uploads also get the UploadDocument category remapped.
            ConnectorSettingsRemapper.RemapConnectorId(upload.ConnectorSettings, ConnectorSettingCategories.UploadDocument, OLD_CONNECTOR_ID, NEW_CONNECTOR_ID);
        }
    }

    private static bool IsTargetConnector(string integration_id)
    {
        // A null or empty id never matches because the old id is non-empty; the comparison uses
        // the current culture and ignores case.
        return string.Equals(integration_id, OLD_CONNECTOR_ID, StringComparison.CurrentCultureIgnoreCase);
    }

    private void MigrateConnectionSettings(MigrationContext migration_context, IDictionary<string, string> connector_settings)
    {
       // Every migrated object goes through here for its Connection category, while the callers
       // remap any object-specific categories themselves.
       ConnectorSettingsRemapper.RemapConnectorId(connector_settings, ConnectorSettingCategories.Connection, OLD_CONNECTOR_ID, NEW_CONNECTOR_ID);
    }
}
