/*
 * Edits one import profile of a job. The constructor builds a view model from the profile, and the
 * user then picks an integration, a connection profile and an action type, each choice reloading
 * the settings that depend on it. LoadIntegration resets everything downstream and ends in
 * LoadConnectionSettings, which chooses between the job's local settings and a shared profile's
 * settings and then refreshes authentication. LoadActionType picks an action provider and loads
 * its settings. The _selectingIntegration and _selectingActionType flags stop the view-model
 * change handler from reacting while these loaders write to the view model themselves. Derived
 * types supply the offered action providers and the container holding the profile's own connection
 * settings, and Save copies everything back into the same profile object.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using AppContext = PriraTor.Core.Common.AppContext;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

/// <summary>
/// Interaction logic for the job editor import profile view model.
/// </summary>
internal abstract class JobEditorImportProfilePresenter<TViewModel, TActionProvider> : 
    PresenterBaseDeprecated<TViewModel, UserControl> 
    where TViewModel : JobEditorImportProfileViewModel, new() 
    where TActionProvider : class, IIntegrationActionProvider<object>
{
    private readonly AppContext _appContext;
    private readonly IJobEditorTypePresenter _parent;
    private readonly ConnectionProfilesUIHelper _connectionProfilesHelper;
    /// <summary>
    /// The profile being edited. Save writes directly into this instance and returns it, so the
    /// caller receives the same object it passed in.
    /// </summary>
    private readonly ImportConnectorProfile _importProfile;
    private readonly IntegrationFilters _filter;
    private readonly ILogger _logger;
    
    /// <summary>
    /// Stays null when no connector is selected or the selected id is not found under _filter. The
    /// settings event handlers dereference it with !, relying on LoadIntegration having set it.
    /// </summary>
    private IIntegrationWrapper? _integration;
    private TActionProvider? _importActionProvider;
    /// <summary>
    /// Which of these two objects ConnectionSettingsPresenter.Settings refers to decides the mode.
    /// A reference to _connectionProfileSettings means read-only shared settings, and a reference
    /// to _localConnectionSettings means editable job settings.
    /// </summary>
    private IIntegrationSettings? _connectionProfileSettings;
    private IIntegrationSettings? _localConnectionSettings;
    
    /// <summary>
    /// Set for the duration of LoadIntegration and LoadActionType so that the view-model properties
    /// they assign are not handled again as user changes.
    /// </summary>
    private bool _selectingIntegration;
    private bool _selectingActionType;

    /// <summary>
    /// Exposes the <see cref="ConnectionSettingsPresenter"/> object for view integration settings
    /// </summary>
    public IntegrationSettingsPresenter ConnectionSettingsPresenter { get; }

    /// <summary>
    /// Exposes the <see cref="IntegrationSettingsPresenter"/> object for view import settings
    /// </summary>
    public IntegrationSettingsPresenter ImportSettingsPresenter { get; } 
    
    /// <summary>
    /// Exposes the <see cref="IntegrationAuthenticationPresenter"/> object for the integration to decide appropriate authentication options
    /// </summary>
    public IntegrationAuthenticationPresenter AuthenticationPresenter { get; }

    /// <summary>
    /// Returns the candidate providers from which LoadActionType selects one by id and builds the
    /// action type combo list.
    /// </summary>
    protected abstract IEnumerable<TActionProvider> GetAvailableImportActionProviders(IIntegrationWrapper integration);
    /// <summary>
    /// Container for this job's own connection settings. It is used both to load
    /// _localConnectionSettings and to save them in Save.
    /// </summary>
    protected abstract ConnectionSettingsContainer GetProfileConnectionSettingsContainer(ImportConnectorProfile import_profile);

    #region Construction
    
    /// <summary>
    /// The order matters. The view model is assigned before any loader writes to it,
    /// LoadIntegration runs before LoadActionType because action types need _integration, and
    /// view-model events are attached last so the initial loads do not trigger
    /// OnViewModelPropertyChanged.
    /// </summary>
    public JobEditorImportProfilePresenter(
        AppContext app_context, 
        IJobEditorTypePresenter parent, 
        ImportConnectorProfile import_profile,
        IntegrationFilters filter, 
        ILogger logger, 
        IUserWaitableTaskExecutor user_waitable_task_executor) 
    {
        _parent = parent;
        _appContext = app_context;
        _connectionProfilesHelper = new (app_context);
        _filter = filter;
        _logger = logger;
        
        _importProfile = import_profile;
        
        // Create and attach model to this presenter
        var view_model = new TViewModel
        {
            Name = _importProfile.Name,
            Enabled = _importProfile.Enabled,
            Connectors = IntegrationManagerPropertyValueBackedComboBoxUtil.GetIntegrationsComboBoxItems(
                _appContext.Integrations, 
                _filter, 
                _importProfile.ConnectorId, 
                false)
        };
        
        ViewModel = view_model;
        
        // Create presenter too for each of the 3 view models
        ConnectionSettingsPresenter = new IntegrationSettingsPresenter(logger);
        // Only the connection presenter subscribes to SettingChanged, because a changed connection
        // value can alter the authentication options.
        ConnectionSettingsPresenter.PropertyChanged += ConnectionSettingsPresenter_PropertyChanged;
        ConnectionSettingsPresenter.SettingBrowsing += ConnectionSettingsPresenter_SettingBrowsing;
        ConnectionSettingsPresenter.SettingChanging += ConnectionSettingsPresenter_SettingChanging;
        ConnectionSettingsPresenter.SettingChanged += ConnectionSettingsPresenter_SettingChanged;
        
        ImportSettingsPresenter = new IntegrationSettingsPresenter(logger);
        ImportSettingsPresenter.PropertyChanged += ImportSettingsPresenter_PropertyChanged;
        ImportSettingsPresenter.SettingBrowsing += ImportSettingsPresenter_SettingBrowsing;
        ImportSettingsPresenter.SettingChanging += ImportSettingsPresenter_SettingChanging;
        
        // The authentication presenter is tied to this import profile through its Uid.
        AuthenticationPresenter = new IntegrationAuthenticationPresenter(
            app_context.ConnectorServices,
            import_profile.Uid,
            logger, 
            user_waitable_task_executor);

        // Restores the saved connector and then the saved action id, so an existing profile opens
        // with its previous selections.
        LoadIntegration(_importProfile.ConnectorId);
        LoadActionType(_importProfile.ConnectorActionId);

        // Attach events to the view model
        AttachViewModelEvents();
    }

    #endregion

    #region Event Handlers
    
    protected override void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        base.OnViewModelPropertyChanged(sender, e);
        switch (e.PropertyName)
        {
            // A new connector invalidates the action type as well. LoadActionType is passed an
            // empty id, and whatever id GetActionProviderByName settles on is written back to
            // ActionTypeId.
            case nameof(ViewModel.ConnectorId):
                // LoadIntegration assigns ConnectorId itself, so without this guard it would
                // reload the integration recursively.
                if (_selectingIntegration)
                    break;
                LoadIntegration(ViewModel.ConnectorId);
                LoadActionType(string.Empty);
                break;
            case nameof(ViewModel.SelectedConnectionProfileId):
                // Ignored while LoadIntegration is running, since it loads the connection settings
                // for its own selection, and ignored when there is no integration to load settings
                // from.
                if (!_selectingIntegration && _integration != null)
                    OnConnectionProfileSelectionChanged();
                break;
            case nameof(ViewModel.ActionTypeId):
                // LoadActionType assigns ActionTypeId at its end, so this guard stops a second
                // reload.
                if (_selectingActionType)
                    break;
                LoadActionType(ViewModel.ActionTypeId);
                break;
        }
    }

    /// <summary>
    /// Runs when the user picks a different connection profile while an integration is loaded.
    /// </summary>
    private void OnConnectionProfileSelectionChanged() {
        var connection_profile_id = ViewModel.SelectedConnectionProfileId;
        // Matches ids case-insensitively under the current culture. First throws if the selected
        // id is missing from ConnectionProfiles.
        var connection_profile = ViewModel.ConnectionProfiles.First(p => p.Uid.Equals(connection_profile_id, StringComparison.CurrentCultureIgnoreCase));
        
        // Clear settings
        _localConnectionSettings = null;
        // Both settings references are dropped before reloading so that the reference comparisons
        // used in the setting handlers cannot match a stale object.
        _connectionProfileSettings = null;
        ConnectionSettingsPresenter.Clear();
        ViewModel.IsDynamicConnectionProfile = connection_profile.IsDynamic;
        
        // Load settings based on the profile type
        LoadConnectionSettings(connection_profile);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Resets the integration, connection profile, settings and authentication state, then reloads
    /// them for connector_id if it is valid.
    /// </summary>
    private void LoadIntegration(string? connector_id)
    {
        // Cleared in finally, so an exception during loading cannot leave the view-model handler
        // permanently suppressed.
        _selectingIntegration = true;
        try
        {
            // Clear settings first 
            ConnectionSettingsPresenter.Clear();
            ImportSettingsPresenter.Clear();
            AuthenticationPresenter.Clear();
            
            // Clear all dependent fields
            _integration = null;
            _localConnectionSettings = null;
            _connectionProfileSettings = null;
            _importActionProvider = null;
            
            // Clear all view model settings
            ViewModel.ConnectorId = connector_id;
            ViewModel.ConnectorName = string.Empty;
            ViewModel.ConnectorIsValid = false;
            
            // Reset connection profile properties
            ViewModel.ConnectionProfiles = [];
            ViewModel.SelectedConnectionProfileId = string.Empty;
            ViewModel.DynamicConnectionProfileName = string.Empty;
            ViewModel.IsDynamicConnectionProfile = false;
            
            // Reset settings visibility and connection profile lock state
            ViewModel.HasVisibleConnectionSettings = false;
            ViewModel.EnableConnectionSettings = false;
            
            // An empty or unknown id returns here with everything reset and ConnectorIsValid
            // false, while ConnectorId still holds the chosen value.
            if (string.IsNullOrEmpty(connector_id) || !_appContext.Integrations.IntegrationExistsFiltered(connector_id, _filter))
                return;

            // Load integration tree node info
            var integration_context = CreateIntegrationContext();
            // The id has passed the filtered existence check above, so the integration is
            // requested with the same _filter.
            _integration = _appContext.Integrations.GetIntegration(_appContext, connector_id, integration_context, _filter);
            
            // Load connection profiles for this integration with initial selection
            var (profiles, selection) = _connectionProfilesHelper.GetProfilesAndSelectionForTarget(connector_id, _importProfile.ConnectionProfileReference);

            // Update view model data
            ViewModel.ConnectorName = _integration.Name;
            ViewModel.ConnectorIsValid = true;
            ViewModel.ConnectionProfiles = profiles;
            // This assignment does not reach OnConnectionProfileSelectionChanged because
            // _selectingIntegration is set, which is why LoadConnectionSettings is called
            // explicitly below.
            ViewModel.SelectedConnectionProfileId = selection.Uid;
            ViewModel.IsDynamicConnectionProfile = selection.IsDynamic;
            // The alias name is taken from the saved reference only when the initial selection is
            // dynamic.
            ViewModel.DynamicConnectionProfileName = selection.IsDynamic ? _importProfile.ConnectionProfileReference.Name : string.Empty;
            
            // Load connection profile settings based on the connection profile item type
            LoadConnectionSettings(selection);
        }
        finally
        {
            _selectingIntegration = false;
        }
    }

    /// <summary>
    /// Loads the local settings first in every case, even when a shared profile is shown, so that
    /// Save always has the job's own settings to write back.
    /// </summary>
    private void LoadConnectionSettings(ConnectionProfileItem connection_profile_item) {
        // Load local connection settings
        var integration_context = CreateIntegrationContext();
        var profile_connection_settings_container = GetProfileConnectionSettingsContainer(_importProfile);
        // Requires _integration to be set, which holds on both call paths (after a successful
        // LoadIntegration, or from the selection handler only when _integration is non-null).
        _localConnectionSettings = _integration.LoadConnectionSettings(integration_context, profile_connection_settings_container, true);
        
        IIntegrationSettings? connection_settings;
        
        // With "None" selected, or a dynamic alias, the editable local settings are shown, and the
        // alias is looked up by name only through the saved reference.
        if (connection_profile_item.IsNone) {
            // User selected "None" - show editable local settings
            connection_settings = _localConnectionSettings;
        }
        else if (connection_profile_item.IsDynamic) {
            // Dynamic alias - show the local settings
            connection_settings = _localConnectionSettings;
        }
        else {
            // Regular or master profile - resolve and show readonly settings
            var lookup = new ConnectionProfileLookup(_appContext.AppConfig.ConnectionProfiles);
            // Resolves a regular profile or an alias against the application's configured
            // connection profiles. A null result falls back to the local settings below.
            var resolved_profile = lookup.FindAndResolveAlias(connection_profile_item.Uid);
            
            if (resolved_profile is not null) {
                // The shared profile's settings are loaded into a separate object,
                // _connectionProfileSettings. The browsing and changing handlers compare against
                // it to block edits.
                var connection_profile_settings_container = new ConnectionSettingsContainerBuilder().ForConnectionProfile(resolved_profile);
                _connectionProfileSettings = _integration.LoadConnectionSettings(integration_context, connection_profile_settings_container, true);
                connection_settings = _connectionProfileSettings;
            }
            else 
                // Resolution failed, fall back to local settings
                connection_settings = _localConnectionSettings;
        }

        // The presenter's resulting PropertyChanged events feed ConnectionSettings in the view
        // model through ConnectionSettingsPresenter_PropertyChanged.
        ConnectionSettingsPresenter.LoadSettings(connection_settings);

        ViewModel.HasVisibleConnectionSettings = ConnectionSettingsPresenter.HasVisibleSettings;
        
        // Can only edit settings if "None" is selected, all others are locked
        ViewModel.EnableConnectionSettings = connection_profile_item.IsNone;

        // Must come after LoadSettings, because the check compares the presenter's current
        // Settings reference.
        RefreshAuthenticationOptions();
    }

    /// <summary>
    /// Shows authentication options only for local settings. For example, "None" or a dynamic alias
    /// loads options, while a resolved shared profile clears them, because the presenter then holds
    /// _connectionProfileSettings.
    /// </summary>
    private void RefreshAuthenticationOptions()
    {
        // Only update authentication if we have an integration and are using local settings
        if (_integration != null && ConnectionSettingsPresenter.Settings == _localConnectionSettings) {
            AuthenticationPresenter.Load(_integration, CreateIntegrationContext(), _localConnectionSettings);
        }
        else {
            AuthenticationPresenter.Clear();
        }
    }

    /// <summary>
    /// Clears and reloads the action provider and its settings for action_type_id. It does nothing
    /// beyond clearing when no integration is loaded.
    /// </summary>
    private void LoadActionType(string action_type_id)
    {
        _selectingActionType = true;
        try
        {
            // Clear settings
            ImportSettingsPresenter.Clear();
            
            // Clear all view model settings
            _importActionProvider = null;
            ViewModel.ActionTypes = [];
            ViewModel.ActionTypeName = string.Empty;

            // Without an integration, ActionTypes stays empty and ActionTypeId keeps its current
            // value.
            if (_integration != null)
            {
                // Create action context and container
                var integration_context = CreateIntegrationContext();
                
                // Load all more specific import action type list providers
                var action_type_providers = GetAvailableImportActionProviders(_integration);

                // Get currently selected import action provider by name
                _importActionProvider = IntegrationManager.GetActionProviderByName(action_type_providers, ref action_type_id, _logger);
                
                // Load action type combo box list
                ViewModel.ActionTypes = IntegrationManagerPropertyValueBackedComboBoxUtil.GetActionTypesComboBoxItems(action_type_providers, action_type_id);
                
                // Create action settings container
                var action_settings_container = new ActionSettingsContainerBuilder().ForJobImportFileProfile(_importProfile);
                
                // Load action settings (no connection wrapper needed)
                var connection_wrapper = null as object;
                // If no provider was found, settings is null and the import settings presenter is
                // loaded with null.
                var settings = _importActionProvider?.LoadSettings(integration_context, action_settings_container, connection_wrapper);
                
                // Load settings into view model
                ImportSettingsPresenter.LoadSettings(settings);
                // Writes back the id as possibly changed by GetActionProviderByName. The
                // _selectingActionType guard prevents this from re-entering LoadActionType.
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
    /// Saves the view model to the model/draft
    /// </summary>
    /// <returns>True if save was valid, otherwise false</returns>
    public (bool valid, ImportConnectorProfile? model) Save()
    {
        // Validate
        ViewModel.ErrorsClear();
        // Only the name is validated. On failure the profile is left untouched and (false, null)
        // is returned.
        if (string.IsNullOrEmpty(ViewModel.Name))
        {
            var message = "Import profile name cannot be blank.";
            LoggingNotification.LogWarningAndShowUser(message, "Invalid Profile Name");
            ViewModel.ErrorRaise(nameof(ViewModel.Name), message);
            return (false, null);
        }
        
        // Save to model/draft
        _importProfile.Name = ViewModel.Name;
        // These four values are copied even when no integration is loaded, so an invalid connector
        // id is still stored.
        _importProfile.ConnectorId = ViewModel.ConnectorId;
        _importProfile.ConnectorActionId = ViewModel.ActionTypeId;
        _importProfile.Enabled = ViewModel.Enabled;

        // Without an integration, the connection profile reference and all settings on the profile
        // keep their previous values.
        if (_integration is not null) {
            var integration_context = CreateIntegrationContext();
            
            // Save connection profile reference
            var connection_profile_id = ViewModel.SelectedConnectionProfileId;
            // Uses the same case-insensitive lookup as the selection handler. First throws if the
            // selected id is not in the list.
            var connection_profile_item = ViewModel.ConnectionProfiles.First(p => p.Uid.Equals(connection_profile_id, StringComparison.CurrentCultureIgnoreCase));
            // The dynamic name is passed along, so a dynamic selection stores the alias name typed
            // in the view model.
            _importProfile.ConnectionProfileReference = _connectionProfilesHelper.GetReferenceFromSelection(connection_profile_item, ViewModel.DynamicConnectionProfileName);

            // Save connection settings and import settings if needed
            if (_localConnectionSettings is not null) {
                // Only this job's local settings are written into its container; a selected
                // shared profile's settings are shown but never saved here.
                var connection_settings_container = GetProfileConnectionSettingsContainer(_importProfile);
                // Writes the local settings object, including edits made earlier under "None",
                // even if a shared profile is currently selected.
                _integration.SaveConnectionSettings(integration_context, connection_settings_container, _localConnectionSettings);
            }
            
            if (_importActionProvider is not null) {
                var action_settings_container = new ActionSettingsContainerBuilder().ForJobImportFileProfile(_importProfile);
                // Passes null for the connection wrapper, matching how the settings were loaded in
                // LoadActionType.
                _importActionProvider.SaveSettings(integration_context, action_settings_container, ImportSettingsPresenter.Settings, null);
            }
        }

        // Always reports success once the name check has passed.
        return (true, _importProfile);
    }

    #endregion

    #region Integration And Action Events handling
    
    // These events are overloaded and are not able to be defined inside of the action provider-derived types
    // Seamless to the consumer due to:
    //  a) The events must be named the same and
    //  b) Only one event handler can be added

    private void ConnectionSettingsPresenter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
        // Mirrors the presenter's setting list and visibility into the view model that the view
        // binds to.
        switch (e.PropertyName) {
            case nameof(IntegrationSettingsPresenter.SettingViewModels):
                ViewModel.ConnectionSettings = ConnectionSettingsPresenter.SettingViewModels;
                break;
            case nameof(IntegrationSettingsPresenter.HasVisibleSettings):
                ViewModel.HasVisibleConnectionSettings = ConnectionSettingsPresenter.HasVisibleSettings;
                break;
        }
    }

    /// <summary>
    /// Compares by reference. When the presenter shows the resolved shared profile's settings,
    /// browsing is cancelled before the integration is consulted.
    /// </summary>
    private void ConnectionSettingsPresenter_SettingBrowsing(object sender, SettingBrowsingEventArgs e) {
        // Prevent browsing changes when a connection profile is selected (settings are readonly)
        if (ConnectionSettingsPresenter.Settings == _connectionProfileSettings) {
            e.Cancel = true;
            return;
        }

        var cancel = false;
        var new_value = e.CurrentValue;
        // The integration may replace the value or cancel through its ref arguments, and both
        // results are copied back into the event args for the presenter.
        _integration!.ConnectionSettingBrowsing(CreateIntegrationContext(), ConnectionSettingsPresenter.Settings!, e.SettingId, ref new_value, ref cancel);
        e.Cancel = cancel;
        e.CurrentValue = new_value;
    }

    private void ConnectionSettingsPresenter_SettingChanging(object sender, SettingChangingEventArgs e) {
        // Prevent setting changes when a connection profile is selected (settings are readonly)
        if (ConnectionSettingsPresenter.Settings == _connectionProfileSettings) {
            e.Cancel = true;
            return;
        }

        var cancel = false;
        var new_value = e.NewValue;
        // The previous value is passed along so the integration can decide on a change, replace
        // the new value or cancel it.
        _integration!.ConnectionSettingChanging(CreateIntegrationContext(), ConnectionSettingsPresenter.Settings!, e.SettingId, e.PreviousValue, ref new_value, ref cancel);
        e.Cancel = cancel;
        e.NewValue = new_value;
    }

    private void ConnectionSettingsPresenter_SettingChanged(object sender, SettingChangedEventArgs e) {
        // A committed connection change may alter which authentication options apply, so they are
        // re-evaluated.
        RefreshAuthenticationOptions();
    }

    /// <summary>
    /// Keeps the view model's import settings list and visibility in step with the import
    /// presenter.
    /// </summary>
    private void ImportSettingsPresenter_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e) {
        switch (e.PropertyName) {
            case nameof(IntegrationSettingsPresenter.SettingViewModels):
                ViewModel.ImportSettings = ImportSettingsPresenter.SettingViewModels;
                break;
            case nameof(IntegrationSettingsPresenter.HasVisibleSettings):
                ViewModel.HasVisibleImportSettings = ImportSettingsPresenter.HasVisibleSettings;
                break;
        }
    }

    /// <summary>
    /// The provider receives both the current connection settings and the import settings, with a
    /// null connection wrapper. Its ref results are copied back into the args.
    /// </summary>
    private void ImportSettingsPresenter_SettingBrowsing(object sender, SettingBrowsingEventArgs e) {
        var cancel = false;
        var new_value = e.CurrentValue;
        var connection_wrapper = null as object;
        _importActionProvider!.OnSettingBrowsing(CreateIntegrationContext(), ConnectionSettingsPresenter.Settings!, ImportSettingsPresenter.Settings!, connection_wrapper, e.SettingId, ref new_value, ref cancel);
        e.Cancel = cancel;
        e.CurrentValue = new_value;
    }

    private void ImportSettingsPresenter_SettingChanging(object sender, SettingChangingEventArgs e) {
        var cancel = false;
        var new_value = e.NewValue;
        var connection_wrapper = null as object;
        // Same pattern as browsing. The provider may adjust the new value or cancel the change,
        // given the previous value and both settings sets.
        _importActionProvider!.OnSettingChanging(CreateIntegrationContext(), ConnectionSettingsPresenter.Settings!, ImportSettingsPresenter.Settings!, connection_wrapper, e.SettingId, e.PreviousValue, ref new_value, ref cancel);
        e.Cancel = cancel;
        e.NewValue = new_value;
    }

    #endregion
    
    #region Helpers
    /// <summary>
    /// Builds a fresh context on each call from the parent window handle, a progress factory and
    /// the parent's placeholder replacer.
    /// </summary>
    private IntegrationContext CreateIntegrationContext()
    {
        var app_context = _appContext;
        var wrapped_parent = new WrappedWindowReference(_parent.GetWindowHandle());
        var progress_manager = Common.Progress.WinFormsProgressManager.Instance;
        // Uses IntPtr.Zero as the owner handle when the parent returns no window handle.
        var progress_factory = new Common.Progress.WinFormsItemProgressFactory(progress_manager, _parent.GetWindowHandle()?.Handle ?? IntPtr.Zero, _logger);
        var placeholders_replacer = _parent.MakePlaceholderReplacer();
        return new IntegrationContext(app_context, wrapped_parent, progress_factory, placeholders_replacer);
    }
    #endregion
}
