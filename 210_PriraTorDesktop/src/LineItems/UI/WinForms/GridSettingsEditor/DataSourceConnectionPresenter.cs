/*
 * Edits one DataSourceConnectionSettings object through rows it adds to a shared property grid: a
 * connector picker, an action type picker, a connection profile picker, a dynamic profile name
 * box, and two categories filled with settings loaded from the chosen integration and its lookup
 * action provider. Load keeps the settings object and cascades through LoadConnector into
 * LoadConnectionSettings and LoadLookupSettings, each of which clears and rebuilds its own part of
 * the grid. Grid events come back here: PropertyChanging on a picker first saves the grid into the
 * settings object, and the matching PropertyChanged then reloads the section that depends on that
 * picker. Every load raises a counter so that events fired by the code's own value changes are
 * ignored. Save writes the grid back and returns the same object.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms.Controls;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using AppContext = PriraTor.Core.Common.AppContext;
using PropertyGrid = PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid;

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor {

  internal class DataSourceConnectionPresenter {

    /// <summary>
    /// Used both to list connectors in the picker and to check in LoadConnector that a chosen id
    /// belongs to that filtered set.
    /// </summary>
    private const IntegrationFilters INTEGRATION_FILTER =
      IntegrationFilters.DataSourceLookupProvider;

    private readonly IGridColumnsEditorPresenter _parent;
    private readonly AppContext _appContext;
    private readonly ILogger _logger;
    private readonly IApplicationSettingsProvider _appSettingsProvider;
    private readonly IntegrationManager _integrationManager;
    private readonly ConnectionProfilesUIHelper _connectionProfilesHelper;
    /// <summary>
    /// Profile items for the loaded integration keyed by Uid, case-insensitive. LoadConnector
    /// rebuilds it, and the picker's current value is used as the key in
    /// OnConnectionProfileChanged, SaveConnectionSettings and ShowSettings. It stays null until an
    /// integration has loaded.
    /// </summary>
    private Dictionary<string, ConnectionProfileItem> _connectionProfileItems;
    
    private readonly PropertyGrid _propertyGrid;
    /// <summary>
    /// Both prefixes end in a dot, and a setting row's id is the prefix followed by the setting
    /// name, so StartsWith routes grid events to a section and Substring recovers the name. With a
    /// settings prefix of "Col", the connection setting "Host" has the id "Col.Connection.Host".
    /// </summary>
    private readonly string _connectionSettingsPrefix;
    private readonly string _lookupSettingsPrefix;

    private readonly PropertyGridComboBoxProperty _connectorProperty;
    private readonly PropertyGridComboBoxProperty _actionTypeProperty;
    private readonly PropertyGridComboBoxProperty _connectionProfileProperty;
    private readonly PropertyGridTextBoxProperty _dynamicConnectionProfileNameProperty;
    private readonly PropertyGridCategory _connectionSettingsCategory;
    private readonly PropertyGridCategory _lookupSettingsCategory;

    private DataSourceConnectionSettings _settings;
    private IIntegrationWrapper _integration;
    private IIntegrationActionProvider<object> _actionProvider;
    /// <summary>
    /// Points at either _localConnectionSettings or _connectionProfileSettings, whichever
    /// LoadConnectionSettings chose. It is the set that is shown in the grid, passed to the
    /// integration and saved.
    /// </summary>
    private IIntegrationSettings _currentConnectionSettings;
    private IIntegrationSettings _connectionProfileSettings;
    private IIntegrationSettings _localConnectionSettings;
    private IIntegrationSettings _lookupSettings;
    /// <summary>
    /// A nesting counter, not a flag, because Load calls LoadConnector, which calls both settings
    /// loaders. Each of them increments the counter and decrements it in finally, so IsLoading
    /// stays true until the outermost call returns.
    /// </summary>
    private ushort _loadingLockCount = 0;
    /// <summary>
    /// While a row refresh started by a changing or browsing handler is running, a nested handler
    /// still calls the integration but skips its own refresh.
    /// </summary>
    private bool _updatingConnectionOrLookupSettings = false;
    /// <summary>
    /// Starts false, so rows created by Load stay hidden until Visible is set to true.
    /// </summary>
    private bool _isVisible;


    public DataSourceConnectionPresenter(
      AppContext app_context,
      IApplicationSettingsProvider app_settings_provider,
      IntegrationManager integration_manager,
      IGridColumnsEditorPresenter parent,
      PropertyGrid property_grid,
      string parent_category_id,
      string settings_prefix,
      ILogger logger) {

      _parent = parent;
      _appContext = app_context;
      _appSettingsProvider = app_settings_provider;
      _integrationManager = integration_manager;
      _connectionProfilesHelper = new ConnectionProfilesUIHelper(app_settings_provider);

      // Trailing dots are stripped so each prefix gets exactly one separator: "Col", "Col." and
      // "Col.." all give "Col.Lookup.".
      settings_prefix = settings_prefix.TrimEnd('.');
      _lookupSettingsPrefix = $"{settings_prefix}.Lookup.";
      _connectionSettingsPrefix = $"{settings_prefix}.Connection.";

      _propertyGrid = property_grid;
      _logger = logger;

      // The picker starts with an empty item list; Load fills it in.
      int index = _propertyGrid.Properties.AddLookupProperty(
         $"{settings_prefix}.Connector",
         parent_category_id,
         $"Select the data source provider",
         Array.Empty<ValueBackedComboBoxItem<string>>(),
         nameof(ValueBackedComboBoxItem<string>.Name),
         nameof(ValueBackedComboBoxItem<string>.Value),
         string.Empty,
         string.Empty,
         true,
         "Connector",
         false,
         true);
      // The returned index is used to keep a typed reference, so later code can set DataSource,
      // Value and Visible directly.
      _connectorProperty = (PropertyGridComboBoxProperty)_propertyGrid.Properties[index];

      index = _propertyGrid.Properties.AddLookupProperty(
         $"{settings_prefix}.ActionType",
         parent_category_id,
         $"Select the type of lookup action to perform",
         Array.Empty<ValueBackedComboBoxItem<string>>(),
         nameof(ValueBackedComboBoxItem<string>.Name),
         nameof(ValueBackedComboBoxItem<string>.Value),
         string.Empty,
         string.Empty,
         true,
         "Action Type",
         false,
         true);
      _actionTypeProperty = (PropertyGridComboBoxProperty)_propertyGrid.Properties[index];

      // The default value is the Uid of ConnectionProfileItem.None, the choice that means local
      // settings are edited directly.
      index = _propertyGrid.Properties.AddLookupProperty(
         $"{settings_prefix}.ConnectionProfile",
         parent_category_id,
         $"Use connection settings from a global connection profile",
         Array.Empty<ConnectionProfileItem>(),
         nameof(ConnectionProfileItem.DisplayName),
         nameof(ConnectionProfileItem.Uid),
         string.Empty,
         ConnectionProfileItem.None.Uid,
         true,
         "Connection Profile",
         false,
         true);
      _connectionProfileProperty = (PropertyGridComboBoxProperty)_propertyGrid.Properties[index];

      index = _propertyGrid.Properties.AddTextProperty(
         $"{settings_prefix}.DynamicConnectionProfileName",
         parent_category_id,
         $"Dynamically resolve the connection profile by name during processing",
         string.Empty,
         string.Empty,
         TextBoxValidations.None,
         "Dynamic Profile Name",
         false,
         true);
      _dynamicConnectionProfileNameProperty = (PropertyGridTextBoxProperty)_propertyGrid.Properties[index];

      // Both categories are created once here. Only their children are deleted and recreated on
      // each load.
      index = _propertyGrid.Properties.AddCategory(
         $"{settings_prefix}.Connection",
         string.Empty,
         $"Connection Settings",
         false,
         false);
      _connectionSettingsCategory = (PropertyGridCategory)_propertyGrid.Properties[index];

      index = _propertyGrid.Properties.AddCategory(
         $"{settings_prefix}.Lookup",
         string.Empty,
         $"Lookup Settings",
         false,
         true);
      _lookupSettingsCategory = (PropertyGridCategory)_propertyGrid.Properties[index];

      // Each of the three handlers checks IsLoading first, so the value changes that Load makes
      // itself do not start saves or reloads.
      _propertyGrid.PropertyChanged += OnPropertyChanged;
      _propertyGrid.PropertyChanging += OnPropertyChanging;
      _propertyGrid.PropertyBrowsing += OnPropertyBrowsing;
    }


    /// <summary>
    /// Must run before Save or any grid edit, because those paths dereference _settings. The
    /// counter keeps the connector value assignment below from reaching OnConnectorChanged and
    /// loading everything a second time.
    /// </summary>
    public void Load(DataSourceConnectionSettings settings) {
      _loadingLockCount += 1;
      try {
        _settings = settings;

        _connectorProperty.DataSource = IntegrationManagerPropertyValueBackedComboBoxUtil.GetIntegrationsComboBoxItems(
          _integrationManager,
          INTEGRATION_FILTER,
          _settings.ConnectorId,
          false,
          null);
        _connectorProperty.Value = settings.ConnectorId;
        // Follows _isVisible, so loading while the editor is hidden leaves the row hidden.
        _connectorProperty.Visible = _isVisible;

        LoadConnector(
          _settings.ConnectorId,
          _settings.ConnectionProfileReference,
          _settings.ConnectorActionId);
      }
      finally {
        _loadingLockCount -= 1;
      }
    }


    /// <summary>
    /// Hides and empties every dependent row first, so an id that is unknown or outside the filter
    /// leaves only the connector row visible. _integration has to be assigned before the two
    /// settings loaders are called, because both dereference it.
    /// </summary>
    private void LoadConnector(
      string integration_id,
      ConnectionProfileReference connection_profile_reference,
      string action_type_id) {

      _loadingLockCount += 1;
      try {
        _integration = null;
        _actionProvider = null;
        _actionTypeProperty.Visible = false;
        _connectionProfileProperty.Visible = false;
        _dynamicConnectionProfileNameProperty.Visible = false;
        _connectionSettingsCategory.Visible = false;
        _propertyGrid.Properties.DeleteChildrenOf(_connectionSettingsCategory.Id);
        _lookupSettingsCategory.Visible = false;
        _propertyGrid.Properties.DeleteChildrenOf(_lookupSettingsCategory.Id);

        // If this check fails or GetIntegration returns null, _integration and _actionProvider
        // stay null, and the save methods and ShowSettings test for that to skip their work.
        if (_integrationManager.IntegrationExistsFiltered(integration_id, INTEGRATION_FILTER)) {
          var context = _parent.CreateIntegrationContext();

          _logger.LogInformation($"Loading integration by id: {integration_id}");
          _integration = _appContext.Integrations.GetIntegration(
            _appContext,
            integration_id,
            context,
            IntegrationFilters.DataSourceProvider);
          if (_integration is not null) {
            var action_items = IntegrationManagerPropertyValueBackedComboBoxUtil.GetActionTypesComboBoxItems(
              _integration.DataSourceLookupProviders,
              action_type_id);
            _actionTypeProperty.DataSource = action_items;
            _actionTypeProperty.Value = action_type_id;
            // The picker is shown only when there is a real choice. With one provider, Count is 1
            // and the row stays hidden but still holds the value.
            _actionTypeProperty.Visible = _isVisible && (action_items.Count > 1);

            var connection_profile_items_and_selection =
              _connectionProfilesHelper.GetProfilesAndSelectionForTarget(
                _integration.Id,
                connection_profile_reference);
            // Case-insensitive so a Uid coming back from the grid matches regardless of casing.
            // Two items whose Uids differ only by case make ToDictionary throw.
            _connectionProfileItems = connection_profile_items_and_selection.Items
              .ToDictionary(
                  p => p.Uid,
                  p => p,
                  StringComparer.InvariantCultureIgnoreCase);
            _connectionProfileProperty.DataSource = connection_profile_items_and_selection.Items;
            _connectionProfileProperty.Value = connection_profile_items_and_selection.Selection.Uid;
            _connectionProfileProperty.Visible = _isVisible;

            LoadConnectionSettings(connection_profile_items_and_selection.Selection);
            LoadLookupSettings(action_type_id);
          }
        }
      }
      finally {
        _loadingLockCount -= 1;
      }
    }


    /// <summary>
    /// Local settings are always loaded from _settings.ConnectionSettings. With None they are shown
    /// and editable. With a dynamic item they are shown disabled. With a fixed profile, its
    /// settings are resolved through the app config and shown disabled, or the local settings are
    /// shown disabled if the profile is not found.
    /// </summary>
    private void LoadConnectionSettings(ConnectionProfileItem connection_profile_item) {
      _loadingLockCount += 1;
      try {
        _currentConnectionSettings = null;
        _localConnectionSettings = null;
        _connectionProfileSettings = null;
        _connectionSettingsCategory.Visible = false;
        _propertyGrid.Properties.DeleteChildrenOf(_connectionSettingsCategory.Id);
        // The name box shows the item's Name only for a dynamic item and is cleared otherwise.
        _dynamicConnectionProfileNameProperty.Value =
          connection_profile_item.IsDynamic
          ? connection_profile_item.Name
          : string.Empty;
        _dynamicConnectionProfileNameProperty.Visible = connection_profile_item.IsDynamic;

        var context = _parent.CreateIntegrationContext();
        var local_settings_container =
          new ConnectionSettingsContainerBuilder()
            .ForDataSource(_settings.ConnectionSettings);
        _localConnectionSettings = _integration.LoadConnectionSettings(context, local_settings_container, true);

        if(connection_profile_item.IsNone) {
          _currentConnectionSettings = _localConnectionSettings;
        }
        else if(connection_profile_item.IsDynamic) {
          // The null-conditional skips disabling when the integration returned no settings. ToList
          // gives a List so that ForEach can set Enabled on each setting object.
          _localConnectionSettings?.ToList().ForEach(setting => { setting.Enabled = false; } );
          _currentConnectionSettings = _localConnectionSettings;
        }
        else {          
          var profile = new ConnectionProfileLookup(_appSettingsProvider.AppConfig.ConnectionProfiles)
            .FindAndResolveAlias(connection_profile_item.Uid);

          if(profile is not null) {
            var profile_settings_container =
              new ConnectionSettingsContainerBuilder()
                .ForConnectionProfile(profile);
            _connectionProfileSettings = _integration.LoadConnectionSettings(context, profile_settings_container, true);
            _connectionProfileSettings?.ToList().ForEach(setting => { setting.Enabled = false; } );
            _currentConnectionSettings = _connectionProfileSettings;
          }
          else {
            _localConnectionSettings?.ToList().ForEach(setting => { setting.Enabled = false; } );
            _currentConnectionSettings = _localConnectionSettings;
          }
         
        }

        // Turned on only for this load and restored in finally, so the grid keeps its own value
        // even if loading throws.
        bool auto_edit_value = _propertyGrid.AutoAddMissingCategories;
        _propertyGrid.AutoAddMissingCategories = true;
        try {
          // The whole category is editable only when no profile is selected.
          _connectionSettingsCategory.Enabled = connection_profile_item.IsNone;
          // A null set counts as empty through the == true comparison, so the category is hidden
          // when there is nothing to show.
          _connectionSettingsCategory.Visible = _isVisible && _currentConnectionSettings?.Any() == true;
          IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(_propertyGrid, _currentConnectionSettings, _logger, _connectionSettingsPrefix, _connectionSettingsCategory.Id);
        }
        finally {
          _propertyGrid.AutoAddMissingCategories = auto_edit_value;
        }
      }
      finally {
        _loadingLockCount -= 1;
      }
    }


    /// <summary>
    /// Rebuilds the lookup category for the named action. The settings come from
    /// _settings.ActionSettings under the provider's id.
    /// </summary>
    private void LoadLookupSettings(string action_type_id) {
      _loadingLockCount += 1;
      try {
        _lookupSettings = null;
        _lookupSettingsCategory.Visible = false;
        _propertyGrid.Properties.DeleteChildrenOf(_lookupSettingsCategory.Id);

        // The name is passed by ref, so the callee can replace it.
        _actionProvider = IntegrationManager.GetActionProviderByName(
          _integration.DataSourceLookupProviders,
          ref action_type_id,
          _logger);
        if (_actionProvider is not null) {
          var context = _parent.CreateIntegrationContext();
          var action_settings_container =
            new ActionSettingsContainerBuilder()
              .ForDataSource(_actionProvider.Id, _settings.ActionSettings);
          _lookupSettings = _actionProvider.LoadSettings(
            context,
            action_settings_container,
            null,
            true);
          
          bool auto_edit_value = _propertyGrid.AutoAddMissingCategories;
          _propertyGrid.AutoAddMissingCategories = true;
          try {
            _lookupSettingsCategory.Visible = _isVisible && _lookupSettings.Any();
            IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(_propertyGrid, _lookupSettings, _logger, _lookupSettingsPrefix, _lookupSettingsCategory.Id);
          }
          finally {
            _propertyGrid.AutoAddMissingCategories = auto_edit_value;
          }
        }
      }
      finally {
        _loadingLockCount -= 1;
      }
    }


    /// <summary>
    /// True while any loader is on the call stack.
    /// </summary>
    private bool IsLoading {
      get {
        return _loadingLockCount > 0;
      }
    }


    /// <summary>
    /// Only the three pickers cause a reload; edits to setting rows are handled in
    /// OnPropertyChanging. OnConnectorChanged reuses _settings' profile reference and action id,
    /// which the SaveCore call in the preceding PropertyChanging has just refreshed from the grid.
    /// </summary>
    private void OnPropertyChanged(string property_id, string new_value) {
      if (!IsLoading) {
        if (property_id.Equals(_connectorProperty.Id)) {
          OnConnectorChanged(new_value);
        }
        else if(property_id.Equals(_connectionProfileProperty.Id)) {
          OnConnectionProfileChanged(new_value);
        }
        else if (property_id.Equals(_actionTypeProperty.Id)) {
          OnActionTypeChanged(new_value);
        }
      }
    }


    private void OnConnectorChanged(string connector_id) {
      LoadConnector(connector_id, _settings.ConnectionProfileReference, _settings.ConnectorActionId);
    }


    private void OnConnectionProfileChanged(string connection_profile_id) {
      // An id that is not among the loaded items is ignored, and the shown settings stay as they
      // are.
      if(_connectionProfileItems.TryGetValue(connection_profile_id, out var profile_item)) {
        LoadConnectionSettings(profile_item);
      }
    }


    private void OnActionTypeChanged(string action_type_id) {
      LoadLookupSettings(action_type_id);
    }


    /// <summary>
    /// Saving here, before the matching PropertyChanged reload deletes the section's rows, keeps
    /// edits in that section in _settings. Exceptions are logged and swallowed, so a failing
    /// integration does not break the grid's edit, and cancel_change keeps whatever value it had.
    /// </summary>
    private void OnPropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change) {
      try {
        if (!IsLoading) {
          if (property_id.Equals(_connectorProperty.Id)) {
            SaveCore();
          }
          else if (property_id.Equals(_connectionProfileProperty.Id)) {
            SaveConnectionSettings();
          }
          else if (property_id.Equals(_actionTypeProperty.Id)) {
            SaveLookupSettings();
          }
          else if (property_id.StartsWith(_connectionSettingsPrefix)) {
            OnConnectionSettingChanging(property_id, ref new_value, previous_value, ref cancel_change);
          }
          else if (property_id.StartsWith(_lookupSettingsPrefix)) {
            OnLookupSettingChanging(property_id, ref new_value, previous_value, ref cancel_change);
          }
        }
      }
      catch(Exception ex) {
        _logger.LogError("{ex}", ex);
      }
    }


    private void OnConnectionSettingChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change) {
      // Every connection row is copied into the setting objects first, so the integration sees the
      // latest values. It can then rewrite new_value or cancel the change, and only the row at
      // IndexOf(setting_name) is refreshed.
      IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(_propertyGrid, _currentConnectionSettings, _logger, _connectionSettingsPrefix);
      string setting_name = property_id.Substring(_connectionSettingsPrefix.Length);
      _integration.ConnectionSettingChanging(
          _parent.CreateIntegrationContext(),
          _currentConnectionSettings,
          setting_name,
          previous_value,
          ref new_value,
          ref cancel_change);
      if (!_updatingConnectionOrLookupSettings) {
        _updatingConnectionOrLookupSettings = true;
        try {
          IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(
          _propertyGrid,
          _currentConnectionSettings,
          _logger,
          _connectionSettingsPrefix,
          _currentConnectionSettings.IndexOf(setting_name));
        }
        finally {
          _updatingConnectionOrLookupSettings = false;
        }
      }
    }


    private void OnLookupSettingChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change) {
      // Connection values are extracted too, because the action provider receives the connection
      // settings alongside its own.
      IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(_propertyGrid, _currentConnectionSettings, _logger, _connectionSettingsPrefix);
      IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(_propertyGrid, _lookupSettings, _logger, _lookupSettingsPrefix);
      string setting_name = property_id.Substring(_lookupSettingsPrefix.Length);
      _actionProvider.OnSettingChanging(
          _parent.CreateIntegrationContext(),
          _currentConnectionSettings,
          _lookupSettings,
          null,
          setting_name,
          previous_value,
          ref new_value,
          ref cancel_change);
      if (!_updatingConnectionOrLookupSettings) {
        _updatingConnectionOrLookupSettings = true;
        try {
          IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(
          _propertyGrid,
          _lookupSettings,
          _logger,
          _lookupSettingsPrefix,
          _lookupSettings.IndexOf(setting_name));
        }
        finally {
          _updatingConnectionOrLookupSettings = false;
        }
      }
    }


    /// <summary>
    /// Only setting rows under the two prefixes are handled; the pickers have no browse action
    /// here.
    /// </summary>
    private void OnPropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change) {
      try {
        if (!IsLoading) {
          if (property_id.StartsWith(_connectionSettingsPrefix)) {
            OnConnectionSettingBrowsing(property_id, ref current_value, ref cancel_change);
          }
          else if (property_id.StartsWith(_lookupSettingsPrefix)) {
            OnLookupSettingBrowsing(property_id, ref current_value, ref cancel_change);
          }
        }
      }
      catch (Exception ex) {
        _logger.LogError("{ex}", ex);
      }
    }


    private void OnConnectionSettingBrowsing(string property_id, ref string current_value, ref bool cancel_change) {
      IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(_propertyGrid, _currentConnectionSettings, _logger, _connectionSettingsPrefix);
      string setting_name = property_id.Substring(_connectionSettingsPrefix.Length);
      _integration.ConnectionSettingBrowsing(_parent.CreateIntegrationContext(), _currentConnectionSettings, setting_name, ref current_value, ref cancel_change);
      if (!_updatingConnectionOrLookupSettings) {
        _updatingConnectionOrLookupSettings = true;
        try {
          IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(
            _propertyGrid,
            _currentConnectionSettings,
            _logger,
            _connectionSettingsPrefix,
            _currentConnectionSettings.IndexOf(setting_name));
        }
        finally {
          _updatingConnectionOrLookupSettings = false;
        }
      }
      
    }


    private void OnLookupSettingBrowsing(string property_id, ref string current_value, ref bool cancel_change) {
      IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(_propertyGrid, _currentConnectionSettings, _logger, _connectionSettingsPrefix);
      IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(_propertyGrid, _lookupSettings, _logger, _lookupSettingsPrefix);
      string setting_name = property_id.Substring(_lookupSettingsPrefix.Length);
      _actionProvider.OnSettingBrowsing(_parent.CreateIntegrationContext(), _currentConnectionSettings, _lookupSettings, null, setting_name, ref current_value, ref cancel_change);
      if (!_updatingConnectionOrLookupSettings) {
        _updatingConnectionOrLookupSettings = true;
        try {
          // The provider receives both sets, so connection rows are refreshed with index -1, as in
          // ShowSettings, and the lookup row is refreshed by its own index.
          IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(_propertyGrid, _currentConnectionSettings, _logger, _connectionSettingsPrefix, -1);
          IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(
          _propertyGrid,
          _lookupSettings,
          _logger,
          _lookupSettingsPrefix,
          _lookupSettings.IndexOf(setting_name));
        }
        finally {
          _updatingConnectionOrLookupSettings = false;
        }
      }
    }


    /// <summary>
    /// Writes the grid into the object passed to Load and returns that same object, updated in
    /// place.
    /// </summary>
    public DataSourceConnectionSettings Save() {
      SaveCore();
      return _settings;
    }


    private void SaveCore() {
      // ConnectorId is stored even when no integration is loaded; profile and setting values are
      // stored only when one is.
      _settings.ConnectorId = _connectorProperty.Value;
      SaveConnectionSettings();
      SaveLookupSettings();
    }


    private void SaveConnectionSettings() {
      if(_integration is not null) {
        var profile_uid = _connectionProfileProperty.Value;
        var dynamic_name = _dynamicConnectionProfileNameProperty.Value;
        // The indexer throws KeyNotFoundException if the picker value is not among the loaded
        // items.
        var profile = _connectionProfileItems[profile_uid];
        _settings.ConnectionProfileReference = _connectionProfilesHelper.GetReferenceFromSelection(
          profile,
          dynamic_name);

        var context = _parent.CreateIntegrationContext();
        // Connection values go into _settings.ConnectionSettings whichever profile item is
        // selected; the reference stored above records the selection.
        var settings_container = 
          new ConnectionSettingsContainerBuilder().ForDataSource(_settings.ConnectionSettings);

        IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(_propertyGrid, _currentConnectionSettings, _logger, _connectionSettingsPrefix);
        _integration.SaveConnectionSettings(context, settings_container, _currentConnectionSettings);
      }
    }


    private void SaveLookupSettings() {
      if(_actionProvider is not null) {
        _settings.ConnectorActionId = _actionProvider.Id;

        var context = _parent.CreateIntegrationContext();
        var settings_container = 
          new ActionSettingsContainerBuilder()
            .ForDataSource(_actionProvider.Id, _settings.ActionSettings);

        IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(_propertyGrid, _lookupSettings, _logger, _lookupSettingsPrefix);
        _actionProvider.SaveSettings(context, settings_container, _lookupSettings, null);
      }
    }


    public bool Visible {
      get {
        return _isVisible;
      }
      set {
        // Acts only on a real change, so setting the same value twice does no work.
        if (value != _isVisible) {
          _isVisible = value;
          if (value) {
            ShowSettings();
          }
          else {
            HideSettings();
          }
        }
      }
    }


    private void HideSettings() {
      _connectorProperty.Visible = false;
      _actionTypeProperty.Visible = false;
      _connectionProfileProperty.Visible = false;
      _dynamicConnectionProfileNameProperty.Visible = false;
      _connectionSettingsCategory.Visible = false;
      _lookupSettingsCategory.Visible = false;
    }


    /// <summary>
    /// Unlike LoadConnector, this shows the action picker and the connection category whenever an
    /// integration is loaded, without checking the item count or whether any settings exist.
    /// </summary>
    private void ShowSettings() {
      _connectorProperty.Visible = true;
      if (_integration is not null) {
        var profile_uid = _connectionProfileProperty.Value;
        var profile = _connectionProfileItems[profile_uid];
        _actionTypeProperty.Visible = true;
        _connectionProfileProperty.Visible = true;
        _dynamicConnectionProfileNameProperty.Visible = profile.IsDynamic;
        _connectionSettingsCategory.Visible = true;
        IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(_propertyGrid, _currentConnectionSettings, _logger, _connectionSettingsPrefix, -1);
        if (_actionProvider is not null) {
          _lookupSettingsCategory.Visible = true;
          IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(_propertyGrid, _lookupSettings, _logger, _lookupSettingsPrefix, -1);
        }
      }
    }

  }

}
