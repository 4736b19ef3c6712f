/*
 * Drives an editor where the user picks a data source connector, a connection profile and an
 * action type, keeping the view model and two IntegrationSettingsPresenter instances in step with
 * the loaded integration. The constructor fills the connector list, loads the stored connector and
 * then its stored action, and attaches view model events only after that first load. Later view
 * model changes of connector, profile or action reload just that part, while _selectingIntegration
 * and _selectingActionType keep the loaders' own writes from re-entering them. Save validates,
 * then writes choices and settings back into the settings object given to the constructor and
 * returns that same object.
 */
using PriraTor.Configuration.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.Logging;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Linq;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.Wpf.DataSourceConnectionEditor;

internal class DataSourceConnectionEditorPresenter : PresenterBaseDeprecated<DataSourceConnectionEditorViewModel, System.Windows.Controls.UserControl>
{
    /// <summary>
    /// Every connector lookup here, for the combo list, the existence check and GetIntegration, is
    /// limited to data source integrations.
    /// </summary>
    private const IntegrationFilters INTEGRATION_FILTER = IntegrationFilters.DataSource;

    private readonly IDataSourceQueryEditorPresenter _parent;
    private readonly AppContext _appContext;
    private readonly IApplicationSettingsProvider _appSettingsProvider;
    private readonly IntegrationManager _integrationManager;
    private readonly ConnectionProfilesUIHelper _connectionProfilesHelper;
    private readonly DataSourceConnectionEditorSettings _settings;

    /// <summary>
    /// Set only by LoadIntegration when the id is non-empty and passes the filter; while null,
    /// LoadActionType loads nothing and Save skips the profile and settings.
    /// </summary>
    private IIntegrationWrapper? _integration;
    /// <summary>
    /// Provider for the selected action type; stays null when no integration is loaded or
    /// GetActionProviderByName finds none, and Save then skips action settings.
    /// </summary>
    private IIntegrationActionProvider<object>? _actionProvider;
    /// <summary>
    /// Settings of a resolved named profile. The connection setting handlers compare the
    /// presenter's current settings with this instance by reference and cancel every edit or browse
    /// when they match, so profile values can't be changed from this editor.
    /// </summary>
    private IIntegrationSettings? _connectionProfileSettings;
    /// <summary>
    /// Settings read from this editor's own ConnectionSettings container; loaded for every profile
    /// choice and the only connection settings Save writes back.
    /// </summary>
    private IIntegrationSettings? _localConnectionSettings;
    /// <summary>
    /// True while LoadIntegration writes the view model, so OnViewModelPropertyChanged ignores the
    /// ConnectorId and SelectedConnectionProfileId changes it causes instead of reloading again;
    /// _selectingActionType does the same for LoadActionType.
    /// </summary>
    private bool _selectingIntegration;
    private bool _selectingActionType;
    private readonly ILogger _logger;

    /// <summary>
    /// Raised only for connector changes coming from the view model, after the new integration and
    /// an empty action have been loaded; never during construction.
    /// </summary>
    public event EventHandler? SelectedConnectorChanged;

    public IntegrationSettingsPresenter ConnectionSettingsPresenter { get; }
    public IntegrationSettingsPresenter ActionSettingsPresenter { get; }

    public string SelectedConnectorId => ViewModel.ConnectorId;


