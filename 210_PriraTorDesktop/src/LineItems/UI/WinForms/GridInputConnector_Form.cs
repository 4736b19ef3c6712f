/*
 * A dialog that edits a ConnectorQueryConfig in place: it chooses a connector, a table-query
 * action and a connection profile, and edits the connection and query settings in one property
 * grid. LoadSettings rebuilds the whole grid. It resolves _connector from the configured id, then
 * fills the connection category through LoadConnectionSettings and the query category through
 * LoadActionTypeSettings. Grid events re-run parts of that load while _isLoading stops them from
 * reacting to their own rebuilds. SaveSettings writes grid values back into _queryConfig. OK and
 * Test both save before acting, so a test run leaves its saved values in the caller's config.
 */
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Integrations.Connectors.UI;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Connectors.Client.Extensions;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ConnectorSettings = PriraTor.Core.Integrations.Connectors.ConnectorSettings;
using IActionDescriptor = PriraTor.Connectors.Manifest.Client.IActionDescriptor;

namespace PriraTor.Desktop.LineItems.UI.WinForms;

internal class GridInputConnector_Form : FenveTia
{
    /// <summary>
    /// Ids of the fixed grid properties and categories. Connection and query setting properties are
    /// loaded with the "Connection." and "Query." prefixes, and the event handlers route on those
    /// prefixes and strip them to get the setting id.
    /// </summary>
    private const string CONNECTOR_ID = "ConnectorId";
    private const string ACTION_TYPE = "ActionType";
    private const string CONNECTION_PROFILE_PROPERTY_ID = "Connection Profile";
    private const string DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID = "Dynamic Connection Profile Name";
    private const string CONNECTION_SETTINGS_CATEGORY = "ConnectionSettings";
    private const string CONNECTION_SETTINGS_PREFIX = "Connection.";
    private const string QUERY_SETTINGS_CATEGORY = "QuerySettings";
    private const string QUERY_SETTINGS_PREFIX = "Query.";
    // Form parameters
    private readonly ConnectorGridTypes _gridType;
    /// <summary>
    /// Caller-owned config that this form changes in place; the connector switch, the profile
    /// switch, Test and OK all write into it directly.
    /// </summary>
    private readonly ConnectorQueryConfig _queryConfig;
    private readonly PlaceholderReplacer _placeholderReplacer;
    private readonly IntegrationManager _integrationManager;
    private readonly ConnectionProfilesUIHelper _connectionProfilesHelper;
    // Private variables
    private bool _isLoading;
    private string _connectorId = string.Empty;
    private string _actionTypeId = string.Empty;
    /// <summary>
    /// Profile items keyed by Uid, ignoring case. SaveSettings indexes it with the profile lookup's
    /// current value, and PropertyChanged tries it before falling back to None.
    /// </summary>
    private Dictionary<string, ConnectionProfileItem> _connectionProfileItems = [];
    /// <summary>
    /// _connectionSettings is the object the grid edits, and it always points at either
    /// _localConnectionSettings or _connectionProfileSettings. ReferenceEquals checks elsewhere
    /// tell which source is active.
    /// </summary>
    private ConnectorSettings? _connectionSettings = null;
    private ConnectorSettings? _localConnectionSettings = null;
    private ConnectionProfileConfiguration? _connectionProfileConfiguration = null;
    private ConnectorSettings? _connectionProfileSettings = null;
    private ConnectorSettings? _actionSettings = null;
    /// <summary>
    /// Resolved connector for _connectorId; null when no id is set or no connector with that id
    /// exists.
    /// </summary>
    private IConnectorAdapter? _connector = null;

    // Designer components
    private IContainer? components = null;
    private TableLayoutPanel Main_TableLayoutPanel;
    private GroupBox ConnectorSettings_GroupBox;
    private FlowLayoutPanel flowLayoutPanel2;
    private Button Cancel_Button;
    private ToolTip Form_ToolTips;
    private Button OK_Button;
    private Button Print_Button;
    private FlowLayoutPanel flowLayoutPanel1;
    private Button Test_Button;
    private GroupBox QueryResults_GroupBox;
    private TableLayoutPanel QueryResults_TableLayoutPanel;
    private TextBox SQLResults_TextBox;
    private DataGridView QueryResults_DataGridView;
    private PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid Settings_PropertyGrid;


    /// <summary>
    /// Only stores dependencies and builds the controls; nothing is read from the config until the
    /// dialog is shown and LoadSettings runs.
    /// </summary>
    public GridInputConnector_Form(PriraTor.Core.Common.AppContext app_context, ConnectorGridTypes grid_type, ConnectorQueryConfig query_config, PlaceholderReplacer placeholder_replacer, IntegrationManager integration_manager, ILogger logger) : base(app_context, logger)
    {
        _gridType = grid_type;
        _queryConfig = query_config;
        _placeholderReplacer = placeholder_replacer;
        _integrationManager = integration_manager;
        _connectionProfilesHelper = new(app_context);

        InitializeComponent();
    }

    /// <summary>
    /// Hands LoadSettings to the base class dialog routine as the method that fills the form.
    /// </summary>
    public DialogResult ShowGridInputConnectorDialog(IWin32Window owner)
    {
        return ShowOIDialog(owner, LoadSettings);
    }


    #region Dialog Logic

