/*
 * Converts the application configuration from the built-in "Objective7" plugin to the
 * "Objective.WebTalkPlus" connector. Execute first writes a timestamped backup of the live
 * configuration. It then works on a deep clone, rewriting connection profiles, then KFIs with
 * their fields, then uploads. Each step copies values out of a plugin property bag into connector
 * settings stores scoped by category, then clears that bag. Uploads can report warnings for
 * unsupported fields that still hold a value. The clone is saved to the config file and swapped
 * into the app context only after the save succeeds, and any exception becomes a failed result.
 */
using System.Text;
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Contexts;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Primitives.Extensions;
using FluentResults;
using Microsoft.Extensions.Logging;
using IApplicationInfo = PriraTor.Core.Common.IApplicationInfo;
using ConnectorSettings = PriraTor.Configuration.Models.ConnectorSettings;

namespace PriraTor.Core.Settings.Migrations;

/// <summary>
/// These were the built in Objective integrations.
/// 'Objective7' - The original 7.x integration
/// 'Objective8' - The first 8.x integration prototype that was a fork of 7.1.26
/// 'Objective8.EdrmsPlugin' - The first 8.x integration. Fork of 8.x integration
/// prototype.
/// These 8.x integrations used Objective 8 Search, Objective 8 Connect to connect to
/// Objective.
///
/// **Objective7**
/// Configured as Type = Integration
/// 
/// Connection settings stored in UploadConfiguration.PluginSettings,
/// Example:  Server / Login / Passowrd / Use SSO
///
/// Browse Settings: Stored in Plugin Id = Objective7, BrowsePluginSettings
/// Example structure:
/// <field>
///  <field-name>CustomerHomeFolderId</field-name>
///  <field-browse-plugin-name>Objective7</field-browse-plugin-name>
///  <field-browse-plugin-settings>
///    <root-object-types>Record Folders</root-object-types>
///    <display-objects>Active</display-objects>                 
///  </field-browse-plugin-settings>
///</field>
///          
/// **Objective8.EdrmsPlugin**
/// Browse Settings: Stored in Plugin Id = Objective8, BrowsePluginSettings
///
/// **WebTalk Plus 9.x Connector**
/// Configured as Type = Connector
/// Target Id = {ConnectorId}
///
/// Connection Settings:
/// Stored in connector_settings, connector_connection_settings
/// 
/// Browse Settings:
/// Stored in connector_settings, browse action id:
/// e.g. KFI > Field > Connector Action Id
/// </summary>
public class ObjectivePluginToWebTalkPlusConnectorMigrator : IMigrationTool
{
    /// <summary>
    /// Plugin id that IsObjectivePlugin compares against, case-insensitively, on connection
    /// profiles, KFIs, KFI fields and uploads; items naming any other integration are left
    /// untouched.
    /// </summary>
    private const string PLUGIN_ID = "Objective7";
    /// <summary>
    /// Written in place of the plugin id wherever a match is found. It also scopes every settings
    /// store built by CreateSettingsStore, so migrated values are filed under this connector.
    /// </summary>
    private const string CONNECTOR_ID = "Objective.WebTalkPlus";
    private readonly ILogger _logger;
    private readonly Core.Common.AppContext _appContext;
    private readonly AppConfigurationManager _configurationManager;

    public ObjectivePluginToWebTalkPlusConnectorMigrator(
        ILogger logger,
        IApplicationInfo application_info,
        Core.Common.AppContext app_context)
    {
        _logger = logger;
        _appContext = app_context;
        // One manager, built from the license held by the app context, serves both the backup
        // write and the final save of the migrated clone.
        _configurationManager = new AppConfigurationManager(logger, application_info, app_context.License);
    }

