/*
 * Migrates application configuration from the legacy integration plugin identified by PLUGIN_ID to
 * the connector identified by CONNECTOR_ID. Execute first writes a timestamped backup of the
 * current configuration, then works on a deep clone: connection profiles, then KFIs and their
 * fields, then uploads. Each migrated item has its plugin property bag translated into
 * category-scoped connector settings, after which the plugin bag is cleared. Only when the clone
 * saves successfully does it replace the in-memory configuration. Upload fields that cannot be
 * dropped are reported back as warnings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PriraTor.Collections;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Primitives.Extensions;
using FluentResults;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using ConnectorSettings = PriraTor.Configuration.Models.ConnectorSettings;

namespace PriraTor.Core.Settings.Migrations;

public class ObjectivePluginToNexusConnectorMigrator: IMigrationTool
{
    /// <summary>
    /// Integration id that marks an item for migration; matched case-insensitively by
    /// IsObjectivePlugin.
    /// </summary>
    private const string PLUGIN_ID = "Objective7";
    /// <summary>
    /// Id written in place of the plugin id, and the connector that every settings store created
    /// here is bound to.
    /// </summary>
    private const string CONNECTOR_ID = "Objective.Nexus";
    
    private readonly ILogger _logger;
    private readonly AppContext _appContext;
    private readonly AppConfigurationManager _configurationManager;

    public ObjectivePluginToNexusConnectorMigrator(ILogger logger, IApplicationInfo application_info, AppContext app_context)
    {
        _logger = logger;
        _appContext = app_context;
        // The configuration manager is built here from the logger, application info and the
        // context's license, and is used for both the backup and the final save.
        _configurationManager = new AppConfigurationManager(logger, application_info, app_context.License);
    }
    
    /// <summary>
    /// Returns the warnings gathered from uploads on success, or a failed result from the backup,
    /// the save or any thrown exception; nothing is applied to the context unless the save
    /// succeeds.
    /// </summary>
    public Result<IReadOnlyList<MigrationWarning>> Execute()
    {
        try
        {
            // The backup is taken from the untouched in-memory configuration before any change, so
            // a failed backup aborts the run with nothing modified.
            var backup_result = BackupConfiguration();
            if (backup_result.IsFailed)
            {
                return backup_result;
            }
            
            // Migration mutates a deep clone, so the live configuration stays unchanged if a later
            // step throws or the save fails.
            var app_config = _appContext.AppConfig.DeepClone();
            var warnings = new List<MigrationWarning>();
            
            foreach (var connection_profile in app_config.ConnectionProfiles)
            {
                MigrateConnectionProfile(connection_profile);
            }

            foreach (var kfi in app_config.Kfis)
            {
                MigrateKfi(kfi);
            }

            foreach (var upload in app_config.Uploads)
            {
                // Only uploads can produce warnings; profile and KFI migration either convert an
                // item or leave it as is.
                var upload_warnings = MigrateUpload(upload);
                warnings.AddRange(upload_warnings);
            }
            
            _logger.LogInformation("Applying configuration changes");
            
            var save_result = _configurationManager.Save(app_config, _appContext.ConfigFile);
            // Warnings are returned only when the save succeeds, and only then is the in-memory
            // configuration replaced. A failed save returns its own failure instead.
            if (save_result.IsSuccess)
                _appContext.AppConfig = app_config;
            return save_result.IsSuccess ? warnings : save_result;
        }
        catch (Exception ex)
        {
            // Any exception from backup, migration or save ends up here and becomes a failed
            // result rather than propagating to the caller.
            _logger.LogError(ex, "Migration failed. Ex={Exception}", ex);
            return Result.Fail($"Migration failed. Error = {ex.Message}");
        }
    }

    /// <summary>
    /// Writes the pre-migration configuration to CommonDataFolder/Backups, creating the folder if
    /// needed. The name is second-resolution, for example 20240131_142501_migrate objective
    /// plugin.cfg, so two runs in the same second target the same file, and File.Create overwrites
    /// it.
    /// </summary>
    private Result BackupConfiguration()
    {
        var backup_folder = Path.Combine(_appContext.CommonDataFolder, "Backups");
        Directory.CreateDirectory(backup_folder);

        var timestamp = $"{DateTime.Now:yyyyMMdd_HHmmss}";
        var backup_file = Path.Combine(backup_folder, $"{timestamp}_migrate objective plugin.cfg");
        
        _logger.LogInformation("Backup up configuration to {BackupFile}", backup_file);
        // The using declaration keeps the stream open until SaveToStream has returned its result,
        // and disposes it when the method exits.
        using var file_stream = File.Create(backup_file);
        return _configurationManager.SaveToStream(_appContext.AppConfig, file_stream);
    }
    
    private void MigrateConnectionProfile(ConnectionProfileConfiguration connection_profile)
    {
        // Only integration-type profiles pointing at the plugin are converted; any other profile
        // passes through untouched.
        if (connection_profile.Type == ConnectionTypes.Integration && IsObjectivePlugin(connection_profile.TargetId))
        {
            connection_profile.TargetId = CONNECTOR_ID;
            
            var connector_settings = CreateSettingsStore(ConnectorSettingCategories.Connection, connection_profile.ConnectorSettings);
            // Plugin properties are read before the Clear below, which discards them.
            MigrateConnectionSettings(connection_profile.PluginSettings.Properties, connector_settings);
            connection_profile.PluginSettings.Clear();
        }
    }

    /// <summary>
    /// Converts the KFI's own integration, then visits every field; the flag tells each field
    /// whether the KFI itself was on the plugin.
    /// </summary>
    private void MigrateKfi(KfiConfiguration kfi)
    {
        var kfi_uses_objective = false;
        
        if (IsObjectivePlugin(kfi.EdrmsIntegrationType))
        {
            _logger.LogInformation("Migrating kfi {Name} (Uid={Uid}) connection settings to connector {ConnectorId}", kfi.Name, kfi.Meta.Uid, CONNECTOR_ID);
            
            kfi.EdrmsIntegrationType = CONNECTOR_ID;
            
            var connector_settings = CreateSettingsStore(ConnectorSettingCategories.Connection, kfi.ConnectorSettings);
            MigrateConnectionSettings(kfi.PluginSettings.Properties, connector_settings);
            kfi.PluginSettings.Clear();

            kfi_uses_objective = true;
        }
        
        // Fields are visited even when the KFI was not converted, because a field can name the
        // plugin as its own alternative integration.
        foreach (var field in kfi.Fields)
        {
            MigrateKfiField(field, kfi_uses_objective);
        }
    }

    /// <summary>
    /// Handles two cases. A field whose alternative integration is the plugin gets both connection
    /// and browse settings. A field with no alternative inherits the KFI's integration, so it gets
    /// browse settings only when the KFI was converted. A field with some other alternative is left
    /// unchanged.
    /// </summary>
    private void MigrateKfiField(KfiFieldConfiguration field, bool kfi_uses_objective)
    {
        if (IsObjectivePlugin(field.AlternativeEdrms))
        {
            _logger.LogInformation("Migrating kfi field #{Number} {Name} alternative connection settings to connector {ConnectorId}", field.Index + 1, field.Name, CONNECTOR_ID);
            
            field.AlternativeEdrms = CONNECTOR_ID;
            
            var connector_settings = CreateSettingsStore(ConnectorSettingCategories.Connection, field.ConnectorSettings);
            MigrateConnectionSettings(field.PluginSettings.Properties, connector_settings);
            // Browse settings are also read from PluginSettings, so they must be migrated before
            // the Clear on the next line.
            MigrateBrowseSettings(field);
            field.PluginSettings.Clear();
        }
        else if ((string.IsNullOrEmpty(field.AlternativeEdrms)) && kfi_uses_objective)
        {
            // The kfi does not have any alternative connection settings and the KFI uses Objective
            // so its safe to assume the browse settings belong to objective.
            _logger.LogInformation("Migrating kfi field #{Number} {Name} browse settings to connector {ConnectorId}", field.Index + 1, field.Name, CONNECTOR_ID);
            
            var connector_settings = CreateSettingsStore(ConnectorSettingCategories.KfiBrowseValue, field.ConnectorSettings);
            MigrateBrowseSettings(field);
            field.PluginSettings.Clear();
        }
    }

    /// <summary>
    /// Maps the plugin's "Browse Mode" to a connector browse action id and copies the mode-specific
    /// options into the KfiBrowseValue category. When plugin browsing is off, the action id is
    /// blanked and nothing else is written. A missing mode falls back to "Folders And Files". A
    /// mode that matches no case (the string switch is case-sensitive) leaves the action id as it
    /// was and writes no options, but the saved search below is still copied.
    /// </summary>
    private void MigrateBrowseSettings(KfiFieldConfiguration field)
    {
        if (!field.BrowseViaPlugin)
        {
            field.ConnectorBrowseActionId = string.Empty;
            return;
        }
        
        var plugin_settings = field.PluginSettings.Properties;
        var settings = CreateSettingsStore(ConnectorSettingCategories.KfiBrowseValue, field.ConnectorSettings);
        
        var mode = ConfigHelper.GetSettingValue(plugin_settings, "Browse Mode", "Folders And Files", logger: _logger);

        switch (mode)
        {
            case "RALROTRO Doctypes":
                field.ConnectorBrowseActionId = "BrowseRalrotroDocumentTypes";
                settings.SetValue("ScannerBatch", ConfigHelper.GetSettingValue(plugin_settings, "RALROTRO Scanner Batch", string.Empty, logger: _logger));
                break;
            
            case "RALROTRO Workgroups":
                field.ConnectorBrowseActionId = "BrowseRalrotroWorkgroups";
                settings.SetValue("ScannerBatch", ConfigHelper.GetSettingValue(plugin_settings, "RALROTRO Scanner Batch", string.Empty, logger: _logger));
                break;
            
            case "Catalogue Types":
                field.ConnectorBrowseActionId = "BrowseCatalogueTypes";
                // Checkbox-style plugin values become "true"/"false" strings; an absent or
                // unrecognised value becomes "false", which is also the declared default.
                settings.SetValue("ExpandTopLevelNodes", ConvertPluginCheckBoxValue(plugin_settings, "Expand Search Results", false), new ConnectorSettingValueOptions {DefaultValue = "false"});
                settings.SetValue("RootObjectTypes", ConfigHelper.GetSettingValue(plugin_settings, "Root Object Types", string.Empty, logger: _logger));
                break;
            
            case "Document Types":
                field.ConnectorBrowseActionId = "BrowseDocumentTypes";
                settings.SetValue("ExpandTopLevelNodes", ConvertPluginCheckBoxValue(plugin_settings, "Expand Search Results", false), new ConnectorSettingValueOptions {DefaultValue = "false"});
                settings.SetValue("RootObjectTypes", ConfigHelper.GetSettingValue(plugin_settings, "Root Object Types", string.Empty, logger: _logger));
                break;
            
            case "Field Lookup":
                field.ConnectorBrowseActionId = "BrowseFieldValidValues";
                settings.SetValue("AllowMultiSelect", ConvertPluginCheckBoxValue(plugin_settings, "Allow Multi Select", false), new ConnectorSettingValueOptions {DefaultValue = "false"});
                settings.SetValue("LookupListField", ConfigHelper.GetSettingValue(plugin_settings, "Lookup List Field", string.Empty, logger: _logger));
                break;
            
            case "Fields":
                field.ConnectorBrowseActionId = "BrowseCatalogueFields";
                settings.SetValue("ExpandTopLevelNodes", ConvertPluginCheckBoxValue(plugin_settings, "Expand Search Results", false), new ConnectorSettingValueOptions {DefaultValue = "false"});
                settings.SetValue("RootObjectTypes", ConfigHelper.GetSettingValue(plugin_settings, "Root Object Types", string.Empty, logger: _logger));
                break;
            
            case "Folders And Files":
                field.ConnectorBrowseActionId = "BrowseFoldersAndFiles";
                // Display Documents was stored as yes/no text rather than checkbox text, hence the
                // different converter.
                settings.SetValue("DisplayDocuments", ConvertPluginYesNoValue(plugin_settings, "Display Documents", false), new ConnectorSettingValueOptions {DefaultValue = "false"});
                settings.SetValue("ExpandSearchResults", ConvertPluginCheckBoxValue(plugin_settings, "Expand Search Results", false), new ConnectorSettingValueOptions {DefaultValue = "false"});
                settings.SetValue("AllowMultiSelect", ConvertPluginCheckBoxValue(plugin_settings, "Allow Multi Select", false), new ConnectorSettingValueOptions {DefaultValue = "false"});
                settings.SetValue("StartAtParentId", ConfigHelper.GetSettingValue(plugin_settings, "Start At Parent ID", string.Empty, logger: _logger));
                break;
            
            case "Get Current User ID":
                field.ConnectorBrowseActionId = "LookupCurrentUserId";
                break;
            
            case "Groups":
                field.ConnectorBrowseActionId = "BrowseGroups";
                settings.SetValue("StartAtParentId", ConfigHelper.GetSettingValue(plugin_settings, "Start At Parent ID", string.Empty, logger: _logger));
                break;
            
            case "Keywords":
                field.ConnectorBrowseActionId = "BrowseKeywords";
                settings.SetValue("StartAtParentId", ConfigHelper.GetSettingValue(plugin_settings, "Start At Parent ID", string.Empty, logger: _logger));
                break;
            
            case "Lookup Value":
                field.ConnectorBrowseActionId = "LookupObjectProperties";
                
                // The plugin's slash-separated lookup query is split into an object type and a
                // connector metadata query; see ConvertLookupQuery for the format.
                var (object_type, metadata_query) = ConvertLookupQuery(ConfigHelper.GetSettingValue(plugin_settings, "Lookup Query", string.Empty, logger: _logger));
                var return_format = RemapObjectPlaceholders(ConfigHelper.GetSettingValue(plugin_settings, "Return Format", string.Empty, logger: _logger));
                
                // An empty or malformed query leaves a null object type, stored as an empty string
                // with "document" declared as the default.
                settings.SetValue("ObjectType", object_type ?? string.Empty, new ConnectorSettingValueOptions {DefaultValue = "document"});
                settings.SetValue("MetadataQuery", metadata_query ?? string.Empty);
                settings.SetValue("ReturnFormat", return_format ?? string.Empty);
                // The result limit has no plugin counterpart and is always set to 50 for this
                // action.
                settings.SetValue("SearchResultLimit", "50");
                
                break;
            
            case "Search Objects":
                field.ConnectorBrowseActionId = "SearchObjects";
                settings.SetValue("SearchObjectTypes", ConfigHelper.GetSettingValue(plugin_settings, "Search Object Types", string.Empty, logger: _logger));
                settings.SetValue("DefaultSearchField", ConfigHelper.GetSettingValue(plugin_settings, "Default Search Field", string.Empty, logger: _logger));
                settings.SetValue("DefaultSearchOperator", ConfigHelper.GetSettingValue(plugin_settings, "Default Search Operator", string.Empty, logger: _logger));
                settings.SetValue("DefaultSearchValue", ConfigHelper.GetSettingValue(plugin_settings, "Default Search Value", string.Empty, logger: _logger));
                settings.SetValue("AllowMultiSelect", ConvertPluginCheckBoxValue(plugin_settings, "Allow Multi Select", false), new ConnectorSettingValueOptions {DefaultValue = "false"});
                break;
            
            case "Users":
                field.ConnectorBrowseActionId = "BrowseUsers";
                settings.SetValue("StartAtParentId", ConfigHelper.GetSettingValue(plugin_settings, "Start At Parent ID", string.Empty, logger: _logger));
                break;
            
            case "Workflows":
                field.ConnectorBrowseActionId = "BrowseWorkflows";
                settings.SetValue("WorkflowObjectTypes", ConfigHelper.GetSettingValue(plugin_settings, "Workflow Object Types", string.Empty, logger: _logger));
                break;
        }
        
        // SystemProperties may be null; the null-conditional plus ?? false skips the copy in that
        // case as well as when the key is absent.
        if (field.PluginSettings.SystemProperties?.TryGetValue("LastSearchFormParameters", out var search_form_params) ?? false)
        {
            settings.SetValue("LastSavedSearch", search_form_params);
        }
    }

    /// <summary>
    /// Rewrites the plugin's return-format placeholders to connector property paths, ignoring case.
    /// For example, "{ID_OBJECT} in {id_home_folder}" becomes "{Id} in {HomeFolder.Id}". Null or
    /// empty input is returned unchanged.
    /// </summary>
    private static string? RemapObjectPlaceholders(string? return_format)
    {
        var result = return_format;
        
        if (!string.IsNullOrEmpty(result))
        {
            result = result.Replace("{id_object}", "{Id}", StringComparison.CurrentCultureIgnoreCase);
            result = result.Replace("{id_home_folder}", "{HomeFolder.Id}", StringComparison.CurrentCultureIgnoreCase);
        }

        return result;
    }
    
    /// <summary>
    /// Lower-cases the stored text, so "Yes" gives "true" and "NO" gives "false". A missing, empty
    /// or other value takes checked_by_default.
    /// </summary>
    private string ConvertPluginYesNoValue(InvariantCaseInsensitiveDictionary<string> plugin_settings, string key, bool checked_by_default)
    {
        var plugin_value = ConfigHelper.GetSettingValue(plugin_settings, key, string.Empty, logger: _logger)?.ToLowerInvariant() ?? string.Empty;
        var is_checked = plugin_value switch
        {
            "yes" => true,
            "no" => false,
            _ => checked_by_default
        };

        return is_checked ? "true" : "false";
    }
    
    /// <summary>
    /// Same mapping as the yes/no converter, but for the plugin's
    /// "checkbox:checked"/"checkbox:unchecked" text. For example, "Checkbox:Checked" gives "true".
    /// </summary>
    private string ConvertPluginCheckBoxValue(InvariantCaseInsensitiveDictionary<string> plugin_settings, string key, bool checked_by_default)
    {
        var plugin_value = ConfigHelper.GetSettingValue(plugin_settings, key, string.Empty, logger: _logger)?.ToLowerInvariant() ?? string.Empty;
        var is_checked = plugin_value switch
        {
            "checkbox:checked" => true,
            "checkbox:unchecked" => false,
            _ => checked_by_default
        };

        return is_checked ? "true" : "false";
    }

    /// <summary>
    /// Splits the plugin query at '/' delimiters, with '~' passed as the escape character. Three
    /// parts are object/field/value: "document/Title/Report" yields ("document", "\"Title\" is
    /// \"Report\""). Four or more are object/field/operator/value, followed by repeated
    /// delimiter/field/operator/value groups.
    /// </summary>
    private (string? object_type, string? metadata_query) ConvertLookupQuery(string? lookup_query)
    {
        // A null or empty query produces no object type and no metadata query.
        if (string.IsNullOrEmpty(lookup_query))
        {
            return (null, null);
        }

        var sections = lookup_query.SplitIgnoringEscapedDelimiters('/', '~').ToArray();
        
        // Fewer than three parts cannot be interpreted, so the raw query is kept as the metadata
        // query, with no object type, and a warning is logged.
        if (sections.Length < 3)
        {
            _logger.LogWarning("Lookup query is malformed. LookupQuery={Query}", lookup_query);
            return (null, lookup_query);
        }

        var sb = new StringBuilder();
        
        if (sections.Length == 3)
        {
            var queue = new Queue<string>(sections);
            var object_type = queue.Dequeue();
            var field = queue.Dequeue();
            var value = queue.Dequeue();
            
            sb.AppendFormat("\"{0}\" is \"{1}\"", field, value);
            return (object_type, sb.ToString());
        }
        
        var queue2 = new Queue<string>(sections);
        var object_type2 = queue2.Dequeue();
        var field_name = queue2.Dequeue();
        var search_operator = queue2.Dequeue();
        var search_value = queue2.Dequeue();
        sb.AppendFormat("\"{0}\" \"{1}\" \"{2}\"", field_name, search_operator, search_value);

        // Each extra group starts with its join word, and missing trailing parts are padded with
        // empty strings. For example, "doc/A/=/1/or" gives "\"A\" \"=\" \"1\" or \"\" \"\" \"\"".
        while (queue2.Any())
        {
            var delimiter = queue2.Dequeue();
            field_name = queue2.Any() ? queue2.Dequeue() : string.Empty;
            search_operator = queue2.Any() ? queue2.Dequeue() : string.Empty;
            search_value = queue2.Any() ? queue2.Dequeue() : string.Empty;
                    
            sb.AppendFormat(" {0} \"{1}\" \"{2}\" \"{3}\"", delimiter, field_name, search_operator, search_value);
        }

        return (object_type2, sb.ToString());
    }
    
    /// <summary>
    /// Converts an upload on the plugin to the connector's DocumentUpload action. Connection
    /// settings and upload-document settings are written into the same ConnectorSettings under
    /// different categories. Unsupported fields are removed, or reported as warnings when they
    /// still carry a value; the returned list is empty for uploads that are not converted.
    /// </summary>
    private IReadOnlyList<MigrationWarning> MigrateUpload(UploadConfiguration upload)
    {
        var warnings = new List<MigrationWarning>();

        if (IsObjectivePlugin(upload.EdrmsTab))
        {
            _logger.LogInformation("Migrating upload {Name} (Uid={Uid}) connection settings to connector {ConnectorId}", upload.Name, upload.Meta.Uid, CONNECTOR_ID);
            
            upload.EdrmsTab = CONNECTOR_ID;
            upload.ConnectorActionId = "DocumentUpload";
            
            var plugin_settings = upload.PluginSettings.Properties;
            
            var connector_settings_connection = CreateSettingsStore(ConnectorSettingCategories.Connection, upload.ConnectorSettings);
            MigrateConnectionSettings(plugin_settings, connector_settings_connection);
            
            // Configure connector upload document-action settings
            var connector_settings_upload = CreateSettingsStore(ConnectorSettingCategories.UploadDocument, upload.ConnectorSettings);
            // These three values are copied as raw plugin text under the same names, with no
            // conversion.
            connector_settings_upload.SetValue("Duplicate Names", ConfigHelper.GetSettingValue(plugin_settings, "Duplicate Names", string.Empty, logger: _logger));
            connector_settings_upload.SetValue("Bypass Document Upload", ConfigHelper.GetSettingValue(plugin_settings, "Bypass Document Upload", string.Empty, logger: _logger));
            connector_settings_upload.SetValue("Create Missing Folder/File", ConfigHelper.GetSettingValue(plugin_settings, "Create Missing Folder/File", string.Empty, logger: _logger));
            
            var unsupported_upload_field_names = new []
            {
                "Keywords", "Link To", "Link To (Reference)", "Link To (Depends on)", "Link To (Compound with)",
                "Link To (Is Required by)", "Link To (Former)", "Link To (Later)", "Link To (Cross-Reference)",
                "Link To (Rendition)", "Link To (Duplicate)", "Owner", "OBR Comment"
            };
            
            // The loop iterates over an array snapshot because it removes items from
            // upload.Fields; removing from the list being enumerated would throw.
            foreach (var field in upload.Fields.ToArray())
            {
                // Names are matched ignoring case, so "keywords" or "OWNER" also count as
                // unsupported.
                if (unsupported_upload_field_names.Contains(field.FieldName, StringComparer.CurrentCultureIgnoreCase))
                {
                    // A configured field is kept so its value is not silently lost, and the user
                    // is warned instead.
                    if (UploadFieldIsConfigured(field))
                    {
                        _logger.LogWarning("Unable to remove unsupported upload field {FieldName}", field.FieldName);
                        warnings.Add(new MigrationWarning(upload, "Field '" + field.FieldName + "' is configured with a value however it is no longer supported."));
                    }
                    else
                    {
                        _logger.LogInformation("Removing unsupported upload field {FieldName}", field.FieldName);
                        upload.Fields.Remove(field);
                    }
                }
            }

            upload.PluginSettings.Clear();
        }

        return warnings;
    }

    /// <summary>
    /// A field counts as configured when its chosen source has something set. A CSV column index of
    /// -1 or less means no column, and None or any unlisted source counts as unconfigured, so such
    /// fields are removed.
    /// </summary>
    private static bool UploadFieldIsConfigured(UploadFieldConfiguration upload_field)
    {
        return upload_field.ValueSource switch
        {
            UploadFieldSources.None => false,
            UploadFieldSources.Static => !string.IsNullOrEmpty(upload_field.StaticValue),
            UploadFieldSources.Csv => upload_field.CsvColumnIndex > -1,
            UploadFieldSources.Nitro => !string.IsNullOrEmpty(upload_field.XmlMapping),
            UploadFieldSources.NitroKfis => !string.IsNullOrEmpty(upload_field.XmlMapping),
            UploadFieldSources.RecognitionEngine => !string.IsNullOrEmpty(upload_field.XmlMapping),
            _ => false
        };
    }
    
    /// <summary>
    /// A null id compares unequal to the constant, so items with no integration set are never
    /// migrated.
    /// </summary>
    private static bool IsObjectivePlugin(string? integration_id)
        => string.Equals(integration_id, PLUGIN_ID, StringComparison.CurrentCultureIgnoreCase);

    /// <summary>
    /// Each store writes values for CONNECTOR_ID under the given category into the supplied
    /// ConnectorSettings, so several stores can share one settings object without mixing
    /// categories.
    /// </summary>
    private ConnectorIdAndCategoryAwareSettingsStore CreateSettingsStore(ConnectorSettingCategories category, ConnectorSettings connector_settings)
        => new ConnectorIdAndCategoryAwareSettingsStore(CONNECTOR_ID, category, connector_settings, _logger);

    private void MigrateConnectionSettings(InvariantCaseInsensitiveDictionary<string> plugin_settings, IConnectorSettingsStore connector_settings)
    {
        var server = ConfigHelper.GetSettingValue(plugin_settings, "Server", string.Empty, logger: _logger);
        var login = ConfigHelper.GetSettingValue(plugin_settings, "Login", string.Empty, logger: _logger);
        
        connector_settings.SetValue("ServerUrl", string.IsNullOrEmpty(server) ? string.Empty : $"https://{server}");
        connector_settings.SetValue("ImpersonateUser", login);
    }
}