    /// <summary>
    /// Order matters here: GenerateConnectorsComboBoxItemsList sets _connector, which the action
    /// list, both settings loads and the Test button state all depend on. Returns false after
    /// logging if any step throws.
    /// </summary>
    private bool LoadSettings()
    {
        // Disable the test button
        Test_Button.Enabled = false;
        // Cleared first because the connector list only assigns _connector when an id is
        // configured; without this, a switch to "(none)" would keep the previous connector.
        _isLoading = true;
        _connector = null;

        try
        {
            _connectorId = _queryConfig.ConnectorId ?? string.Empty;
            var connectorItems = GenerateConnectorsComboBoxItemsList();

            _actionTypeId = _queryConfig.ActionId ?? string.Empty;
            var actionTypeItems = GenerateActionTypesComboBoxItemsList();

            Settings_PropertyGrid.Properties.AddLookupProperty(CONNECTOR_ID, string.Empty, "The connector source",
                connectorItems, "Name", "Value", _connectorId,
                string.Empty, true, "Connector", true, _gridType == ConnectorGridTypes.AlternativeConnector);

            Settings_PropertyGrid.Properties.AddLookupProperty(ACTION_TYPE, string.Empty, "The type of query action to perform",
               actionTypeItems, "Name", "Value", _actionTypeId,
               string.Empty, true, "Action Type", true, true);
            // The action lookup is hidden when there is at most one choice, for example a
            // connector offering a single table-query action.
            Settings_PropertyGrid.Properties[ACTION_TYPE].Visible = actionTypeItems.Count > 1;

            // Handle connection profiles
            _queryConfig.ConnectionProfileReference ??= new();
            // The helper supplies the profile items and which one the stored reference selects;
            // the reference is defaulted above so it is never null here.
            var (connectionProfileItems, selectedConnectionProfileItem) = _connectionProfilesHelper.GetProfilesAndSelectionForTarget(_connectorId, _queryConfig.ConnectionProfileReference);
            _connectionProfileItems = connectionProfileItems.ToDictionary(p => p.Uid, p => p, StringComparer.InvariantCultureIgnoreCase);
            // The stored name is shown only for a dynamic selection, since only then does the
            // reference name drive resolution.
            string dynamicConnectionProfileName = selectedConnectionProfileItem.IsDynamic ? _queryConfig.ConnectionProfileReference.Name : string.Empty;

            Settings_PropertyGrid.Properties.AddLookupProperty(CONNECTION_PROFILE_PROPERTY_ID, string.Empty, "Use connection settings from a global connection profile",
              connectionProfileItems, "DisplayName", "Uid", selectedConnectionProfileItem.Uid,
              ConnectionProfileItem.None.Uid, true, CONNECTION_PROFILE_PROPERTY_ID, _gridType == ConnectorGridTypes.AlternativeConnector, true);
            Settings_PropertyGrid.Properties.AddTextProperty(DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID, string.Empty, "Dynamically resolve the connection profile by name during processing",
              dynamicConnectionProfileName, string.Empty, TextBoxValidations.None, "Dynamic Profile Name", _gridType == ConnectorGridTypes.AlternativeConnector && selectedConnectionProfileItem.IsDynamic, true);
            // Test stays disabled unless a connector resolved; TestQuery dereferences _connector
            // without a check.
            Test_Button.Enabled = _connector != null;

            Settings_PropertyGrid.AddCategory(CONNECTION_SETTINGS_CATEGORY, string.Empty, "Connection Settings");
            Settings_PropertyGrid.AddCategory(QUERY_SETTINGS_CATEGORY, string.Empty, "Query Settings");

            // Connection settings load before action settings so that _connectionSettings is set
            // when the action load builds its connector context.
            LoadConnectionSettings(selectedConnectionProfileItem);
            LoadActionTypeSettings();



            return true;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "{ex}", exception);
            return false;
        }
        finally
        {
            // Resets the flag even after an exception. When PropertyChanged calls LoadSettings,
            // this clears the flag before that handler's own finally does.
            _isLoading = false;
        }
    }


    /// <summary>
    /// Builds the connector lookup: a "(none)" entry with an empty value, and every connector that
    /// supports table queries. A configured id that is missing or unsupported is appended with a
    /// "(not found)" or "(not supported)" suffix, so the saved value can still be shown as
    /// selected.
    /// </summary>
    private List<ValueBackedComboBoxItem<string>> GenerateConnectorsComboBoxItemsList()
    {
        var list = new List<ValueBackedComboBoxItem<string>>
        {
            new ("(none)", string.Empty)
        };

        foreach (var connector in _integrationManager.Connectors.ConnectorsFiltered(ConnectorFilters.SupportsTableQueryAction))
        {
            list.Add(new(connector.DisplayName, connector.Id));
        }

        if (_connectorId.Length > 0)
        {
            // _connector is kept even when the connector lacks table-query support, so its
            // settings still load.
            _connector = _integrationManager.Connectors.ItemById(_connectorId);

            if (_connector == null)
            {
                _logger.LogWarning("Could not find connector '{ConnectorId}'.", _connectorId);
                list.Add(new ValueBackedComboBoxItem<string>($"{_connectorId} (not found)", _connectorId));
            }
            else if (!_connector.SupportsTableQuery)
            {
                _logger.LogWarning("Connector '{ConnectorId}' does not support table query actions.", _connectorId);
                list.Add(new ValueBackedComboBoxItem<string>($"{_connector.DisplayName} (not supported)", _connector.Id));
            }
        }

        // The final list is sorted by display name, so appended entries land among the others
        // rather than at the end.
        return list.OrderBy(item => item.Name).ToList();
    }

    /// <summary>
    /// Lists the table-query actions of the resolved connector. A configured action id not among
    /// them, compared ignoring case, is appended as "(not found)". For example, a stored "query"
    /// matches an offered "Query" and adds nothing, while with no connector any stored id becomes
    /// the only entry.
    /// </summary>
    private List<ValueBackedComboBoxItem<string>> GenerateActionTypesComboBoxItemsList()
    {
        var list = new List<ValueBackedComboBoxItem<string>>();

        if (_connector != null)
        {
            foreach (var actionInfo in _connector.ActionsCatalogue.GetActionsOfType(PriraTor.Connectors.Manifest.Client.ClientActionTypes.TableQuery))
            {
                list.Add(new(actionInfo.DisplayName, actionInfo.Id));
            }
        }

        if (!string.IsNullOrEmpty(_actionTypeId) && !list.Any(item => string.Equals(item.Value, _actionTypeId, StringComparison.InvariantCultureIgnoreCase)))
        {
            _logger.LogWarning("Could not find table query action '{ActionTypeId}'.", _actionTypeId);
            list.Add(new ValueBackedComboBoxItem<string>($"{_actionTypeId} (not found)", _actionTypeId));
        }

        return list.OrderBy(item => item.Name).ToList();
    }

    /// <summary>
    /// Rebuilds the connection category for the chosen profile item. With no profile or a dynamic
    /// one, the form's local settings are edited. With a named profile, its resolved settings are
    /// shown, falling back to local settings if the lookup fails. Returns false after logging on an
    /// exception.
    /// </summary>
    private bool LoadConnectionSettings(ConnectionProfileItem connection_profile_item)
    {

        // Clear any previously loaded settings
        _connectionSettings = null;
        // The three settings fields are cleared, but _connectionProfileConfiguration keeps its
        // last value until a named profile is looked up again.
        _localConnectionSettings = null;
        _connectionProfileSettings = null;

        try
        {
            // Visibility and enabled states of the dynamic connection profile name property.
            Settings_PropertyGrid[DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID].Visible
               = _gridType == ConnectorGridTypes.AlternativeConnector && connection_profile_item.IsDynamic;

            // Handles the enabled state of the connection settings category
            Settings_PropertyGrid[CONNECTION_SETTINGS_CATEGORY].Enabled
               = _gridType == ConnectorGridTypes.AlternativeConnector && _connector != null && connection_profile_item.IsNone;

            // Remove any existing properties in the connection settings category
            Settings_PropertyGrid.Properties.Where(p => p.ParentId == CONNECTION_SETTINGS_CATEGORY).ToList().ForEach(p => Settings_PropertyGrid.Properties.DeleteProperty(p.Id));


            // Connection settings only exist for a resolved connector; otherwise the category is
            // left empty.
            if (_connector != null)
            {
                // Analyse the settings currently stored in the queryConfig.ConnectionSettings dictionary for the selected connector
                _localConnectionSettings = LoadConnectorConnectionSettingsFromStore(_queryConfig.ConnectionSettings);

                // Determine which set of settings to use based on the selected connection profile item.
                if (connection_profile_item.IsNone)
                {
                    // Use _localSettings for the connection settings to edit
                    _connectionSettings = _localConnectionSettings;

                }
                else if (connection_profile_item.IsDynamic)
                {

                    // Use _localSettings for the connection settings to edit
                    _connectionSettings = _localConnectionSettings;
                }
                else
                {
                    // Lookup the connection profile and resolve any alias references
                    _connectionProfileConfiguration = new ConnectionProfileLookup(_appContext.AppConfig.ConnectionProfiles)
                        .FindAndResolveAlias(connection_profile_item.Uid);


                    if (_connectionProfileConfiguration != null)
                    {
                        // Analyse the connection profile settings store for the selected connector
                        _connectionProfileSettings = LoadConnectorConnectionSettingsFromStore(_connectionProfileConfiguration.ConnectorSettings);

                        // Use _connectionProfileSettings for the connection settings to edit
                        _connectionSettings = _connectionProfileSettings;
                    }
                    else
                    {
                        // Could not find the connection profile, fall back to using local settings.
                        _connectionSettings = _localConnectionSettings;
                    }
                }

                // Recreate the settings grid connection settings properties
                Settings_PropertyGrid.LoadSettingsIntoPropertyGrid(_connectionSettings, _logger, CONNECTION_SETTINGS_PREFIX, CONNECTION_SETTINGS_CATEGORY);
            }


            return true;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "{ex}", exception);
            return false;
        }

    }


    /// <summary>
    /// Builds the connector context used to initialise settings and run browse and change handlers.
    /// Requires a non-null _connector, and callers dispose the result. A connection id is attached
    /// only while the grid edits the profile's settings, detected by reference identity, so
    /// connector code can tie the context to that profile.
    /// </summary>
    private ConnectorContext CreateConnectorContext()
    {
        var ui_context = new ConnectorUIContext()
        {
            DialogFilter = DialogFilter.AnyFile,
            OwnerWindow = new WrappedWindowReference(this),
            ItemProgressFactory = new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, this, _logger),
        };

        ConnectionId? connectionId = null;
        if (_connectionSettings != null && ReferenceEquals(_connectionSettings, _connectionProfileSettings))
        {
            connectionId = new ConnectionIdBuilder()
                .ForConnectionProfile(_connectionProfileConfiguration);
        }

        return _appContext.ConnectorServices.CreateContext(_connector!, _placeholderReplacer, ui_context, connectionId);
    }


    /// <summary>
    /// Creates the connector's connection setting definitions, then fills their values from the
    /// given store. The store is wrapped so that only entries for this connector's id and the None
    /// category are read. Used for both the query config's local settings and a profile's settings.
    /// </summary>
    private ConnectorSettings LoadConnectorConnectionSettingsFromStore(PriraTor.Configuration.Models.ConnectorSettings settings_store)
    {
        // Analyse the settings currently stored in the settings store for the selected connector
        using var connectionSettingsOperationContext = _connector!.GetOperationContext();
        using var connectorContext = CreateConnectorContext();

        var connectionSettings = ConnectorsUtil.InitialiseConnectionSettings(connectionSettingsOperationContext, connectorContext, _logger);
        var connectionSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(_connector!.Id, ConnectorSettingCategories.None, settings_store, _logger);
        var connectionSettingsManager = new ConnectorSettingsManager(connectionSettings, connectionSettingsStore, _logger);

        connectionSettingsManager.LoadSettings();

        // Return the resolved connection settings
        return connectionSettings;
    }

    /// <summary>
    /// Rebuilds the query category for the current action. The category is enabled only when a
    /// connector resolved. If no descriptor is found, _actionSettings stays null and the category
    /// stays empty. Returns false after logging on an exception.
    /// </summary>
    private bool LoadActionTypeSettings()
    {
        _actionSettings = null;


        try
        {
            Settings_PropertyGrid[QUERY_SETTINGS_CATEGORY].Enabled
               = _connector != null;

            // Remove any existing properties in the query settings category
            foreach (var setting in Settings_PropertyGrid.Properties.ToList())
            {
                if (string.Equals(setting.ParentId, QUERY_SETTINGS_CATEGORY))
                {
                    Settings_PropertyGrid.Properties.DeleteProperty(setting.Id);
                }
            }

            if (_connector != null)
            {
                using var operationContext = _connector.GetOperationContext();
                using var connectorContext = CreateConnectorContext();

                // _actionTypeId is passed by ref, so this lookup can rewrite the stored action id
                // that SaveSettings later writes.
                if (operationContext.GetActionDescriptorByIdAllowingDefault<ITableQuery>(ref _actionTypeId, _logger) is IActionDescriptor actionDescriptorById)
                {
                    var action = actionDescriptorById.CreateInstance<ITableQuery>();
                    _actionSettings = ConnectorsUtil.InitialiseActionSettings(operationContext, action, connectorContext, _logger);

                    // Action values come from the config's QuerySettings, filtered to this
                    // connector id and the ActionType category.
                    var actionSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(_connectorId, ConnectorSettingCategories.ActionType, _queryConfig.QuerySettings, _logger);
                    var actionSettingsManager = new ConnectorSettingsManager(_actionSettings, actionSettingsStore, _logger);

                    actionSettingsManager.LoadSettings();
                    Settings_PropertyGrid.LoadSettingsIntoPropertyGrid(_actionSettings, _logger, QUERY_SETTINGS_PREFIX, QUERY_SETTINGS_CATEGORY);
                }
            }

            return true;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "{ex}", exception);
            return false;
        }
    }


    /// <summary>
    /// Writes the dialog state into _queryConfig. The connector and action ids always change, and
    /// the profile reference and both settings stores are reset first. With no connector, the
    /// config keeps only the ids and empty settings. Any exception is logged and turns into false,
    /// which keeps the dialog open in the OK and Test handlers.
    /// </summary>
    private bool SaveSettings()
    {
        try
        {
            // Save selected connector and action type
            _queryConfig.ConnectorId = _connectorId;
            _queryConfig.ActionId = _actionTypeId;

            // Clear existing connection and query settings
            _queryConfig.ConnectionProfileReference = new();
            // Clear empties the existing dictionaries in place; the store wrappers below then
            // write the current values back into those same objects.
            _queryConfig.ConnectionSettings.Clear();
            _queryConfig.QuerySettings.Clear();

            if (_connector != null)
            {
                // Save connection profile reference
                var connectionProfileUid = Settings_PropertyGrid[CONNECTION_PROFILE_PROPERTY_ID].Value;
                var dynamicConnectionProfileName = Settings_PropertyGrid[DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID].Value;
                // The indexer throws if the profile lookup holds a value absent from the map, and
                // the catch turns that into a false result.
                var selectedConnectionProfileItem = _connectionProfileItems[connectionProfileUid];
                _queryConfig.ConnectionProfileReference = _connectionProfilesHelper.GetReferenceFromSelection(selectedConnectionProfileItem, dynamicConnectionProfileName);


                // Save connection settings
                Settings_PropertyGrid.ExtractSettingsFromPropertyGrid(_connectionSettings!, _logger, CONNECTION_SETTINGS_PREFIX);
                var connectionSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(_connectorId, ConnectorSettingCategories.None, _queryConfig.ConnectionSettings, _logger);
                var connectionSettingsManager = new ConnectorSettingsManager(_connectionSettings!, connectionSettingsStore, _logger);
                connectionSettingsManager.SaveSettings();

                // Save action settings
                Settings_PropertyGrid.ExtractSettingsFromPropertyGrid(_actionSettings!, _logger, QUERY_SETTINGS_PREFIX);
                var actionSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(_connectorId, ConnectorSettingCategories.ActionType, _queryConfig.QuerySettings, _logger);
                var actionSettingsManager = new ConnectorSettingsManager(_actionSettings!, actionSettingsStore, _logger);

                actionSettingsManager.SaveSettings();
            }


            return true;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "{ex}", exception);
            return false;
        }
    }


    /// <summary>
    /// Runs the connector's browse logic for a setting, for example for a "Query.Table" property it
    /// finds setting "Table". Current grid values are first copied into the settings objects so the
    /// handler sees unsaved edits. Afterwards, the property at the setting's index is refreshed
    /// from the possibly updated settings. Errors are only logged.
    /// </summary>
    private void Settings_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
    {
        try
        {
            if (property_id.StartsWith(CONNECTION_SETTINGS_PREFIX))
            {
                var setting_id = property_id.Substring(CONNECTION_SETTINGS_PREFIX.Length);
                var setting = _connectionSettings![setting_id];
                Settings_PropertyGrid.ExtractSettingsFromPropertyGrid(_connectionSettings!, _logger, CONNECTION_SETTINGS_PREFIX);

                using (var connectorContext = CreateConnectorContext())
                {
                    ConnectorsUtil.SettingBrowseHandler(connectorContext, setting, _connectionSettings!, _connectionSettings!, ref current_value, ref cancel_change, _logger);
                    Settings_PropertyGrid.UpdateSettingsInPropertyGrid(_connectionSettings!, _logger, CONNECTION_SETTINGS_PREFIX, _connectionSettings!.IndexOf(setting_id));
                }
            }
            else if (property_id.StartsWith(QUERY_SETTINGS_PREFIX))
            {
                var setting_id = property_id.Substring(QUERY_SETTINGS_PREFIX.Length);
                var setting = _actionSettings![setting_id];
                // Query settings are browsed with both sets extracted, because the handler
                // receives the connection settings as well as the action settings.
                Settings_PropertyGrid.ExtractSettingsFromPropertyGrid(_connectionSettings!, _logger, CONNECTION_SETTINGS_PREFIX);
                Settings_PropertyGrid.ExtractSettingsFromPropertyGrid(_actionSettings!, _logger, QUERY_SETTINGS_PREFIX);

                using (var connectorContext = CreateConnectorContext())
                {
                    ConnectorsUtil.SettingBrowseHandler(connectorContext, setting, _connectionSettings!, _actionSettings!, ref current_value, ref cancel_change, _logger);
                    Settings_PropertyGrid.UpdateSettingsInPropertyGrid(_actionSettings!, _logger, QUERY_SETTINGS_PREFIX, _actionSettings!.IndexOf(setting_id));
                }
            }
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "{ex}", exception);
        }
    }

    /// <summary>
    /// Same routing as the browse handler, but for a value edit. The connector's change handler can
    /// rewrite new_value or set cancel_change through the ref parameters before the grid commits.
    /// </summary>
    private void Settings_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change)
    {
        try
        {
            if (property_id.StartsWith(CONNECTION_SETTINGS_PREFIX))
            {
                var setting_id = property_id.Substring(CONNECTION_SETTINGS_PREFIX.Length);
                var setting = _connectionSettings![setting_id];
                Settings_PropertyGrid.ExtractSettingsFromPropertyGrid(_connectionSettings!, _logger, CONNECTION_SETTINGS_PREFIX);

                using (var connectorContext = CreateConnectorContext())
                {
                    ConnectorsUtil.SettingChangeHandler(connectorContext, setting, _connectionSettings!, _connectionSettings!, ref new_value, previous_value, ref cancel_change, _logger);
                    // The handler may null the value through the ref parameter; the grid is given
                    // an empty string instead.
                    new_value ??= string.Empty;
                    Settings_PropertyGrid.UpdateSettingsInPropertyGrid(_connectionSettings!, _logger, CONNECTION_SETTINGS_PREFIX, _connectionSettings!.IndexOf(setting_id));
                }
            }
            else if (property_id.StartsWith(QUERY_SETTINGS_PREFIX))
            {
                var setting_id = property_id.Substring(QUERY_SETTINGS_PREFIX.Length);
                var setting = _actionSettings![setting_id];
                Settings_PropertyGrid.ExtractSettingsFromPropertyGrid(_connectionSettings!, _logger, CONNECTION_SETTINGS_PREFIX);
                Settings_PropertyGrid.ExtractSettingsFromPropertyGrid(_actionSettings!, _logger, QUERY_SETTINGS_PREFIX);

                using (var connectorContext = CreateConnectorContext())
                {
                    ConnectorsUtil.SettingChangeHandler(connectorContext, setting, _connectionSettings!, _actionSettings!, ref new_value, previous_value, ref cancel_change, _logger);
                    new_value ??= string.Empty;
                    Settings_PropertyGrid.UpdateSettingsInPropertyGrid(_actionSettings!, _logger, QUERY_SETTINGS_PREFIX, _actionSettings!.IndexOf(setting_id));
                }
            }
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "{ex}", exception);
        }
    }

    /// <summary>
    /// Reacts to user changes only. A connector change writes into the config and reloads the whole
    /// form. An action change reloads only the query category. A profile change persists local
    /// edits and then reloads the connection category. Each branch holds _isLoading so that the
    /// rebuild's own events are ignored.
    /// </summary>
    private void Settings_PropertyGrid_PropertyChanged(string property_id, string new_value)
    {
        if (_isLoading)
        {
            return;
        }

        try
        {
            if (property_id == CONNECTOR_ID)
            {
                // Update the Query Configuration Connector and Action settings
                _isLoading = true;

                try
                {
                    _queryConfig.ConnectorId = new_value;
                    // The current action id is kept, so a new connector lacking it shows that id
                    // as "(not found)"; the profile reference is reset because profiles depend on
                    // the connector.
                    _queryConfig.ActionId = _actionTypeId;
                    _queryConfig.ConnectionProfileReference = new();

                    LoadSettings();
                }
                finally
                {
                    _isLoading = false;
                }
            }
            else if (property_id == ACTION_TYPE)
            {
                // Update the Query Configuration Connector Action setting
                _isLoading = true;

                try
                {
                    _actionTypeId = new_value;
                    LoadActionTypeSettings();
                }
                finally
                {
                    _isLoading = false;
                }
            }
            else if (property_id == CONNECTION_PROFILE_PROPERTY_ID)
            {
                // Update the Query Configuration Connection Profile settings
                _isLoading = true;

                try
                {

                    // Only when local settings are being edited are they written to the config, so
                    // switching to a profile and back keeps those edits. Profile-sourced values
                    // are not written here.
                    if (_connector != null && ReferenceEquals(_connectionSettings, _localConnectionSettings))
                    {
                        // Save any changes made to the local connection settings to the Query Configuration
                        Settings_PropertyGrid.ExtractSettingsFromPropertyGrid(_localConnectionSettings!, _logger, CONNECTION_SETTINGS_PREFIX);

                        var localSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(_connectorId, ConnectorSettingCategories.None, _queryConfig.ConnectionSettings, _logger);
                        var localSettingsManager = new ConnectorSettingsManager(_connectionSettings!, localSettingsStore, _logger);
                        localSettingsManager.SaveSettings();
                    }

                    // An unknown Uid, such as an empty value, is treated as no profile.
                    if (!_connectionProfileItems.TryGetValue(new_value, out var selectedConnectionProfileItem))
                    {
                        selectedConnectionProfileItem = ConnectionProfileItem.None;
                    }


                    LoadConnectionSettings(selectedConnectionProfileItem);

                }
                finally
                {
                    _isLoading = false;
                }
            }




        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "{ex}", exception);
        }
    }

    #endregion

    #region Query Testing

    /// <summary>
    /// The query runs only after SaveSettings succeeds, because the test reads its settings from
    /// the saved config rather than from the grid.
    /// </summary>
    private void Test_Button_Click(object sender, System.EventArgs e)
    {
        if (SaveSettings())
        {
            TestQuery();
        }
    }

    /// <summary>
    /// async void, so every exception is caught inside; the form is disabled for the duration and
    /// re-enabled in finally, whatever the outcome.
    /// </summary>
    private async void TestQuery()
    {
        Enabled = false;
        FormUtil.SetWaitCursor(this);

        try
        {
            // Clear the results text box and grid view
            QueryResults_DataGridView.DataSource = null;
            ClearQueryResultsText();

            // Test the query
            if (string.IsNullOrEmpty(_actionTypeId))
            {
                MessageBox.Show("No query type selected.");
                SetQueryResultsTextWarning("No query type selected");
                return;
            }

            // Create a connector context
            var ui_context = WinFormsConnectorUIContextFactory.Create(this, _logger);

            // Create a connector action executor factory
            var factory = _appContext.ConnectorServices.CreateConnectorActionExecutorFactory();

            // _connector is dereferenced without a check; the Test button is enabled only when
            // LoadSettings resolved a connector.
            var connectorSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(_connector!.Id, ConnectorSettingCategories.None, _queryConfig.ConnectionSettings, _logger);
            var queryConfigSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(_connector!.Id, ConnectorSettingCategories.ActionType, _queryConfig.QuerySettings, _logger);

            // Execute the table query action
            var result = await factory.ExecuteTableQueryAsync(_connectorId, _actionTypeId, _queryConfig.ConnectionProfileReference, connectorSettingsStore, queryConfigSettingsStore, _placeholderReplacer, ui_context, default, _logger);

            // Failed and any unlisted result both show the connector's error message.
            switch (result.Result)
            {
                case ActionProviderResult.Success:
                    QueryResults_DataGridView.DataSource = result.Value;
                    QueryResults_DataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);

                    // Because the grid does not allow added rows, RowCount counts only returned
                    // rows, with no blank new-row entry; a count of zero means an empty result.
                    if (QueryResults_DataGridView.RowCount == 0)
                    {
                        MessageBox.Show("Your query failed to return any rows.");
                        SetQueryResultsTextWarning("Query did not return any results");
                    }
                    else
                    {
                        SetQueryResultsTextInformation("Query Succeeded.");
                    }
                    break;

                case ActionProviderResult.Cancelled:
                    SetQueryResultsTextInformation("Query Cancelled.");
                    break;

                case ActionProviderResult.Failed:
                default:
                    SetQueryResultsTextInformation($"Query Error: {result.ErrorMessage}");
                    break;
            }
        }
        catch (OperationCanceledException)
        {
            SetQueryResultsTextInformation("Query Cancelled.");
            return;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "{ex}", exception);
            return;
        }
        finally
        {
            Enabled = true;
            FormUtil.SetDefaultCursor(this);
        }
    }

    /// <summary>
    /// Logs at information level and shows the same text in the results box.
    /// </summary>
    private void SetQueryResultsTextInformation(string text)
    {
        _logger.LogInformation(text);
        SetQueryResultsText(text);
    }

    /// <summary>
    /// Logs at warning level and shows the same text in the results box.
    /// </summary>
    private void SetQueryResultsTextWarning(string text)
    {
        _logger.LogWarning(text);
        SetQueryResultsText(text);
    }

    /// <summary>
    /// The tooltip repeats the text so that messages too long for the single-line box can still be
    /// read.
    /// </summary>
    private void SetQueryResultsText(string text)
    {
        SQLResults_TextBox.Text = text;
        Form_ToolTips.SetToolTip(SQLResults_TextBox, text);
    }

    private void ClearQueryResultsText()
    {
        SQLResults_TextBox.Text = string.Empty;
        Form_ToolTips.SetToolTip(SQLResults_TextBox, string.Empty);
    }

    #endregion

    #region Button Handling

    /// <summary>
    /// The dialog closes with OK only if saving succeeds; on failure it stays open and the error is
    /// only logged.
    /// </summary>
    private void OK_Button_Click(object sender, System.EventArgs e)
    {
        if (SaveSettings())
        {
            // Update the query configuration
            DialogResult = DialogResult.OK;
            Close();
        }
    }

    /// <summary>
    /// Returns Cancel without restoring _queryConfig, so values already written by Test or by a
    /// connector or profile switch remain in the caller's config.
    /// </summary>
    private void Cancel_Button_Click(object sender, System.EventArgs e)
    {
        // Just close the form
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void Print_Button_Click(object sender, System.EventArgs e)
    {
        FormPrinter.PrintForm(this, _logger);
    }

    #endregion

    #region Designer

    /// <summary>
    /// Disposes designer-owned components such as the tooltip before the base form cleans up.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a three-row layout: the settings grid in the top half, the results grid and status
    /// box in the lower half, and Test plus Print, OK and Cancel at the bottom. The grid's browse,
    /// changing and changed events are wired here to the handlers above.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(GridInputConnector_Form));
        Main_TableLayoutPanel = new TableLayoutPanel();
        ConnectorSettings_GroupBox = new GroupBox();
        Settings_PropertyGrid = new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid();
        flowLayoutPanel2 = new FlowLayoutPanel();
        Cancel_Button = new Button();
        OK_Button = new Button();
        Print_Button = new Button();
        flowLayoutPanel1 = new FlowLayoutPanel();
        Test_Button = new Button();
        QueryResults_GroupBox = new GroupBox();
        QueryResults_TableLayoutPanel = new TableLayoutPanel();
        SQLResults_TextBox = new TextBox();
        QueryResults_DataGridView = new DataGridView();
        Form_ToolTips = new ToolTip(components);
        Main_TableLayoutPanel.SuspendLayout();
        ConnectorSettings_GroupBox.SuspendLayout();
        flowLayoutPanel2.SuspendLayout();
        flowLayoutPanel1.SuspendLayout();
        QueryResults_GroupBox.SuspendLayout();
        QueryResults_TableLayoutPanel.SuspendLayout();
        ((ISupportInitialize)QueryResults_DataGridView).BeginInit();
        SuspendLayout();
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 2;
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        Main_TableLayoutPanel.Controls.Add(ConnectorSettings_GroupBox, 0, 0);
        Main_TableLayoutPanel.Controls.Add(flowLayoutPanel2, 1, 2);
        Main_TableLayoutPanel.Controls.Add(flowLayoutPanel1, 0, 2);
        Main_TableLayoutPanel.Controls.Add(QueryResults_GroupBox, 0, 1);
        Main_TableLayoutPanel.Dock = DockStyle.Fill;
        Main_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 3;
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.Size = new System.Drawing.Size(717, 650);
        Main_TableLayoutPanel.TabIndex = 27;
        // 
        // ConnectorSettings_GroupBox
        // 
        ConnectorSettings_GroupBox.AutoSize = true;
        ConnectorSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(ConnectorSettings_GroupBox, 2);
        ConnectorSettings_GroupBox.Controls.Add(Settings_PropertyGrid);
        ConnectorSettings_GroupBox.Dock = DockStyle.Fill;
        ConnectorSettings_GroupBox.Location = new System.Drawing.Point(3, 3);
        ConnectorSettings_GroupBox.MinimumSize = new System.Drawing.Size(50, 50);
        ConnectorSettings_GroupBox.Name = "ConnectorSettings_GroupBox";
        ConnectorSettings_GroupBox.Size = new System.Drawing.Size(711, 298);
        ConnectorSettings_GroupBox.TabIndex = 0;
        ConnectorSettings_GroupBox.TabStop = false;
        ConnectorSettings_GroupBox.Text = "Connector Settings";
        // 
        // Settings_PropertyGrid
        // 
        Settings_PropertyGrid.AutoAddMissingCategories = false;
        Settings_PropertyGrid.Dock = DockStyle.Fill;
        Settings_PropertyGrid.GridLinesColour = System.Drawing.Color.FromArgb(241, 239, 226);
        Settings_PropertyGrid.GridToTooltipRatio = new decimal(new int[] { 8, 0, 0, 65536 });
        Settings_PropertyGrid.HeaderBackColour = System.Drawing.Color.FromArgb(241, 239, 226);
        Settings_PropertyGrid.HeaderForeColour = System.Drawing.Color.FromArgb(113, 111, 100);
        Settings_PropertyGrid.Location = new System.Drawing.Point(3, 16);
        Settings_PropertyGrid.Name = "Settings_PropertyGrid";
        Settings_PropertyGrid.ShowTooltipPopup = false;
        Settings_PropertyGrid.Size = new System.Drawing.Size(705, 279);
        Settings_PropertyGrid.TabIndex = 0;
        Settings_PropertyGrid.PropertyBrowsing += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyBrowsingHandler(Settings_PropertyGrid_PropertyBrowsing);
        Settings_PropertyGrid.PropertyChanging += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyChangingHandler(Settings_PropertyGrid_PropertyChanging);
        Settings_PropertyGrid.PropertyChanged += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyChangedHandler(Settings_PropertyGrid_PropertyChanged);
        // 
        // flowLayoutPanel2
        // 
        flowLayoutPanel2.AutoSize = true;
        flowLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        flowLayoutPanel2.Controls.Add(Cancel_Button);
        flowLayoutPanel2.Controls.Add(OK_Button);
        flowLayoutPanel2.Controls.Add(Print_Button);
        flowLayoutPanel2.Dock = DockStyle.Fill;
        flowLayoutPanel2.FlowDirection = FlowDirection.RightToLeft;
        flowLayoutPanel2.Location = new System.Drawing.Point(361, 611);
        flowLayoutPanel2.MinimumSize = new System.Drawing.Size(95, 30);
        flowLayoutPanel2.Name = "flowLayoutPanel2";
        flowLayoutPanel2.Size = new System.Drawing.Size(353, 36);
        flowLayoutPanel2.TabIndex = 25;
        flowLayoutPanel2.WrapContents = false;
        // 
        // Cancel_Button
        // 
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Cancel_Button.DialogResult = DialogResult.Cancel;
        Cancel_Button.Location = new System.Drawing.Point(255, 3);
        Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new System.Drawing.Size(95, 30);
        Cancel_Button.TabIndex = 0;
        Cancel_Button.Text = "&Cancel";
        Form_ToolTips.SetToolTip(Cancel_Button, "Ignore any settings changes");
        Cancel_Button.UseVisualStyleBackColor = true;
        Cancel_Button.Click += new System.EventHandler(Cancel_Button_Click);
        // 
        // OK_Button
        // 
        OK_Button.AutoSize = true;
        OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        OK_Button.Location = new System.Drawing.Point(154, 3);
        OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
        OK_Button.Name = "OK_Button";
        OK_Button.Size = new System.Drawing.Size(95, 30);
        OK_Button.TabIndex = 23;
        OK_Button.Text = "&OK";
        Form_ToolTips.SetToolTip(OK_Button, "Accept any settings changes");
        OK_Button.UseVisualStyleBackColor = true;
        OK_Button.Click += new System.EventHandler(OK_Button_Click);
        // 
        // Print_Button
        // 
        Print_Button.AutoSize = true;
        Print_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Print_Button.Location = new System.Drawing.Point(53, 3);
        Print_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Print_Button.Name = "Print_Button";
        Print_Button.Size = new System.Drawing.Size(95, 30);
        Print_Button.TabIndex = 22;
        Print_Button.Text = "&Print";
        Form_ToolTips.SetToolTip(Print_Button, "Print this form");
        Print_Button.UseVisualStyleBackColor = true;
        Print_Button.Click += new System.EventHandler(Print_Button_Click);
        // 
        // flowLayoutPanel1
        // 
        flowLayoutPanel1.AutoSize = true;
        flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        flowLayoutPanel1.Controls.Add(Test_Button);
        flowLayoutPanel1.Dock = DockStyle.Fill;
        flowLayoutPanel1.Location = new System.Drawing.Point(3, 611);
        flowLayoutPanel1.Name = "flowLayoutPanel1";
        flowLayoutPanel1.Size = new System.Drawing.Size(352, 36);
        flowLayoutPanel1.TabIndex = 24;
        flowLayoutPanel1.WrapContents = false;
        // 
        // Test_Button
        // 
        Test_Button.AutoSize = true;
        Test_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Test_Button.Location = new System.Drawing.Point(3, 3);
        Test_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Test_Button.Name = "Test_Button";
        Test_Button.Size = new System.Drawing.Size(95, 30);
        Test_Button.TabIndex = 20;
        Test_Button.Text = "Test";
        Form_ToolTips.SetToolTip(Test_Button, "Test the query and display the results");
        Test_Button.UseVisualStyleBackColor = true;
        Test_Button.Click += new System.EventHandler(Test_Button_Click);
        // 
        // QueryResults_GroupBox
        // 
        QueryResults_GroupBox.AutoSize = true;
        QueryResults_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(QueryResults_GroupBox, 2);
        QueryResults_GroupBox.Controls.Add(QueryResults_TableLayoutPanel);
        QueryResults_GroupBox.Dock = DockStyle.Fill;
        QueryResults_GroupBox.Location = new System.Drawing.Point(3, 307);
        QueryResults_GroupBox.Name = "QueryResults_GroupBox";
        QueryResults_GroupBox.Size = new System.Drawing.Size(711, 298);
        QueryResults_GroupBox.TabIndex = 2;
        QueryResults_GroupBox.TabStop = false;
        QueryResults_GroupBox.Text = "Query Results";
        // 
        // QueryResults_TableLayoutPanel
        // 
        QueryResults_TableLayoutPanel.AutoSize = true;
        QueryResults_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        QueryResults_TableLayoutPanel.ColumnCount = 1;
        QueryResults_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        QueryResults_TableLayoutPanel.Controls.Add(SQLResults_TextBox, 0, 1);
        QueryResults_TableLayoutPanel.Controls.Add(QueryResults_DataGridView, 0, 0);
        QueryResults_TableLayoutPanel.Dock = DockStyle.Fill;
        QueryResults_TableLayoutPanel.Location = new System.Drawing.Point(3, 16);
        QueryResults_TableLayoutPanel.Name = "QueryResults_TableLayoutPanel";
        QueryResults_TableLayoutPanel.RowCount = 2;
        QueryResults_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        QueryResults_TableLayoutPanel.RowStyles.Add(new RowStyle());
        QueryResults_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        QueryResults_TableLayoutPanel.Size = new System.Drawing.Size(705, 279);
        QueryResults_TableLayoutPanel.TabIndex = 2;
        // 
        // SQLResults_TextBox
        // 
        SQLResults_TextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        SQLResults_TextBox.ForeColor = System.Drawing.Color.Blue;
        SQLResults_TextBox.Location = new System.Drawing.Point(3, 256);
        SQLResults_TextBox.Name = "SQLResults_TextBox";
        SQLResults_TextBox.ReadOnly = true;
        SQLResults_TextBox.Size = new System.Drawing.Size(699, 20);
        SQLResults_TextBox.TabIndex = 1;
        // 
        // QueryResults_DataGridView
        // 
        QueryResults_DataGridView.AllowUserToAddRows = false;
        QueryResults_DataGridView.AllowUserToDeleteRows = false;
        QueryResults_DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        QueryResults_DataGridView.Dock = DockStyle.Fill;
        QueryResults_DataGridView.Location = new System.Drawing.Point(3, 3);
        QueryResults_DataGridView.Name = "QueryResults_DataGridView";
        QueryResults_DataGridView.ReadOnly = true;
        QueryResults_DataGridView.RowHeadersVisible = false;
        QueryResults_DataGridView.RowTemplate.Height = 24;
        QueryResults_DataGridView.Size = new System.Drawing.Size(699, 247);
        QueryResults_DataGridView.TabIndex = 19;
        // 
        // GridInputConnector_Form
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(723, 656);
        Controls.Add(Main_TableLayoutPanel);
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        Name = "GridInputConnector_Form";
        Padding = new Padding(3);
        Text = "Input Document - Connector Configuration";
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        ConnectorSettings_GroupBox.ResumeLayout(false);
        flowLayoutPanel2.ResumeLayout(false);
        flowLayoutPanel2.PerformLayout();
        flowLayoutPanel1.ResumeLayout(false);
        flowLayoutPanel1.PerformLayout();
        QueryResults_GroupBox.ResumeLayout(false);
        QueryResults_GroupBox.PerformLayout();
        QueryResults_TableLayoutPanel.ResumeLayout(false);
        QueryResults_TableLayoutPanel.PerformLayout();
        ((ISupportInitialize)QueryResults_DataGridView).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    /// <summary>
    /// Data edited by the form. The ids are required, and the profile reference and both settings
    /// dictionaries start non-null, which SaveSettings relies on when it clears the dictionaries.
    /// </summary>
    internal class ConnectorQueryConfig
    {
        public required string ConnectorId { get; set; }
        public required string ActionId { get; set; }
        public ConnectionProfileReference ConnectionProfileReference { get; set; } = new();
        public PriraTor.Configuration.Models.ConnectorSettings ConnectionSettings { get; set; } = new();
        public PriraTor.Configuration.Models.ConnectorSettings QuerySettings { get; set; } = new();
    }

    /// <summary>
    /// Only AlternativeConnector enables the connection settings category and shows the dynamic
    /// profile name; with KfiConnector, connection settings remain disabled in the grid.
    /// </summary>
    internal enum ConnectorGridTypes
    {
        KfiConnector,
        AlternativeConnector
    }



}
