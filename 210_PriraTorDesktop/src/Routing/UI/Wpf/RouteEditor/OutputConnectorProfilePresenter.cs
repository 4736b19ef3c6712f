using PriraTor.Core.Integrations.Wrappers;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Environment;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System.ComponentModel;

using AppContext = PriraTor.Core.Common.AppContext;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;

internal class OutputConnectorProfilePresenter
    : PresenterBaseDeprecated<OutputConnectorProfileViewModel, UserControl>, IUserWaitableTaskExecutor
{
    private readonly AppContext _appContext;
    private readonly IRouteEditorPresenter _parent;
    private readonly ConnectionProfilesUIHelper _connectionProfilesHelper;
    /// <summary>
    /// The configuration object being edited. Save changes it in place and returns this same
    /// instance.
    /// </summary>
    private readonly OutputConnectorProfileConfiguration _outputProfile;
    private readonly ILogger _logger;

    /// <summary>
    /// Null when no connector is selected or the id is not found among routing integrations. Most
    /// loads and Save check this field before using it.
    /// </summary>
    private IIntegrationWrapper _integration;
    /// <summary>
    /// The action provider resolved by LoadActionType. It stays null when no integration is loaded,
    /// and the lookup may also return null.
    /// </summary>
    private IIntegrationRoutingOutputProvider _importActionProvider;
    /// <summary>
    /// Set only when a named shared profile resolves. ConnectionSettingsPresenter.Settings is
    /// compared by reference against this field and _localConnectionSettings to tell whether
    /// shared, read-only settings or the step's own settings are on screen.
    /// </summary>
    private IIntegrationSettings _connectionProfileSettings;
    private IIntegrationSettings _localConnectionSettings;
    /// <summary>
    /// True while LoadIntegration runs, so that its own writes to ConnectorId and
    /// SelectedConnectionProfileId are not treated as user selections.
    /// </summary>
    private bool _selectingIntegration;
    private bool _selectingActionType;
    /// <summary>
    /// Non-null only while ExecuteAsync is running an operation. CancelCurrentTask uses this to
    /// tell whether there is anything to cancel.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;

    public event EventHandler<NameChangedEventArgs> NameChanged;

    public IntegrationSettingsPresenter ConnectionSettingsPresenter { get; }

    public IntegrationSettingsPresenter OutputSettingsPresenter { get; }

    public IntegrationAuthenticationPresenter AuthenticationPresenter { get; }

    public OutputConnectorProfilePresenter(
        AppContext app_context,
        IRouteEditorPresenter parent,
        OutputConnectorProfileConfiguration output_profile,
        ILogger logger)
    {
        _parent = parent;
        _appContext = app_context;
        _connectionProfilesHelper = new ConnectionProfilesUIHelper(app_context);
        _outputProfile = output_profile;
        _logger = logger;

        ViewModel = new OutputConnectorProfileViewModel();
        ViewModel.Name = _outputProfile.Name;
        ViewModel.Enabled = _outputProfile.Enabled;
        // Fills the connector choices with routing integrations only, with the stored connector id
        // passed in as the current value.
        ViewModel.Connectors = IntegrationManagerPropertyValueBackedComboBoxUtil.GetIntegrationsComboBoxItems(
            _appContext.Integrations,
            IntegrationFilters.Routing,
            _outputProfile.ConnectorId,
            false,
            null);
        // The command's can-execute delegate returns ShowWaitSpinner, so cancelling is available
        // only while an ExecuteAsync operation is running.
        ViewModel.CancelTask = Register(new DelegateCommand(CancelCurrentTask, () => ViewModel.ShowWaitSpinner), nameof(ViewModel.ShowWaitSpinner));

        // Both child presenters must exist before LoadIntegration and LoadActionType run, because
        // those methods clear them and load settings into them.
        ConnectionSettingsPresenter = new IntegrationSettingsPresenter(logger);
        ConnectionSettingsPresenter.PropertyChanged += ConnectionSettingsPresenter_PropertyChanged;
        ConnectionSettingsPresenter.SettingBrowsing += ConnectionSettingsPresenter_SettingBrowsing;
        ConnectionSettingsPresenter.SettingChanging += ConnectionSettingsPresenter_SettingChanging;
        ConnectionSettingsPresenter.SettingChanged += ConnectionSettingsPresenter_SettingChanged;

        OutputSettingsPresenter = new IntegrationSettingsPresenter(logger);
        OutputSettingsPresenter.PropertyChanged += OutputSettingsPresenter_PropertyChanged;
        OutputSettingsPresenter.SettingBrowsing += OutputSettingsPresenter_SettingBrowsing;
        OutputSettingsPresenter.SettingChanging += OutputSettingsPresenter_SettingChanging;

        // Passes this presenter as the task executor, so the authentication presenter's work can
        // run through ExecuteAsync with the spinner and cancellation.
        AuthenticationPresenter = new IntegrationAuthenticationPresenter(
            _appContext.ConnectorServices,
            output_profile.Uid,
            logger,
            this);

        // LoadIntegration must run before LoadActionType, because LoadActionType does nothing
        // unless _integration has been set.
        LoadIntegration(_outputProfile.ConnectorId);
        LoadActionType(_outputProfile.ConnectorActionId);

        AttachViewModelEvents();
    }

    protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.OnViewModelPropertyChanged(sender, e);
        switch (e.PropertyName)
        {
            case nameof(ViewModel.Name):
                NameChanged?.Invoke(this, new NameChangedEventArgs(ViewModel.Name));
                break;
            case nameof(ViewModel.ConnectorId):
                // LoadIntegration writes ConnectorId itself. Without this guard, that write would
                // start a nested reload of the integration.
                if (!_selectingIntegration)
                {
                    LoadIntegration(ViewModel.ConnectorId);
                    // Passing an empty id lets the provider lookup pick the action type, and
                    // LoadActionType writes the resolved id back into ActionTypeId.
                    LoadActionType(string.Empty);
                }
                break;
            case nameof(ViewModel.SelectedConnectionProfileId):
                // Without an integration the profile list is empty, so looking up the selected
                // item would find nothing.
                if (!_selectingIntegration && _integration != null)
                {
                    OnConnectionProfileSelectionChanged();
                }
                break;
            case nameof(ViewModel.ActionTypeId):
                if (!_selectingActionType)
                {
                    LoadActionType(ViewModel.ActionTypeId);
                }
                break;
        }
    }

    /// <summary>
    /// The selected id must match an item in ConnectionProfiles, compared case-insensitively under
    /// the current culture. First throws if there is no match.
    /// </summary>
    private void OnConnectionProfileSelectionChanged()
    {
        var connection_profile_id = ViewModel.SelectedConnectionProfileId;
        var connection_profile_item = ViewModel.ConnectionProfiles.First(p =>
            string.Equals(p.Uid, connection_profile_id, StringComparison.CurrentCultureIgnoreCase));

        // Both cached objects are cleared first. LoadConnectionSettings sets
        // _connectionProfileSettings only for a resolved shared profile, so a value left over from
        // the previous profile would otherwise still match the editing guards.
        _localConnectionSettings = null;
        _connectionProfileSettings = null;
        ConnectionSettingsPresenter.Clear();
        ViewModel.IsDynamicConnectionProfile = connection_profile_item.IsDynamic;
        LoadConnectionSettings(connection_profile_item);
    }

    private void LoadIntegration(string connector_id)
    {
        _selectingIntegration = true;
        try
        {
            ConnectionSettingsPresenter.Clear();
            OutputSettingsPresenter.Clear();
            AuthenticationPresenter.Clear();

            _integration = null;
            _localConnectionSettings = null;
            _connectionProfileSettings = null;
            _importActionProvider = null;

            ViewModel.ConnectorId = connector_id;
            ViewModel.ConnectorName = string.Empty;
            ViewModel.ConnectorIsValid = false;
            // Resets the view model to an empty, invalid connector state. The state stays this way
            // when the id is empty or is not a routing integration.
            ViewModel.ConnectionProfiles = new List<ConnectionProfileItem>();
            ViewModel.SelectedConnectionProfileId = string.Empty;
            ViewModel.DynamicConnectionProfileName = string.Empty;
            ViewModel.IsDynamicConnectionProfile = false;
            ViewModel.HasVisibleConnectionSettings = false;
            ViewModel.EnableConnectionSettings = false;

            if (!string.IsNullOrEmpty(connector_id) && _appContext.Integrations.IntegrationExistsFiltered(connector_id, IntegrationFilters.Routing))
            {
                // The profile list and its initial selection come from the stored
                // ConnectionProfileReference. The selection is used directly, so it must be
                // non-null.
                IntegrationContext integration_context = _parent.CreateIntegrationContext();
                _integration = _appContext.Integrations.GetIntegration(_appContext, connector_id, integration_context, IntegrationFilters.Routing);
                (IList<ConnectionProfileItem>profiles, ConnectionProfileItem selection) =
                    _connectionProfilesHelper.GetProfilesAndSelectionForTarget(connector_id, _outputProfile.ConnectionProfileReference);

                ViewModel.ConnectorName = _integration.Name;
                ViewModel.ConnectorIsValid = true;
                ViewModel.ConnectionProfiles = profiles;
                ViewModel.SelectedConnectionProfileId = selection.Uid;
                ViewModel.IsDynamicConnectionProfile = selection.IsDynamic;
                // A dynamic profile has no entry of its own to read a name from, so its name is
                // taken from the stored reference.
                ViewModel.DynamicConnectionProfileName = selection.IsDynamic ? _outputProfile.ConnectionProfileReference.Name : string.Empty;

                LoadConnectionSettings(selection);
            }
        }
        finally
        {
            _selectingIntegration = false;
        }
    }

    /// <summary>
    /// Local settings are always loaded from the output profile's own container, even when a shared
    /// profile is shown. A "none" or dynamic choice shows these local settings. A named profile is
    /// resolved through aliases, and if it cannot be found the local settings are shown instead.
    /// For example, a stale profile Uid shows local settings, but editing stays disabled because
    /// the item is not IsNone.
    /// </summary>
    private void LoadConnectionSettings(ConnectionProfileItem connection_profile_item)
    {
        IntegrationContext integration_context = _parent.CreateIntegrationContext();
        var settings_container = new ConnectionSettingsContainerBuilder().ForRouteOutputProfile(_outputProfile);
        _localConnectionSettings = _integration.LoadConnectionSettings(integration_context, settings_container, true);

        IIntegrationSettings active_settings_object;
        if (connection_profile_item.IsNone)
        {
            active_settings_object = _localConnectionSettings;
        }
        else if (connection_profile_item.IsDynamic)
        {
            active_settings_object = _localConnectionSettings;
        }
        else
        {
            var connection_profile = new ConnectionProfileLookup(_appContext.AppConfig.ConnectionProfiles)
                .FindAndResolveAlias(connection_profile_item.Uid);
            if (connection_profile != null)
            {
                var profile_settings_container =new ConnectionSettingsContainerBuilder().ForConnectionProfile(connection_profile);
                _connectionProfileSettings = _integration.LoadConnectionSettings(
                    integration_context,
                    profile_settings_container,
                    true);

                active_settings_object = _connectionProfileSettings;
            }
            else
            {
                active_settings_object = _localConnectionSettings;
            }

        }

        ConnectionSettingsPresenter.LoadSettings(active_settings_object);

        ViewModel.HasVisibleConnectionSettings = ConnectionSettingsPresenter.HasVisibleSettings;
        // Only the "none" choice turns on editing of connection settings in the view.
        ViewModel.EnableConnectionSettings = connection_profile_item.IsNone;

        // This must run after LoadSettings, because the authentication options depend on which
        // settings object is now shown.
        RefreshAuthenticationOptions();
    }

    /// <summary>
    /// Authentication options are loaded only when the integration exists and the step's own local
    /// settings are shown. For a shared profile, the options are cleared.
    /// </summary>
    private void RefreshAuthenticationOptions()
    {
        if (_integration != null && ConnectionSettingsPresenter.Settings == _localConnectionSettings)
        {
            AuthenticationPresenter.Load(_integration, _parent.CreateIntegrationContext(), _localConnectionSettings);
        }
        else
        {
            AuthenticationPresenter.Clear();
        }
    }

    /// <summary>
    /// Resolves the provider through a by-ref id, which the lookup may rewrite, for example when
    /// the id is empty. The combo items and ActionTypeId then use the rewritten id. When no
    /// integration is loaded, ActionTypeId is left unchanged and the action type list stays empty.
    /// </summary>
    private void LoadActionType(string action_type_id)
    {
        // Guards the write to ActionTypeId near the end of this method from calling LoadActionType
        // again through OnViewModelPropertyChanged.
        _selectingActionType = true;
        try
        {
            OutputSettingsPresenter.Clear();

            _importActionProvider = null;

            ViewModel.ActionTypes = new List<ValueBackedComboBoxItem<string>>();
            ViewModel.ActionTypeName = string.Empty;

            if (_integration != null)
            {
                var integration_context = _parent.CreateIntegrationContext();
                var actions = _integration.RoutingOutputProviders;
                _importActionProvider= IntegrationManager.GetActionProviderByName(actions, ref action_type_id, _logger);
                ViewModel.ActionTypes = IntegrationManagerPropertyValueBackedComboBoxUtil.GetActionTypesComboBoxItems(actions, action_type_id);

                var action_container = new ActionSettingsContainerBuilder().ForRouteOutputProfile(_outputProfile);
                // When no provider is resolved, settings is null and this null is passed to the
                // output settings presenter.
                var settings = _importActionProvider?.LoadSettings(integration_context, action_container, null, true);

                OutputSettingsPresenter.LoadSettings(settings);

                ViewModel.ActionTypeId = action_type_id;
                ViewModel.ActionTypeName = _importActionProvider?.Name ?? string.Empty;
            }
        }
        finally
        {
            _selectingActionType = false;
        }
    }
    /// <summary>
    /// The only rule checked is a non-empty name. On failure, the user is notified and an error is
    /// attached to Name for the bound field.
    /// </summary>
    public bool Validate()
    {
        if (string.IsNullOrEmpty(ViewModel.Name))
        {
            var error = "Output profile name cannot be blank.";
            LoggingNotification.LogWarningAndShowUser(error, "Invalid Profile Name");
            ViewModel.Errors.RaiseError(nameof(ViewModel.Name), error);
            return false;
        }

        return true;
    }

    public (bool Success, OutputConnectorProfileConfiguration OutputProfile) Save()
    {
        // Errors are cleared first, so a blank-name error from an earlier Save disappears once the
        // name is fixed.
        ViewModel.Errors.Clear();

        if (!Validate())
        {
            return (false, null);
        }

        // These fields are assigned before the settings containers below are built from
        // _outputProfile.
        _outputProfile.Name = ViewModel.Name;
        _outputProfile.ConnectorId = ViewModel.ConnectorId;
        _outputProfile.ConnectorActionId = ViewModel.ActionTypeId;
        _outputProfile.Enabled = ViewModel.Enabled;

        // Without a loaded integration, the existing ConnectionProfileReference and stored
        // settings are left as they were.
        if (_integration is not null)
        {
            IntegrationContext integration_context = _parent.CreateIntegrationContext();

            var connection_profile_id = ViewModel.SelectedConnectionProfileId;
            var connection_profile_item = ViewModel.ConnectionProfiles.First(p =>
                string.Equals(p.Uid, connection_profile_id, StringComparison.CurrentCultureIgnoreCase));
            _outputProfile.ConnectionProfileReference =
                _connectionProfilesHelper.GetReferenceFromSelection(
                    connection_profile_item,
                    ViewModel.DynamicConnectionProfileName);

            // The settings are compared by reference, and the null check skips saving when nothing
            // was loaded into the presenter.
            if (ConnectionSettingsPresenter.Settings is not null
                && ConnectionSettingsPresenter.Settings != _connectionProfileSettings)
            {
                var container = new ConnectionSettingsContainerBuilder().ForRouteOutputProfile(_outputProfile);

                // Only the step's own local settings are stored in its container; settings loaded
                // from a shared profile are not.
                _integration.SaveConnectionSettings(
                    integration_context,
                    container, ConnectionSettingsPresenter.Settings);
            }

            if (_importActionProvider is not null)
            {
                var action_container = new ActionSettingsContainerBuilder().ForRouteOutputProfile(_outputProfile);

                _importActionProvider.SaveSettings(integration_context,
                    action_container,
                    OutputSettingsPresenter.Settings,
                    null);
            }
        }

        return (true, _outputProfile);
    }

    /// <summary>
    /// Copies the child presenter's setting list and visibility into the view model the view binds
    /// to.
    /// </summary>
    private void ConnectionSettingsPresenter_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(ConnectionSettingsPresenter.SettingViewModels):
                {
                    ViewModel.ConnectionSettings = ConnectionSettingsPresenter.SettingViewModels;
                    break;
                }

            case nameof(ConnectionSettingsPresenter.HasVisibleSettings):
                {
                    ViewModel.HasVisibleConnectionSettings = ConnectionSettingsPresenter.HasVisibleSettings;
                    break;
                }
        }
    }

    /// <summary>
    /// When the user browses a local setting, the integration may replace the value or cancel. Both
    /// results are copied back into the event arguments.
    /// </summary>
    private void ConnectionSettingsPresenter_SettingBrowsing(object sender, SettingBrowsingEventArgs e)
    {
        if (ConnectionSettingsPresenter.Settings == _connectionProfileSettings)
        {
            // Settings from profile cannot be edited
            e.Cancel = true;
        }
        else
        {
            var cancel = false;
            var setting_value = e.CurrentValue;

            _integration.ConnectionSettingBrowsing(
                _parent.CreateIntegrationContext(),
                ConnectionSettingsPresenter.Settings,
                e.SettingId,
                ref setting_value,
                ref cancel);

            e.Cancel = cancel;
            e.CurrentValue = setting_value;
        }
    }

    /// <summary>
    /// Same pattern as browsing, but the integration also receives the previous value before
    /// deciding on the new value or a cancel.
    /// </summary>
    private void ConnectionSettingsPresenter_SettingChanging(object sender, SettingChangingEventArgs e)
    {
        if (ConnectionSettingsPresenter.Settings == _connectionProfileSettings)
        {
            // Settings from profile cannot be changed
            e.Cancel = true;
        }
        else
        {
            var cancel = false;
            var setting_value = e.NewValue;

            _integration.ConnectionSettingChanging(
                _parent.CreateIntegrationContext(),
                ConnectionSettingsPresenter.Settings,
                e.SettingId,
                e.PreviousValue,
                ref setting_value,
                ref cancel);

            e.Cancel = cancel;
            e.NewValue = setting_value;
        }
    }

    /// <summary>
    /// A changed connection setting can change which authentication options apply, so they are
    /// loaded again.
    /// </summary>
    private void ConnectionSettingsPresenter_SettingChanged(object s, SettingChangedEventArgs e)
    {
        RefreshAuthenticationOptions();
    }

    private void OutputSettingsPresenter_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(OutputSettingsPresenter.SettingViewModels):
                {
                    ViewModel.OutputSettings = OutputSettingsPresenter.SettingViewModels;
                    break;
                }
            case nameof(OutputSettingsPresenter.HasVisibleSettings):
                {
                    ViewModel.HasVisibleOutputSettings = OutputSettingsPresenter.HasVisibleSettings;
                    break;
                }
        }
    }

    /// <summary>
    /// The action provider receives both the current connection settings and the output settings.
    /// It may rewrite the value or cancel, and both results are copied back.
    /// </summary>
    private void OutputSettingsPresenter_SettingBrowsing(object sender, SettingBrowsingEventArgs e)
    {
        var cancel = false;
        var setting_value = e.CurrentValue;

        _importActionProvider.OnSettingBrowsing(
            _parent.CreateIntegrationContext(),
            ConnectionSettingsPresenter.Settings,
            OutputSettingsPresenter.Settings,
            null,
            e.SettingId,
            ref setting_value,
            ref cancel);

        e.Cancel = cancel;
        e.CurrentValue = setting_value;
    }

    private void OutputSettingsPresenter_SettingChanging(object sender, SettingChangingEventArgs e)
    {
        var cancel = false;
        var setting_value = e.NewValue;

        _importActionProvider.OnSettingChanging(
            _parent.CreateIntegrationContext(),
            ConnectionSettingsPresenter.Settings,
            OutputSettingsPresenter.Settings,
            null,
            e.SettingId,
            e.PreviousValue,
            ref setting_value,
            ref cancel);

        e.Cancel = cancel;
        e.NewValue = setting_value;
    }

    /// <summary>
    /// The inner finally hides the spinner even when the operation throws. The outer finally then
    /// disposes the source and sets it to null, so CancelCurrentTask finds no running task.
    /// </summary>
    async Task<TResult> IUserWaitableTaskExecutor.ExecuteAsync<TResult>(Func<CancellationTokenSource, Task<TResult>> operation)
    {
        _cancellationTokenSource = new CancellationTokenSource();
        try
        {
            ViewModel.ShowWaitSpinner = true;
            try
            {
                var result = await operation(_cancellationTokenSource);
                return result;
            }
            finally
            {
                ViewModel.ShowWaitSpinner = false;
            }
        }
        finally
        {
            _cancellationTokenSource.Dispose();
            _cancellationTokenSource = null;
        }
    }

    private void CancelCurrentTask()
    {
        // Does nothing when no operation is running or cancellation was already requested.
        if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
        }
    }

    /// <summary>
    /// Carries the new name when the view model's Name changes.
    /// </summary>
    internal class NameChangedEventArgs
    {
        public NameChangedEventArgs(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