    /// <summary>
    /// Returns the collected warnings on success, or the failed result from the backup, the save or
    /// an exception; a failure from the backup or save step is passed back unchanged.
    /// </summary>
    public Result<IReadOnlyList<MigrationWarning>> Execute()
    {
        try
        {
            // The backup is taken before anything is changed; if it fails, the method returns at
            // once and the configuration is neither migrated nor saved.
            var backup_result = BackupConfiguration();
            if (backup_result.IsFailed)
            {
                return backup_result;
            }

            // All edits go to a deep clone, so an exception partway through leaves the live
            // AppConfig exactly as it was.
            var application_config = _appContext.AppConfig.DeepClone();
            var warnings = new List<MigrationWarning>();

            // Connection profiles, KFIs and uploads are each handled on their own; none of these
            // loops reads what another one wrote.
            foreach (var connection_profile in application_config.ConnectionProfiles)
            {
                MigrateConnectionProfile(connection_profile);
            }

            foreach (var kfi in application_config.Kfis)
            {
                MigrateKfi(kfi);
            }

            foreach (var upload in application_config.Uploads)
            {
                // Only uploads produce warnings; the profile and KFI steps report through the log
                // alone.
                var upload_warnings = MigrateUpload(upload);
                warnings.AddRange(upload_warnings);
            }

            _logger.LogInformation("Applying configuration changes");

            // The in-memory configuration is replaced only once the save has succeeded, so a failed
            // save leaves the running application on the settings the file still holds.
            var save_result = _configurationManager.Save(application_config, _appContext.ConfigFile);
            if (save_result.IsSuccess)
            {
                // The app context is pointed at the clone only here, after the file write has
                // succeeded.
                _appContext.AppConfig = application_config;
                return warnings;
            }

            return save_result;
        }
        catch (Exception ex)
        {
            // Exceptions from the backup file creation and from every migration step end up here
            // and become a failed result carrying the exception message.
            _logger.LogError(ex, "Migration failed. Ex={Exception}", ex);
            return Result.Fail($"Migration failed. Error = {ex.Message}");
        }
    }

    /// <summary>
    /// Writes the live, unmigrated AppConfig to a "Backups" folder under the common data folder,
    /// naming the file with the local time to the second.
    /// </summary>
    private Result BackupConfiguration()
    {
        var backup_folder = Path.Combine(_appContext.CommonDataFolder, "Backups");
        // CreateDirectory does nothing when the folder already exists, so repeated runs share one
        // backup folder.
        Directory.CreateDirectory(backup_folder);
        var filename =
            $"{DateTime.Now:yyyyMMdd_HHmmss}_migrate objective plugin.cfg";
        var backup_file = Path.Combine(backup_folder, filename);
        _logger.LogInformation("Backup up configuration to {BackupFile}", backup_file);

        // File.Create replaces an existing file of the same name, so two runs within the same
        // second keep only the later backup. The using declaration closes the stream after
        // SaveToStream returns.
        using var file = File.Create(backup_file);
        return _configurationManager.SaveToStream(_appContext.AppConfig, file);
    }

    /// <summary>
    /// Converts only profiles whose type is Integration and whose target is the plugin;
    /// connector-type profiles and other integrations are skipped.
    /// </summary>
    private void MigrateConnectionProfile(ConnectionProfileConfiguration connection_profile)
    {
        if (
            connection_profile.Type == ConnectionTypes.Integration
            && IsObjectivePlugin(connection_profile.TargetId)
        )
        {
            connection_profile.TargetId = CONNECTOR_ID;
            // The store writes into the profile's own ConnectorSettings, under the connector id
            // and the Connection category.
            var connector_settings_store = CreateSettingsStore(
                ConnectorSettingCategories.Connection,
                connection_profile.ConnectorSettings);

            MigrateConnectionSettings(
                connection_profile.PluginSettings.Properties,
                connector_settings_store);
            // Clearing has to follow the copy, because MigrateConnectionSettings reads straight
            // from PluginSettings.Properties.
            connection_profile.PluginSettings.Clear();
        }
    }

