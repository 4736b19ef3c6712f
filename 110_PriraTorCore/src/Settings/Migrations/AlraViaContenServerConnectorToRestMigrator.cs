/*
 * Moves configuration from the AlraVia.ContentServer connector to its REST successor. Execute
 * first writes a timestamped backup of the current settings. It then migrates a deep clone:
 * connection profiles, jobs with their import profiles, KFIs with their fields, and uploads. Each
 * of these switches the old connector id to the new one and remaps its connector settings. Every
 * item gets a MigrationContext over one shared warning list. The clone is saved to the config file
 * and swapped into the app context only if the save succeeds; any exception becomes a failed
 * result.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using FluentResults;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriraTor.Core.Settings.Migrations
{
    public class AlraViaContenServerConnectorToRestMigrator : IMigrationTool
    {
        /// <summary>
        /// Matched case-insensitively by IsTargetConnector; every migrated item and setting key
        /// moves to NEW_CONNECTOR_ID.
        /// </summary>
        private const string OLD_CONNECTOR_ID = "AlraVia.ContentServer";
        private const string NEW_CONNECTOR_ID = "AlraVia.ContentServer.Rest";
        private const string CREDENTIALS_AUTHENTICATION = "Credentials";
        private const string ALRAVIA_DIRECTORY_SERVICES_AUTHENTICATION = "AlraVia Directory Services";

        // only these authentication methods are currently supported
        private static readonly string[] SUPPORTED_AUTHENTICATION_METHODS =
        [
            CREDENTIALS_AUTHENTICATION,
            ALRAVIA_DIRECTORY_SERVICES_AUTHENTICATION
        ];

        private readonly ILogger _logger;
        private readonly Common.AppContext _appContext;
        private readonly AppConfigurationManager _configurationManager;

        public AlraViaContenServerConnectorToRestMigrator(
            ILogger logger, 
            IApplicationInfo application_info,
            Common.AppContext app_context)
        {
            _logger = logger;
            _appContext = app_context;
            // The manager that writes both the backup and the final file, built with the context's
            // license.
            _configurationManager = new AppConfigurationManager(
                logger, 
                application_info, 
                app_context.License);
        }

        /// <summary>
        /// On success the result carries the warnings collected from all items, possibly none;
        /// failures come from the backup, the save or a caught exception.
        /// </summary>
        public Result<IReadOnlyList<MigrationWarning>> Execute()
        {
            try
            {
                var backupResult = BackupConfiguration();
                // A failed backup returns before any setting is touched.
                if (backupResult.IsFailed)
                    return backupResult;

                // always work on a clone of the current settings
                var clonedSettings = _appContext.AppConfig.DeepClone();

                // One list shared by every MigrationContext, so warnings appear in item order:
                // profiles, jobs, KFIs, then uploads.
                var warnings = new List<MigrationWarning>();

                // connection profiles
                foreach (var connection_profile in clonedSettings.ConnectionProfiles)
                {
                    var migration_context = new MigrationContext(connection_profile,  warnings);
                    MigrateConnectionProfile(migration_context, connection_profile);
                }

                // jobs
                foreach (var job in clonedSettings.Jobs)
                {
                    var migration_context = new MigrationContext(job, warnings);
                    MigrateJob(migration_context, job);
                }

                // kfis
                foreach (var kfi in clonedSettings.Kfis)
                {
                    var migration_context = new MigrationContext(kfi, warnings);
                    MigrateKfi(migration_context, kfi);
                }

                // uploads
                foreach (var upload in clonedSettings.Uploads)
                {
                    var migration_context = new MigrationContext(upload, warnings);
                    MigrateUpload(migration_context, upload);
                }

                // save changes
                _logger.LogInformation("Applying configuration changes");

                // The in-memory settings are replaced only once the save has succeeded, so a failed
                // save leaves them as the file holds them.
                var saveResult = _configurationManager.Save(clonedSettings, _appContext.ConfigFile);
                if (saveResult.IsSuccess)
                {
                    _appContext.AppConfig = clonedSettings;
                    return warnings;
                }

                return saveResult;
            }
            catch (Exception exception)
            {
                // An exception midway leaves the app context's settings untouched, since only the
                // clone was changed.
                _logger.LogError("Migration failed. Ex={Exception}", exception);
                return Result.Fail($"Migration failed. Error = {exception.Message}");
            }
        }

        private Result BackupConfiguration()
        {
            // Creates the Backups folder under the common data folder if needed; an existing
            // folder is left as it is.
            var backupFolder = Path.Combine(_appContext.CommonDataFolder, "Backups");
            Directory.CreateDirectory(backupFolder);

            // Uses local time to the second; two backups in the same second share a name, and
            // File.Create below overwrites the first.
            var fileName = $"{DateTime.Now:yyyyMMdd_HHmmss}_migrate otcs to rest.cfg";
            var backupFile = Path.Combine(backupFolder, fileName);
            _logger.LogInformation("Backup up configuration to '{BackupFile:l}'", backupFile);

            using var file_stream = File.Create(backupFile);
            // Writes the settings as they were before migration; the stream is closed when the
            // method returns.
            return _configurationManager.SaveToStream(_appContext.AppConfig, file_stream);
        }

        private void MigrateConnectionProfile(MigrationContext migration_context, ConnectionProfileConfiguration connection_profile)
        {
            // Only export profiles are rewritten here; import profiles are reached through each
            // job's ImportFileConnectorProfiles.
            if (connection_profile.Type == ConnectionTypes.Export && IsTargetConnector(connection_profile.TargetId))
            {
                connection_profile.TargetId = NEW_CONNECTOR_ID;

                MigrateConnectionSettings(migration_context, connection_profile.ConnectorSettings);
            }
        }

        private void MigrateJob(MigrationContext migration_context, JobConfiguration job)
        {
            foreach (var profile in job.ImportFileConnectorProfiles)
            {
                MigrateImportProfile(migration_context, profile);
            }

            // Job output to the old connector is not migrated: the job keeps its IntegrationType,
            // and only a warning is logged and recorded.
            if (IsTargetConnector(job.IntegrationType))
            {
                _logger.LogWarning("Unable to migrate job output to connector '{ConnectorId:l}'. This feature is not supported. Job='{Name:l}'", NEW_CONNECTOR_ID, job.Name);
                migration_context.AddWarning($"Unable to migrate job output. Target connector does not support this feature.");
            }
        }

        /// <summary>
        /// Profiles on any other connector are skipped; a matching one gets the new id, migrated
        /// connection settings and remapped ImportDocument settings.
        /// </summary>
        private void MigrateImportProfile(MigrationContext migration_context, ImportConnectorProfile import_profile)
        {
            if (IsTargetConnector(import_profile.ConnectorId))
            {
                _logger.LogInformation("Migrating import profile '{Name:l}' (Uid={Uid:l}) connection settings to connector '{ConnectorId:l}'", import_profile.Name, import_profile.Uid, NEW_CONNECTOR_ID);

                import_profile.ConnectorId = NEW_CONNECTOR_ID;

                MigrateConnectionSettings(migration_context, import_profile.ConnectorSettings);

                ConnectorSettingsRemapper.RemapConnectorId(import_profile.ConnectorSettings, ConnectorSettingCategories.ImportDocument, OLD_CONNECTOR_ID, NEW_CONNECTOR_ID);
            }
        }

        private void MigrateKfi(MigrationContext migration_context, KfiConfiguration kfi)
        {
            // Records whether the KFI itself moved to the new connector, so fields with no
            // connector of their own can follow it.
            var usesConnector = false;

            if (IsTargetConnector(kfi.EdrmsIntegrationType))
            {
                _logger.LogInformation("Migrating kfi '{Name:l}' (Uid={Uid:l}) connection settings to connector '{ConnectorId:l}'", kfi.Name, kfi.Meta.Uid, NEW_CONNECTOR_ID);

                kfi.EdrmsIntegrationType = NEW_CONNECTOR_ID;

                MigrateConnectionSettings(migration_context, kfi.ConnectorSettings);

                usesConnector = true;
            }

            foreach (var field in kfi.Fields)
            {
                MigrateKfiField(migration_context, field, usesConnector);
            }
        }

        private void MigrateKfiField(MigrationContext migration_context, KfiFieldConfiguration field, bool kfi_uses_connector)
        {
            // There are three cases. A field whose own alternative is the old connector gets the
            // new id plus connection and browse settings. A field with no alternative under a
            // migrated KFI gets only browse settings. Any other field is left alone.
            if (IsTargetConnector(field.AlternativeEdrms))
            {
                // Index is shown one-based in the log, so index 0 appears as field #1.
                _logger.LogInformation("Migrating kfi field #{Number} '{Name:l}' alternative connection settings to connector '{ConnectorId:l}'", (field.Index + 1), field.Name, NEW_CONNECTOR_ID);

                field.AlternativeEdrms = NEW_CONNECTOR_ID;

                MigrateConnectionSettings(migration_context, field.ConnectorSettings);

                MigrateBrowseSettings(migration_context, field);
            }
            else if (string.IsNullOrEmpty(field.AlternativeEdrms) && kfi_uses_connector)
            {
                _logger.LogInformation("Migrating kfi field #{Number} '{Name:l}' browse settings to connector '{ConnectorId:l}:", (field.Index + 1), field.Name, NEW_CONNECTOR_ID);

                MigrateBrowseSettings(migration_context, field);
            }
        }

        private void MigrateBrowseSettings(MigrationContext migration_context, KfiFieldConfiguration field)
        {
            // Remaps the KfiBrowseValue and ValidateValues categories; the callers handle
            // connection settings separately.
            ConnectorSettingsRemapper.RemapConnectorId(field.ConnectorSettings, ConnectorSettingCategories.KfiBrowseValue, OLD_CONNECTOR_ID, NEW_CONNECTOR_ID);

            ConnectorSettingsRemapper.RemapConnectorId(field.ConnectorSettings, ConnectorSettingCategories.ValidateValues, OLD_CONNECTOR_ID, NEW_CONNECTOR_ID);
        }

        private void MigrateUpload(MigrationContext migration_context, UploadConfiguration upload)
        {
            // Uploads select their connector through EdrmsTab; a match gets the new id, migrated
            // connection settings and remapped UploadDocument settings.
            if (IsTargetConnector(upload.EdrmsTab))
            {
                _logger.LogInformation("Migrating upload '{Name:l}' (Uid={Uid:l}) connection settings to connector '{ConnectorId:l}'", upload.Name, upload.Meta.Uid, NEW_CONNECTOR_ID);

                upload.EdrmsTab = NEW_CONNECTOR_ID;

                MigrateConnectionSettings(migration_context, upload.ConnectorSettings);

                ConnectorSettingsRemapper.RemapConnectorId(upload.ConnectorSettings, ConnectorSettingCategories.UploadDocument, OLD_CONNECTOR_ID, NEW_CONNECTOR_ID);
            }
        }

        private static bool IsTargetConnector(string integration_id)
        {
            // The match ignores case under the current culture, so "alravia.contentserver" also
            // matches. A null id never matches.
            return string.Equals(integration_id, OLD_CONNECTOR_ID, StringComparison.CurrentCultureIgnoreCase);
        }

        private void MigrateConnectionSettings(MigrationContext migration_context, IDictionary<string, string> connector_settings)
        {
            // The remap runs before the store is built for the new id and connection category, so
            // the reads below see the remapped values.
            ConnectorSettingsRemapper.RemapConnectorId(connector_settings, ConnectorSettingCategories.Connection, OLD_CONNECTOR_ID, NEW_CONNECTOR_ID);

            var setting_store = new ConnectorIdAndCategoryAwareSettingsStore(NEW_CONNECTOR_ID, ConnectorSettingCategories.Connection, connector_settings, _logger);

            // Values are read before the obsolete keys are removed; a missing AuthenticationMode
            // falls back to Credentials and a missing Username to an empty string.
            var serverUrl = setting_store.GetValue("ServerAddress");
            var username = setting_store.GetValue("Username", new ConnectorSettingValueOptions { DefaultValue = string.Empty});
            var authenticationMethod = setting_store.GetValue("AuthenticationMode", new ConnectorSettingValueOptions { DefaultValue = CREDENTIALS_AUTHENTICATION });
            
            // remove obsolete settings
            setting_store.Remove("AuthenticationMode");
            setting_store.Remove("ImpersonateUser");
            setting_store.Remove("ServerVersion");
            setting_store.Remove("AuthenticationEndpointSuffix");
            setting_store.Remove("OTDirectoryServicesEndpointSuffix");
            setting_store.Remove("ContentServiceEndpointSuffix");
            setting_store.Remove("DocumentManagementEndpointSuffix");
            setting_store.Remove("MemberServiceEndpointSuffix");
            setting_store.Remove("WorkflowServiceEndpointSuffix");
            setting_store.Remove("RecordsManagementEndpointSuffix");
            setting_store.Remove("SecurityManagementEndpointSuffix");
            
            // replace unsupported authentication methods with default
            if (!SUPPORTED_AUTHENTICATION_METHODS.Contains(authenticationMethod, StringComparer.CurrentCultureIgnoreCase))
            {
                _logger.LogWarning("Authentication method '{AuthenticationMethod:l}' is not supported, using default of '{DefaultMethod:l}' instead", authenticationMethod, CREDENTIALS_AUTHENTICATION);

                migration_context.AddWarning($"Authentication method '{authenticationMethod}' is not supported, using default of '{CREDENTIALS_AUTHENTICATION}' instead");

                authenticationMethod = CREDENTIALS_AUTHENTICATION;
            }

            // reformat server url
            if (!string.IsNullOrEmpty(serverUrl))
            {
                // All trailing slashes are trimmed before "/OTCS/CS.exe" is appended, so a base
                // ending in "/" or "//" still gets one separator; a missing address is left as it
                // is.
                serverUrl = serverUrl.TrimEnd('/') + "/OTCS/CS.exe";
            }

            // split up username into domain and username
            var domain = string.Empty;
            if (!string.IsNullOrEmpty(username) && username.Contains('\\'))
            {
                domain = username.Substring(0, username.IndexOf('\\'));
                username = username.Substring(username.IndexOf('\\') + 1);
            }

            // set new values
            setting_store.SetValue("ServerAddress", serverUrl, new ConnectorSettingValueOptions { DefaultValue = string.Empty });
            setting_store.SetValue("AuthenticationMethod", authenticationMethod, new ConnectorSettingValueOptions { DefaultValue = CREDENTIALS_AUTHENTICATION });
            setting_store.SetValue("Username", username, new ConnectorSettingValueOptions { DefaultValue = string.Empty });
            setting_store.SetValue("Domain", domain, new ConnectorSettingValueOptions { DefaultValue = string.Empty });
        }
    }
}