    public DataSourceConnectionEditorPresenter(
        AppContext app_context,
        IApplicationSettingsProvider app_settings_provider,
        IntegrationManager integration_manager,
        IDataSourceQueryEditorPresenter parent,
        DataSourceConnectionEditorSettings settings,
        ILogger logger)
    {
        _parent = parent;
        _appContext = app_context;
        _appSettingsProvider = app_settings_provider;
        _integrationManager = integration_manager;
        _connectionProfilesHelper = new ConnectionProfilesUIHelper(app_settings_provider);
        _settings = settings;
        _logger = logger;

        ViewModel = new DataSourceConnectionEditorViewModel();

        ViewModel.Connectors = IntegrationManagerPropertyValueBackedComboBoxUtil.GetIntegrationsComboBoxItems(_integrationManager, INTEGRATION_FILTER, _settings.ConnectorId);

        // Connection setting edits and browses are routed to the integration, action setting ones
        // to the action provider; each PropertyChanged handler copies its presenter's setting list
        // and visibility into the view model.
        ConnectionSettingsPresenter = new IntegrationSettingsPresenter(logger);
        ConnectionSettingsPresenter.PropertyChanged += ConnectionSettingsPresenter_PropertyChanged;
        ConnectionSettingsPresenter.SettingBrowsing += ConnectionSettingsPresenter_SettingBrowsing;
        ConnectionSettingsPresenter.SettingChanging += ConnectionSettingsPresenter_SettingChanging;

        ActionSettingsPresenter = new IntegrationSettingsPresenter(logger);
        ActionSettingsPresenter.PropertyChanged += OutputSettingsPresenter_PropertyChanged;
        ActionSettingsPresenter.SettingBrowsing += OutputSettingsPresenter_SettingBrowsing;
        ActionSettingsPresenter.SettingChanging += OutputSettingsPresenter_SettingChanging;

        // Order matters: LoadActionType reads _integration, which LoadIntegration sets, and with
        // no integration it only clears the action state.
        LoadIntegration(_settings.ConnectorId);
        LoadActionType(_settings.ConnectorActionId);

        AttachViewModelEvents();
    }

    protected override void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        base.OnViewModelPropertyChanged(sender, e);