    /// <summary>
    /// Moves a KFI's connection settings when the KFI itself uses the plugin, and records that in
    /// use_objective so its fields can inherit it.
    /// </summary>
    private void MigrateKfi(KfiConfiguration kfi)
    {
        var use_objective = false;
        if (IsObjectivePlugin(kfi.EdrmsIntegrationType))
        {
            _logger.LogInformation(
                "Migrating kfi {Name} (Uid={Uid}) connection settings to connector {ConnectorId}",
                kfi.Name,
                kfi.Meta.Uid,
                CONNECTOR_ID);
            kfi.EdrmsIntegrationType = CONNECTOR_ID;
            var connector_settings_store = CreateSettingsStore(
                ConnectorSettingCategories.Connection,
                kfi.ConnectorSettings);

            MigrateConnectionSettings(
                kfi.PluginSettings.Properties,
                connector_settings_store);
            kfi.PluginSettings.Clear();

            use_objective = true;
        }
       
        // Every field is visited, even when the KFI does not use the plugin, because a field can
        // name the plugin as its own alternative EDRMS.
        foreach (var field in kfi.Fields)
        {
            MigrateKfiField(field, use_objective);
        }
    }

    /// <summary>
    /// Handles two cases. In the first, the field names the plugin as its alternative EDRMS and
    /// gets its own connection and browse settings. In the second, it has no alternative, inherits
    /// a converted KFI, and gets browse settings only. A field whose alternative names some other
    /// integration is left unchanged.
    /// </summary>
    private void MigrateKfiField(
        KfiFieldConfiguration field,
        bool kfi_uses_objective)
    {
        if (IsObjectivePlugin(field.AlternativeEdrms))
        {
            _logger.LogInformation(
                "Migrating kfi field #{Number} {Name} alternative connection settings to connector {ConnectorId}",
                field.Index + 1,
                field.Name,
                CONNECTOR_ID);

            // The field's connection values go into the field's ConnectorSettings, separate from
            // the KFI's.
            field.AlternativeEdrms = CONNECTOR_ID;
            var connector_settings_store = CreateSettingsStore(
                ConnectorSettingCategories.Connection,
                field.ConnectorSettings);

            MigrateConnectionSettings(
                field.PluginSettings.Properties,
                connector_settings_store);
            // Browse settings are read from PluginSettings, so they must migrate before the clear
            // below.
            MigrateBrowseSettings(field);
            field.PluginSettings.Clear();
        }
        else if (string.IsNullOrEmpty(field.AlternativeEdrms) && kfi_uses_objective)
        {
            // Here the field inherits the KFI's converted integration, so only its browse settings
            // move; connection settings came over at KFI level.
            _logger.LogInformation(
                "Migrating kfi field #{Number} {Name} browse settings to connector {ConnectorId}",
                field.Index + 1,
                field.Name,
                CONNECTOR_ID);
                CreateSettingsStore(
                ConnectorSettingCategories.KfiBrowseValue,
                field.ConnectorSettings);
                // The same order holds in this case: browse values are copied before the plugin
                // settings are cleared.
                MigrateBrowseSettings(field);
                field.PluginSettings.Clear();
        }
    }

    /// <summary>
    /// Maps the plugin's "Browse Mode" to a connector browse action id. It also copies the values
    /// that each mode uses into the field's KfiBrowseValue store.
    /// </summary>
    private void MigrateBrowseSettings(
        KfiFieldConfiguration field)
    {
        // When a field does not browse through the plugin, its action id is blanked and no browse
        // values are written.
        if (!field.BrowseViaPlugin)
        {
            field.ConnectorBrowseActionId = string.Empty;
            return;
        }

        var plugin_settings = field.PluginSettings.Properties;

        var browse_store = CreateSettingsStore(
                ConnectorSettingCategories.KfiBrowseValue,
                field.ConnectorSettings);

        // "Folders And Files" is passed as the default value for "Browse Mode", and that mode has
        // its own case below.
        var browse_mode = ConfigHelper.GetSettingValue(
            plugin_settings,
            "Browse Mode",
            "Folders And Files",
            false,
            false,
            _logger);

        // A C# switch on a string matches case-sensitively. A mode that fits no case leaves
        // ConnectorBrowseActionId unchanged and writes no browse values.
        switch (browse_mode)
        {
            // Both RALROTRO modes carry over only the scanner batch; they differ only in the
            // action id.
            case "RALROTRO Doctypes":
                {
                    field.ConnectorBrowseActionId = "BrowseRalrotroDocumentTypes";

                    browse_store.SetValue(
                        "ScannerBatch",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "RALROTRO Scanner Batch",
                            string.Empty,
                            false,
                            false,
                            _logger));
                }
                break;
            case "RALROTRO Workgroups":
                {
                    field.ConnectorBrowseActionId = "BrowseRalrotroWorkgroups";

                    browse_store.SetValue(
                        "ScannerBatch",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "RALROTRO Scanner Batch",
                            string.Empty,
                            false,
                            false,
                            _logger));
                }
                break;
            // Catalogue Types, Document Types and Fields copy the same two values. The plugin's
            // "Expand Search Results" is stored here as ExpandTopLevelNodes, while Folders And
            // Files keeps it as ExpandSearchResults.
            case "Catalogue Types":
                {
                    field.ConnectorBrowseActionId = "BrowseCatalogueTypes";

                    // The check box value is always written as "true" or "false", with "false"
                    // recorded as the default option.
                    browse_store.SetValue(
                        "ExpandTopLevelNodes",
                        ConvertPluginCheckBoxValue(plugin_settings, "Expand Search Results", false),
                        new ConnectorSettingValueOptions
                        {
                            DefaultValue = "false"
                        });

                    browse_store.SetValue(
                        "RootObjectTypes",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "Root Object Types",
                            string.Empty,
                            false,
                            false,
                            _logger));
                }
                break;
            case "Document Types":
                {
                    field.ConnectorBrowseActionId = "BrowseDocumentTypes";

                    browse_store.SetValue(
                        "ExpandTopLevelNodes",
                        ConvertPluginCheckBoxValue(plugin_settings, "Expand Search Results", false),
                        new ConnectorSettingValueOptions
                        {
                            DefaultValue = "false"
                        });

                    browse_store.SetValue(
                        "RootObjectTypes",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "Root Object Types",
                            string.Empty,
                            false,
                            false,
                            _logger));
                }
                break;
            case "Field Lookup":
                {
                    // Field Lookup is the one mode that maps "Lookup List Field" and pairs it with
                    // the multi-select flag.
                    field.ConnectorBrowseActionId = "BrowseFieldValidValues";

                    browse_store.SetValue(
                        "AllowMultiSelect",
                        ConvertPluginCheckBoxValue(plugin_settings, "Allow Multi Select", false),
                        new ConnectorSettingValueOptions
                        {
                            DefaultValue = "false"
                        });

                    browse_store.SetValue(
                        "LookupListField",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "Lookup List Field",
                            string.Empty,
                            false,
                            false,
                            _logger));
                }
                break;
            case "Fields":
                {
                    field.ConnectorBrowseActionId = "BrowseCatalogueFields";

                    browse_store.SetValue(
                        "ExpandTopLevelNodes",
                        ConvertPluginCheckBoxValue(plugin_settings, "Expand Search Results", false),
                        new ConnectorSettingValueOptions
                        {
                            DefaultValue = "false"
                        });

                    browse_store.SetValue(
                        "RootObjectTypes",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "Root Object Types",
                            string.Empty,
                            false,
                            false,
                            _logger));
                }
                break;
            case "Folders And Files":
                {
                    field.ConnectorBrowseActionId = "BrowseFoldersAndFiles";

                    // "Display Documents" is converted from a Yes/No value, unlike the check box
                    // settings next to it.
                    browse_store.SetValue(
                        "DisplayDocuments",
                        ConvertPluginYesNoValue(plugin_settings, "Display Documents", false),
                        new ConnectorSettingValueOptions
                        {
                            DefaultValue = "false"
                        });
                    browse_store.SetValue(
                        "ExpandSearchResults",
                        ConvertPluginCheckBoxValue(plugin_settings, "Expand Search Results", false),
                        new ConnectorSettingValueOptions
                        {
                            DefaultValue = "false"
                        });
                    browse_store.SetValue(
                        "AllowMultiSelect",
                        ConvertPluginCheckBoxValue(plugin_settings, "Allow Multi Select", false),
                        new ConnectorSettingValueOptions
                        {
                            DefaultValue = "false"
                        });
                    browse_store.SetValue(
                        "StartAtParentId",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "Start At Parent ID",
                            string.Empty,
                            false,
                            false,
                            _logger));
                }
                break;
            // This mode needs no extra settings; only the action id changes.
            case "Get Current User ID":
                {
                    field.ConnectorBrowseActionId = "LookupCurrentUserId";
                }
                break;
            case "Groups":
                {
                    // Groups, Keywords and Users each copy only "Start At Parent ID", differing
                    // just in the action id.
                    field.ConnectorBrowseActionId = "BrowseGroups";
                    browse_store.SetValue(
                        "StartAtParentId",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "Start At Parent ID",
                            string.Empty,
                            false,
                            false,
                            _logger));
                }
                break;
            case "Keywords":
                {
                    field.ConnectorBrowseActionId = "BrowseKeywords";
                    browse_store.SetValue(
                        "StartAtParentId",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "Start At Parent ID",
                            string.Empty,
                            false,
                            false,
                            _logger));
                }
                break;
            case "Lookup Value":
                {
                    // Lookup Value splits the plugin's slash-separated lookup query into an object
                    // type and a connector metadata query. It also renames the object placeholders
                    // in the return format.
                    field.ConnectorBrowseActionId = "LookupObjectProperties";

                    var lookup_query = ConfigHelper.GetSettingValue(
                        plugin_settings,
                        "Lookup Query",
                        string.Empty,
                        false,
                        false,
                        _logger);
                    (string? ObjectType, string? MetadataQuery) query = ConvertLookupQuery(
                        lookup_query);

                    var return_format = ConfigHelper.GetSettingValue(
                        plugin_settings,
                        "Return Format",
                        string.Empty,
                        false,
                        false,
                        _logger);
                    var new_return_format = RemapObjectPlaceholders(return_format);

                    // An empty or malformed query yields a null object type, which is stored as an
                    // empty string with "document" recorded as the default.
                    browse_store.SetValue(
                        "ObjectType",
                        query.ObjectType ?? string.Empty,
                        new ConnectorSettingValueOptions
                        {
                            DefaultValue = "document"
                        });
                    browse_store.SetValue(
                        "MetadataQuery",
                        query.MetadataQuery ?? string.Empty);
                    browse_store.SetValue(
                        "ReturnFormat",
                        new_return_format ?? string.Empty);
                    // The result limit is written as a fixed "50" and is not read from the plugin
                    // settings.
                    browse_store.SetValue(
                        "SearchResultLimit",
                        "50");
                }
                break;
            case "Search Objects":
                {
                    // Search Objects copies the four default-search values one for one and adds
                    // the multi-select check box flag.
                    field.ConnectorBrowseActionId = "SearchObjects";
                    browse_store.SetValue(
                        "SearchObjectTypes",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "Search Object Types",
                            string.Empty,
                            false,
                            false,
                            _logger));
                    browse_store.SetValue(
                        "DefaultSearchField",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "Default Search Field",
                            string.Empty,
                            false,
                            false,
                            _logger));
                    browse_store.SetValue(
                        "DefaultSearchOperator",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "Default Search Operator",
                            string.Empty,
                            false,
                            false,
                            _logger));
                    browse_store.SetValue(
                        "DefaultSearchValue",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "Default Search Value",
                            string.Empty,
                            false,
                            false,
                            _logger));
                    browse_store.SetValue(
                        "AllowMultiSelect",
                        ConvertPluginCheckBoxValue(plugin_settings, "Allow Multi Select", false),
                        new ConnectorSettingValueOptions
                        {
                            DefaultValue = "false"
                        });
                }
                break;
            case "Users":
                {
                    field.ConnectorBrowseActionId = "BrowseUsers";
                    browse_store.SetValue(
                        "StartAtParentId",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "Start At Parent ID",
                            string.Empty,
                            false,
                            false,
                            _logger));
                }
                break;
            case "Workflows":
                {
                    field.ConnectorBrowseActionId = "BrowseWorkflows";
                    // Workflows carries over only the workflow object types.
                    browse_store.SetValue(
                        "WorkflowObjectTypes",
                        ConfigHelper.GetSettingValue(
                            plugin_settings,
                            "Workflow Object Types",
                            string.Empty,
                            false,
                            false,
                            _logger));
                }
                break;
        }
    }
  
    /// <summary>
    /// Renames the plugin's object placeholders, ignoring case, to the connector's property paths.
    /// For example, "Ref {ID_OBJECT} in {id_home_folder}" becomes "Ref {Id} in {HomeFolder.Id}".
    /// Null or empty input is returned as it came in.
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
    /// Turns a plugin Yes/No setting into "true" or "false". For example, "YES" gives "true" and
    /// "no" gives "false". An empty, missing or other value falls to checked_by_default, and every
    /// caller passes false for it.
    /// </summary>
    private string ConvertPluginYesNoValue(
        InvariantCaseInsensitiveDictionary<string> plugin_settings,
        string key,
        bool checked_by_default)
    {
        var plugin_setting_value = ConfigHelper.GetSettingValue(
            plugin_settings,
            key,
            string.Empty,
            is_encrypted: false,
            is_path: false,
            _logger);

        var value = plugin_setting_value?.ToLowerInvariant() switch
        {
            "yes" => true,
            "no" => false,
            _ => checked_by_default
        };

        return value ? "true" : "false";
    }

    /// <summary>
    /// Same scheme as ConvertPluginYesNoValue, but for check box values. For example,
    /// "CheckBox:Checked" gives "true" and "checkbox:unchecked" gives "false"; anything else takes
    /// checked_by_default.
    /// </summary>
    private string ConvertPluginCheckBoxValue(
        InvariantCaseInsensitiveDictionary<string> plugin_settings,
        string key,
        bool checked_by_default)
    {
        var plugin_setting_value = ConfigHelper.GetSettingValue(
            plugin_settings,
            key,
            string.Empty,
            is_encrypted: false,
            is_path: false,
            _logger);

        var value = plugin_setting_value?.ToLowerInvariant() switch
        {
            "checkbox:checked" => true,
            "checkbox:unchecked" => false,
            _ => checked_by_default
        };

        return value ? "true" : "false";
    }

    /// <summary>
    /// Returns the first slash-separated part as the object type and builds a quoted metadata query
    /// from the rest. An empty query gives (null, null). The split passes '~' to
    /// SplitIgnoringEscapedDelimiters along with the '/' delimiter.
    /// </summary>
    private (string? ObjectType, string? MetadataQuery) ConvertLookupQuery(
        string lookup_query)
    {
        if (string.IsNullOrEmpty(lookup_query))
        {
            return (null, null);
        }
        /*
           Objective 7.x Lookup Query
           "office_documents"/"dc_title"/"~d0kE1k5nKxL0P4p"

           Objective 9 Metadata Query
           "document" "propertyset_document" "mrPropertyValues/DocumentTitle" "equals" "d0kE1k5nKxL0P4p"
         */
        var parts = lookup_query.SplitIgnoringEscapedDelimiters('/', '~');

        // A query with fewer than three parts is logged as malformed. It returns no object type
        // and passes the raw query through as the metadata query.
        if (parts.Count() < 3)
        {
            _logger.LogWarning("Lookup query is malformed. LookupQuery={Query}", lookup_query);
            return (null, lookup_query);
        }

        // With exactly three parts, the result is a two-operand "is" query. For example,
        // "docs/title/abc" gives ("docs", "\"title\" is \"abc\"").
        if (parts.Count() == 3)
        {
            var queue = new Queue<string>(parts);
            var object_type = queue.Dequeue();
            var left_operand = queue.Dequeue();
            var right_operand = queue.Dequeue();

            var metadata_query = $"\"{left_operand}\" is \"{right_operand}\"";
            return (object_type, metadata_query);
        }
        else
        {
            // With four or more parts, each group of three after the object type becomes a quoted
            // triple. For example, "docs/a/equals/x" gives "\"a\" \"equals\" \"x\"".
            var queue = new Queue<string>(parts);

            var object_type = queue.Dequeue();
            var sb = new StringBuilder();

            var first_operand = queue.Dequeue();
            var second_operand = queue.Dequeue();
            var third_operand = queue.Dequeue();

            sb.AppendFormat(
                @"""{0}"" ""{1}"" ""{2}""",
                first_operand,
                second_operand,
                third_operand);

            // Each later group starts with a logic operator followed by up to three operands, and
            // missing ones become empty quoted strings. For example, "docs/a/eq/x/or/b" adds " or
            // \"b\" \"\" \"\"".
            while (queue.Any())
            {
                var logic_operator = queue.Dequeue();
                first_operand = queue.Any() ? queue.Dequeue() : string.Empty;
                second_operand = queue.Any() ? queue.Dequeue() : string.Empty;
                third_operand = queue.Any() ? queue.Dequeue() : string.Empty;

                sb.AppendFormat(
                    @" {0} ""{1}"" ""{2}"" ""{3}""",
                    logic_operator,
                    first_operand,
                    second_operand,
                    third_operand);
            }

            return (object_type, sb.ToString());
        }
    }

    /// <summary>
    /// Converts an upload whose EDRMS tab is the plugin. It moves connection and upload-document
    /// settings, then drops unsupported fields that carry no value. It returns one warning for each
    /// unsupported field that still holds a value, or an empty list when nothing was found.
    /// </summary>
    private IReadOnlyList<MigrationWarning> MigrateUpload(
        UploadConfiguration upload)
    {
        var warnings = new List<MigrationWarning>();

        if (IsObjectivePlugin(upload.EdrmsTab))
        {
            _logger.LogInformation(
                "Migrating upload {Name} (Uid={Uid}) connection settings to connector {ConnectorId}",
                upload.Name,
                upload.Meta.Uid,
                CONNECTOR_ID);
            upload.EdrmsTab = CONNECTOR_ID;
            // Converted uploads always get the "DocumentUpload" connector action.
            upload.ConnectorActionId = "DocumentUpload";
            var plugin_settings = upload.PluginSettings.Properties;
            var connector_settings_store = CreateSettingsStore(
                ConnectorSettingCategories.Connection,
                upload.ConnectorSettings);

            MigrateConnectionSettings(
                plugin_settings,
                connector_settings_store);

            // A second store writes into the same ConnectorSettings under the UploadDocument
            // category. The three values below keep their plugin names as connector keys.
            var upload_document_settings = CreateSettingsStore(
                ConnectorSettingCategories.UploadDocument,
                upload.ConnectorSettings);
            upload_document_settings.SetValue(
                "Duplicate Names",
                ConfigHelper.GetSettingValue(
                    plugin_settings,
                    "Duplicate Names",
                    string.Empty,
                    false,
                    false,
                    _logger));
            upload_document_settings.SetValue(
                "Bypass Document Upload",
                ConfigHelper.GetSettingValue(
                    plugin_settings,
                    "Bypass Document Upload",
                    string.Empty,
                    false,
                    false,
                    _logger));
            upload_document_settings.SetValue(
                "Create Missing Folder/File",
                ConfigHelper.GetSettingValue(
                    plugin_settings,
                    "Create Missing Folder/File",
                    string.Empty,
                    false,
                    false,
                    _logger));

            // Field names are matched against this list using current-culture, case-insensitive
            // comparison.
            var fields_not_supported_by_connector = new[]
            {
                "Keywords",
                "Link To",
                "Link To (Reference)",
                "Link To (Depends on)",
                "Link To (Compound with)",
                "Link To (Is Required by)",
                "Link To (Former)",
                "Link To (Later)",
                "Link To (Cross-Reference)",
                "Link To (Rendition)",
                "Link To (Duplicate)",
                "Owner",
                "OBR Comment"
            };

            // ToArray takes a snapshot, so removing items from upload.Fields inside the loop does
            // not change the collection being enumerated.
            foreach (var upload_field in upload.Fields.ToArray())
            {
                if (fields_not_supported_by_connector.Contains(upload_field.FieldName, StringComparer.CurrentCultureIgnoreCase))
                {
                    // A configured field is kept and reported as a warning, so its value is not
                    // dropped silently; an unconfigured one is removed.
                    if (UploadFieldIsConfigured(upload_field))
                    {
                        _logger.LogWarning(
                            @"Unable to remove unsupported upload field {FieldName}", upload_field.FieldName);
                        warnings.Add(new MigrationWarning(upload,
                            $"Field '{upload_field.FieldName}' is configured with a value however it is no longer supported."));

                    }
                    else
                    {
                        _logger.LogInformation(
                            @"Removing unsupported upload field {FieldName}", upload_field.FieldName);
                        upload.Fields.Remove(upload_field);
                    }
                }
            }
            // Cleared last, after the connection and upload-document values have been read from
            // it.
            upload.PluginSettings.Clear();
        }

        return warnings;
    }

    /// <summary>
    /// Decides from the field's value source whether it holds a value. A CSV column index of 0
    /// counts as configured, since only values above -1 are checked. The None source and any source
    /// not listed count as not configured.
    /// </summary>
    private static bool UploadFieldIsConfigured(UploadFieldConfiguration upload_field) =>
        upload_field.ValueSource switch
        {
            UploadFieldSources.None => false,
            UploadFieldSources.Static => !string.IsNullOrEmpty(upload_field.StaticValue),
            UploadFieldSources.CSV => upload_field.CsvColumnIndex > -1,
            UploadFieldSources.EXIF => !string.IsNullOrEmpty(upload_field.XmlMapping),
            UploadFieldSources.XFA => !string.IsNullOrEmpty(upload_field.XmlMapping),
            UploadFieldSources.XMP => !string.IsNullOrEmpty(upload_field.XmlMapping),
            _ => false
        };

    /// <summary>
    /// A null id compares unequal to the plugin id, so items with no integration set are never
    /// migrated.
    /// </summary>
    private static bool IsObjectivePlugin(
        string? integration_id) =>
        string.Equals(
            integration_id,
            PLUGIN_ID,
            StringComparison.CurrentCultureIgnoreCase);

    /// <summary>
    /// Every store created here is bound to CONNECTOR_ID. The category keeps connection, browse and
    /// upload values apart within the same ConnectorSettings object.
    /// </summary>
    private ConnectorIdAndCategoryAwareSettingsStore CreateSettingsStore(
        ConnectorSettingCategories category,
        ConnectorSettings connector_settings)
    {
        return new ConnectorIdAndCategoryAwareSettingsStore(
            CONNECTOR_ID,
            category,
            connector_settings,
            _logger);
    }

    /// <summary>
    /// Copies server, login, password and the SSO flag from the plugin bag into connector keys. The
    /// password is read with is_encrypted true and written back with IsEncrypted set.
    /// </summary>
    private void MigrateConnectionSettings(
        InvariantCaseInsensitiveDictionary<string> plugin_settings,
        IConnectorSettingsStore connector_settings)
    {
        var server = ConfigHelper.GetSettingValue(
            plugin_settings,
            "Server",
            string.Empty,
            false,
            false,
            _logger);
        var login = ConfigHelper.GetSettingValue(
            plugin_settings,
            "Login",
            string.Empty,
            false,
            false,
            _logger);
        var password = ConfigHelper.GetSettingValue(
            plugin_settings,
            "Password",
            string.Empty,
            true,
            false,
            _logger);
        // Only a value of "Yes", in any case, enables SSO; "No" is passed as the default for a
        // missing setting.
        var use_sso = string.Equals(
            ConfigHelper.GetSettingValue(
                plugin_settings,
                "Use SSO",
                "No",
                false,
                false, _logger),
            "Yes",
            StringComparison.CurrentCultureIgnoreCase);

        connector_settings.SetValue(
            "ServerUrl",
            string.IsNullOrEmpty(server) ? string.Empty : "https://" + server);
        connector_settings.SetValue(
            "AuthenticationType",
            GetAuthenticationType(use_sso, login),
            new ConnectorSettingValueOptions
            {
                DefaultValue = "Basic"
            });
        connector_settings.SetValue("Username", login);
        connector_settings.SetValue(
            "Password",
            password,
            new ConnectorSettingValueOptions
            {
                IsEncrypted = true
            });
    }

    /// <summary>
    /// With SSO on and a login present, the result is "Windows". With SSO on and no login, it is
    /// "Windows (Single Sign-On)". With SSO off, it is "Basic" whatever the login.
    /// </summary>
    private static string GetAuthenticationType(
        bool use_sso,
        string login)
    {
        if (use_sso)
        {
            if (!string.IsNullOrEmpty(login))
            {
                return "Windows";
            }

            return "Windows (Single Sign-On)";
        }

        return "Basic";
    }
}