        switch (e.PropertyName)
        {
            // A connector change reloads the integration and then passes an empty action id, so
            // the previous connector's action id is not carried over.
            case nameof(DataSourceConnectionEditorViewModel.ConnectorId) when !_selectingIntegration:
                LoadIntegration(ViewModel.ConnectorId);
                LoadActionType(string.Empty);
                SelectedConnectorChanged?.Invoke(this, new());
                break;

            // Profiles exist only for a loaded integration, hence the null check; the flag skips
            // the selection LoadIntegration sets while loading.
            case nameof(DataSourceConnectionEditorViewModel.SelectedConnectionProfileId) when !_selectingIntegration && _integration != null:
                OnConnectionProfileSelectionChanged();
                break;

            // LoadActionType writes ActionTypeId back with the id as it stands after
            // GetActionProviderByName; the flag keeps that write from landing here again.
            case nameof(DataSourceConnectionEditorViewModel.ActionTypeId) when !_selectingActionType:
                LoadActionType(ViewModel.ActionTypeId);
                break;
        }
    }

    /// <summary>
    /// Switches connection settings to the newly selected profile; First throws if that id,
    /// compared ignoring case, is not in the list. LoadConnectionSettings rereads local settings
    /// from the stored container, so local edits made before the switch and not yet saved are
    /// replaced.
    /// </summary>
    private void OnConnectionProfileSelectionChanged()
    {
        var connection_profile_id = ViewModel.SelectedConnectionProfileId;
        var connection_profile_item = ViewModel.ConnectionProfiles.First(p =>
            string.Equals(p.Uid, connection_profile_id, StringComparison.CurrentCultureIgnoreCase));

        _localConnectionSettings = null;
        _connectionProfileSettings = null;
        ConnectionSettingsPresenter.Clear();

        ViewModel.IsDynamicConnectionProfile = connection_profile_item.IsDynamic;
        LoadConnectionSettings(connection_profile_item);
    }

    /// <summary>
    /// Resets all connector, profile and connection-setting state, then creates the integration and
    /// picks profiles only for a non-empty id that the manager reports under the data source
    /// filter. An unknown id stays in ConnectorId with ConnectorIsValid false and no profiles.
    /// </summary>
    private void LoadIntegration(string connector_id)
    {
        // Set before any view model write; the finally block clears it even if creating the
        // integration throws.
        _selectingIntegration = true;

        try
        {
            ConnectionSettingsPresenter.Clear();
            ActionSettingsPresenter.Clear();

            _integration = null;
            _localConnectionSettings = null;
            _connectionProfileSettings = null;
            _actionProvider = null;

            ViewModel.ConnectorId = connector_id;

            ViewModel.ConnectorName = string.Empty;
            ViewModel.ConnectorIsValid = false;
            ViewModel.ConnectionProfiles = [];
            ViewModel.SelectedConnectionProfileId = string.Empty;
            ViewModel.DynamicConnectionProfileName = string.Empty;
            ViewModel.IsDynamicConnectionProfile = false;
            ViewModel.HasVisibleConnectionSettings = false;
            ViewModel.EnableConnectionSettings = false;

            if (!string.IsNullOrEmpty(connector_id) && _integrationManager.IntegrationExistsFiltered(connector_id, INTEGRATION_FILTER))
            {
                var integration_context = _parent.CreateIntegrationContext();
                _integration = _integrationManager.GetIntegration(_appContext, connector_id, integration_context, INTEGRATION_FILTER);

                var connection_profiles = _connectionProfilesHelper.GetProfilesAndSelectionForTarget(
                    connector_id,
                    _settings.ConnectionProfileReference);

                ViewModel.ConnectorName = _integration.Name;
                ViewModel.ConnectorIsValid = true;
                ViewModel.ConnectionProfiles = connection_profiles.Profiles;
                ViewModel.SelectedConnectionProfileId = connection_profiles.SelectedProfile.Uid;
                ViewModel.IsDynamicConnectionProfile = connection_profiles.SelectedProfile.IsDynamic;
                // The name is taken from the stored reference only when the selected profile is
                // dynamic; a named or None selection leaves it empty.
                ViewModel.DynamicConnectionProfileName = connection_profiles.SelectedProfile.IsDynamic ? _settings.ConnectionProfileReference.Name : string.Empty;

                LoadConnectionSettings(connection_profiles.SelectedProfile);
            }
        }
        finally
        {
            _selectingIntegration = false;
        }
    }

    /// <summary>
    /// Needs _integration set, which both callers ensure. Local settings are always loaded; the
    /// presenter shows them for a None or dynamic profile. For a named profile it shows that
    /// profile's settings when its id, after alias resolution against the app configuration, is
    /// found, and falls back to local settings when it is not.
    /// </summary>
    private void LoadConnectionSettings(ConnectionProfileItem connection_profile_item)
    {
        var context = _parent.CreateIntegrationContext();

        var local_container = new ConnectionSettingsContainerBuilder()
            .ForDataSource(_settings.ConnectionSettings);
        _localConnectionSettings = _integration!.LoadConnectionSettings(context, local_container, true);

        if (connection_profile_item.IsNone || connection_profile_item.IsDynamic)
        {
            _connectionProfileSettings = null;
            ConnectionSettingsPresenter.LoadSettings(_localConnectionSettings);
        }
        else
        {
            var connection_profile_config = new ConnectionProfileLookup(_appSettingsProvider.AppConfig.ConnectionProfiles)
                .FindAndResolveAlias(connection_profile_item.Uid);

            if (connection_profile_config != null)
            {
                var connection_profile_container = new ConnectionSettingsContainerBuilder()
                    .ForConnectionProfile(connection_profile_config);
                _connectionProfileSettings = _integration.LoadConnectionSettings(context, connection_profile_container, true);
                ConnectionSettingsPresenter.LoadSettings(_connectionProfileSettings);
            }
            else
            {
                ConnectionSettingsPresenter.LoadSettings(_localConnectionSettings);
            }
        }

        ViewModel.HasVisibleConnectionSettings = ConnectionSettingsPresenter.HasVisibleSettings;
        // Editing is enabled only for the None profile; a dynamic profile shows local settings
        // with this flag false.
        ViewModel.EnableConnectionSettings = connection_profile_item.IsNone;
    }

    /// <summary>
    /// Clears the action state, then, only when an integration is loaded, resolves a provider by
    /// name from its data source lookup providers. action_type_id goes by ref, and its value after
    /// that call is what the combo selection, the settings container and ViewModel.ActionTypeId all
    /// use. When no provider is found, LoadSettings gets null and the name stays empty.
    /// </summary>
    private void LoadActionType(string action_type_id)
    {
        _selectingActionType = true;

        try
        {
            ActionSettingsPresenter.Clear();
            _actionProvider = null;

            ViewModel.ActionTypes = [];
            ViewModel.ActionTypeName = string.Empty;

            if (_integration != null)
            {
                var integration_context = _parent.CreateIntegrationContext();
                var available_actions = _integration.DataSourceLookupProviders;
                _actionProvider = IntegrationManager.GetActionProviderByName(available_actions, ref action_type_id, _logger);
                ViewModel.ActionTypes = IntegrationManagerPropertyValueBackedComboBoxUtil.GetActionTypesComboBoxItems(available_actions, action_type_id);

                var container = new ActionSettingsContainerBuilder()
                    .ForDataSource(action_type_id, _settings.ActionSettings);
                var settings = _actionProvider?.LoadSettings(integration_context, container, instance: null, filter_hidden: true);

                ActionSettingsPresenter.LoadSettings(settings);

                ViewModel.ActionTypeId = action_type_id;
                ViewModel.ActionTypeName = _actionProvider?.Name ?? string.Empty;
            }
        }
        finally
        {
            _selectingActionType = false;
        }
    }

    /// <summary>
    /// Checks only that some connector id is set; on failure it logs a warning, shows it to the
    /// user and raises a binding error on ConnectorId.
    /// </summary>
    public bool Validate()
    {
        if (string.IsNullOrEmpty(ViewModel.ConnectorId))
        {
            const string message = "A valid data source is required.";
            LoggingNotification.LogWarningAndShowUser(message, "Invalid Data Source");
            ViewModel.Errors.RaiseError(nameof(DataSourceConnectionEditorViewModel.ConnectorId), message);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Clears earlier errors and validates; on failure returns (false, null) with _settings
    /// untouched. Otherwise updates the constructor's settings object in place and returns that
    /// same instance: ids are always copied, profile reference and settings only when an
    /// integration is loaded.
    /// </summary>
    public (bool success, DataSourceConnectionEditorSettings? Settings) Save()
    {
        ViewModel.Errors.Clear();

        if (!Validate())
        {
            return (false, null);
        }

        _settings.ConnectorId = ViewModel.ConnectorId;
        _settings.ConnectorActionId = ViewModel.ActionTypeId;

        if (_integration != null)
        {
            var integration_context = _parent.CreateIntegrationContext();
            var connection_profile_id = ViewModel.SelectedConnectionProfileId;
            // Throws if the selected id is missing from the list; matching ignores case as in
            // OnConnectionProfileSelectionChanged.
            var selected_profile_item = ViewModel.ConnectionProfiles
                .First(p => string.Equals(p.Uid, connection_profile_id, StringComparison.CurrentCultureIgnoreCase));
            _settings.ConnectionProfileReference = _connectionProfilesHelper.GetReferenceFromSelection(
                selected_profile_item,
                ViewModel.DynamicConnectionProfileName);

            // When a named profile is shown, the presenter holds the profile's settings. The local
            // settings, not those, are written back into the local ConnectionSettings container.
            if (_localConnectionSettings != null)
            {
                var container = new ConnectionSettingsContainerBuilder().ForDataSource(_settings.ConnectionSettings);
                _integration.SaveConnectionSettings(integration_context, container, _localConnectionSettings);
            }

            if (_actionProvider != null)
            {
                // Keyed by the action id just copied from the view model, which LoadActionType set
                // to the resolved id.
                var action_settings_container = new ActionSettingsContainerBuilder()
                    .ForDataSource(_settings.ConnectorActionId, _settings.ActionSettings);

                _actionProvider.SaveSettings(integration_context, action_settings_container, ActionSettingsPresenter.Settings, instance: null);
            }
        }

        return (true, _settings);
    }

    /// <summary>
    /// Keeps the view model's bound connection setting list and visibility flag in step with the
    /// presenter.
    /// </summary>
    private void ConnectionSettingsPresenter_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(IntegrationSettingsPresenter.SettingViewModels):
                ViewModel.ConnectionSettings = ConnectionSettingsPresenter.SettingViewModels;
                break;

            case nameof(IntegrationSettingsPresenter.HasVisibleSettings):
                ViewModel.HasVisibleConnectionSettings = ConnectionSettingsPresenter.HasVisibleSettings;
                break;
        }
    }

    /// <summary>
    /// Browsing is cancelled outright while the named profile's settings are shown. Otherwise the
    /// integration may replace the value or cancel through ref arguments, which are copied back
    /// into the event args.
    /// </summary>
    private void ConnectionSettingsPresenter_SettingBrowsing(object? sender, SettingBrowsingEventArgs e)
    {
        if (ConnectionSettingsPresenter.Settings == _connectionProfileSettings)
        {
            e.Cancel = true;
            return;
        }

        var cancel = false;
        var current_value = e.CurrentValue;

        _integration!.ConnectionSettingBrowsing(
            _parent.CreateIntegrationContext(),
            ConnectionSettingsPresenter.Settings!,
            e.SettingId,
            ref current_value,
            ref cancel);

        e.Cancel = cancel;
        e.CurrentValue = current_value;
    }

    /// <summary>
    /// Same rule as browsing: changes to a named profile's settings are cancelled; otherwise the
    /// integration gets the previous and new values and may alter the new value or cancel.
    /// </summary>
    private void ConnectionSettingsPresenter_SettingChanging(object? sender, SettingChangingEventArgs e)
    {
        if (ConnectionSettingsPresenter.Settings == _connectionProfileSettings)
        {
            e.Cancel = true;
            return;
        }

        var cancel = false;
        var new_value = e.NewValue;

        _integration!.ConnectionSettingChanging(
            _parent.CreateIntegrationContext(),
            ConnectionSettingsPresenter.Settings!,
            e.SettingId,
            e.PreviousValue,
            ref new_value,
            ref cancel);

        e.Cancel = cancel;
        e.NewValue = new_value;
    }

    private void OutputSettingsPresenter_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(IntegrationSettingsPresenter.SettingViewModels):
                ViewModel.ActionSettings = ActionSettingsPresenter.SettingViewModels;
                break;

            case nameof(IntegrationSettingsPresenter.HasVisibleSettings):
                ViewModel.HasVisibleActionSettings = ActionSettingsPresenter.HasVisibleSettings;
                break;
        }
    }

    /// <summary>
    /// Hands browsing to the action provider along with whichever connection settings are shown,
    /// possibly a named profile's; unlike the connection handlers there is no read-only check.
    /// </summary>
    private void OutputSettingsPresenter_SettingBrowsing(object? sender, SettingBrowsingEventArgs e)
    {
        var cancel = false;
        var current_value = e.CurrentValue;

        _actionProvider!.OnSettingBrowsing(
            _parent.CreateIntegrationContext(),
            ConnectionSettingsPresenter.Settings,
            ActionSettingsPresenter.Settings,
            instance: null,
            e.SettingId,
            ref current_value,
            ref cancel);

        e.Cancel = cancel;
        e.CurrentValue = current_value;
    }

    private void OutputSettingsPresenter_SettingChanging(object? sender, SettingChangingEventArgs e)
    {
        var cancel = false;
        var new_value = e.NewValue;

        _actionProvider!.OnSettingChanging(
            _parent.CreateIntegrationContext(),
            ConnectionSettingsPresenter.Settings,
            ActionSettingsPresenter.Settings,
            instance: null,
            e.SettingId,
            e.PreviousValue,
            ref new_value,
            ref cancel);

        e.Cancel = cancel;
        e.NewValue = new_value;
    }
}
