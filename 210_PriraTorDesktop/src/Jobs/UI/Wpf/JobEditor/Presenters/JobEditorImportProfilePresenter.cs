/*
 * Edits one import connector profile inside the job editor. It copies the profile into a view
 * model, lets the user pick an integration, a connection profile and an action type, and writes
 * those choices back onto the same profile object in Save. The constructor loads the integration
 * first and the action type second. Later view-model property changes re-run the same loaders, and
 * two flags keep the loaders' own view-model assignments from triggering them again. Connection
 * settings are shown either from the job's own local container or from a shared connection
 * profile. Only the local set gets authentication options and is saved, and edits to a shared
 * profile's settings are cancelled. Subclasses supply the available action providers and the local
 * connection settings container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
using PriraTor.Desktop.Logging;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;

using AppContext = PriraTor.Core.Common.AppContext;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters
{
    /// <summary>
    /// Presenter base for a job's import profile editor, generic over the view model and action
    /// provider. The new() constraint lets the constructor create the view model itself, and the
    /// class constraint on the provider lets it be held as null when no action is resolved.
    /// </summary>
    internal abstract class JobEditorImportProfilePresenter<TViewModel, TActionProvider> : PresenterBaseDeprecated<TViewModel, UserControl>
        where TViewModel : JobEditorImportProfileViewModel, new()
        where TActionProvider : class, IIntegrationActionProvider<object>
    {
        private readonly AppContext _appContext;
        private readonly IJobEditorTypePresenter _parent;
        private readonly ConnectionProfilesUIHelper _connectionProfilesHelper;
        private readonly ImportConnectorProfile _importProfile;
        private readonly IntegrationFilters _filter;
        private readonly ILogger _logger;

        /// <summary>
        /// Resolved integration for the current connector id; null when the id is empty or not
        /// found under the filter, which disables most of the logic below.
        /// </summary>
        private IIntegrationWrapper _integration;
        private TActionProvider _importActionProvider;
        /// <summary>
        /// Settings loaded from a shared connection profile; set only when a non-dynamic, non-none
        /// profile is selected and found. Compared by reference to decide whether the displayed
        /// settings are read-only.
        /// </summary>
        private IIntegrationSettings _connectionProfileSettings;
        /// <summary>
        /// Settings loaded from this job's own connection container. They are reloaded on every
        /// connection-profile load, whatever the selection, so that Save and authentication can use
        /// them.
        /// </summary>
        private IIntegrationSettings _localConnectionSettings;

        /// <summary>
        /// True while LoadIntegration runs, so the ConnectorId and SelectedConnectionProfileId
        /// assignments it makes are ignored by OnViewModelPropertyChanged.
        /// </summary>
        private bool _selectingIntegration;
        /// <summary>
        /// True while LoadActionType runs, so writing back the resolved ActionTypeId does not start
        /// another load.
        /// </summary>
        private bool _selectingActionType;

        public IntegrationSettingsPresenter ConnectionSettingsPresenter { get; }
        public IntegrationSettingsPresenter ImportSettingsPresenter { get; }
        public IntegrationAuthenticationPresenter AuthenticationPresenter { get; }

        /// <summary>
        /// Action providers the user can choose from for the given integration; the returned
        /// sequence is used both to resolve the selected provider and to fill the action type list.
        /// </summary>
        protected abstract IEnumerable<TActionProvider> GetAvailableImportActionProviders(IIntegrationWrapper integration);

        /// <summary>
        /// Container holding this job's local connection settings for the profile; used both to
        /// load and to save those settings.
        /// </summary>
        protected abstract ConnectionSettingsContainer GetProfileConnectionSettingsContainer(ImportConnectorProfile import_profile);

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
            _connectionProfilesHelper = new ConnectionProfilesUIHelper(app_context);
            _filter = filter;
            _logger = logger;

            _importProfile = import_profile;

            ViewModel = new TViewModel();

            ViewModel.Name = _importProfile.Name;
            ViewModel.Enabled = _importProfile.Enabled;

            // Fills the connector list, passing the profile's stored connector id as the current
            // selection.
            ViewModel.Connectors =
                IntegrationManagerPropertyValueBackedComboBoxUtil.GetIntegrationsComboBoxItems(
                    _appContext.Integrations,
                    _filter,
                    _importProfile.ConnectorId,
                    false);

            // The connection settings presenter forwards four events here; the import settings
            // presenter below has no SettingChanged handler because authentication depends only on
            // connection settings.
            ConnectionSettingsPresenter = new IntegrationSettingsPresenter(logger);
            ConnectionSettingsPresenter.PropertyChanged += ConnectionSettingsPresenter_PropertyChanged;
            ConnectionSettingsPresenter.SettingBrowsing += ConnectionSettingsPresenter_SettingBrowsing;
            ConnectionSettingsPresenter.SettingChanging += ConnectionSettingsPresenter_SettingChanging;
            ConnectionSettingsPresenter.SettingChanged += ConnectionSettingsPresenter_SettingChanged;

            ImportSettingsPresenter = new IntegrationSettingsPresenter(logger);
            ImportSettingsPresenter.PropertyChanged += ImportSettingsPresenter_PropertyChanged;
            ImportSettingsPresenter.SettingBrowsing += ImportSettingsPresenter_SettingBrowsing;
            ImportSettingsPresenter.SettingChanging += ImportSettingsPresenter_SettingChanging;

            // Authentication state is keyed by the import profile's Uid.
            AuthenticationPresenter = new IntegrationAuthenticationPresenter(app_context.ConnectorServices, import_profile.Uid, logger, user_waitable_task_executor);

            // Order matters: LoadActionType needs _integration, and LoadIntegration clears
            // _importActionProvider, so reversing these would leave no action type loaded.
            LoadIntegration(_importProfile.ConnectorId);
            LoadActionType(_importProfile.ConnectorActionId);

            // Attached after the initial loads, so the view-model assignments made by the loaders
            // above are done before these events are attached.
            AttachViewModelEvents();
        }

        protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnViewModelPropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(JobEditorImportProfileViewModel.ActionTypeId):
                    if (!_selectingActionType)
                    {
                        LoadActionType(ViewModel.ActionTypeId);
                    }
                    break;

                // Changing the connector resets everything, then loads the action type with an
                // empty id, leaving the provider lookup to decide which action is chosen and
                // report it back.
                case nameof(JobEditorImportProfileViewModel.ConnectorId):
                    if (!_selectingIntegration)
                    {
                        LoadIntegration(ViewModel.ConnectorId);
                        LoadActionType(string.Empty);
                    }
                    break;

                case nameof(JobEditorImportProfileViewModel.SelectedConnectionProfileId):
                    // Skipped when there is no integration, because ConnectionProfiles is null
                    // then and the lookup below would fail.
                    if (!_selectingIntegration && _integration != null)
                    {
                        OnConnectionProfileSelectionChanged();
                    }
                    break;
            }
        }

        private void OnConnectionProfileSelectionChanged()
        {
            var connection_profile_id = ViewModel.SelectedConnectionProfileId;

            // Matches case-insensitively; First throws if the selected id is not in the list, so
            // the selection must come from ConnectionProfiles.
            var connection_profile_item = ViewModel.ConnectionProfiles.First(
                p => string.Equals(p.Uid, connection_profile_id, StringComparison.CurrentCultureIgnoreCase));

            // Both settings references are dropped before reloading, so the reference checks in
            // the browsing and changing handlers cannot match a previous profile's settings.
            _localConnectionSettings = null;
            _connectionProfileSettings = null;

            ConnectionSettingsPresenter.Clear();

            ViewModel.IsDynamicConnectionProfile = connection_profile_item.IsDynamic;

            LoadConnectionSettings(connection_profile_item);
        }

        private void LoadIntegration(string connector_id)
        {
            // Set for the whole method and cleared in finally, even if loading throws, so later
            // user changes are still handled.
            _selectingIntegration = true;

            try
            {
                // Resets all three child presenters and all cached settings before any lookup, so
                // an unknown connector leaves a blank, invalid editor rather than stale data.
                ConnectionSettingsPresenter.Clear();
                ImportSettingsPresenter.Clear();
                AuthenticationPresenter.Clear();

                _integration = null;
                _localConnectionSettings = null;
                _connectionProfileSettings = null;
                _importActionProvider = null;
                
                ViewModel.ConnectorId = connector_id;
                ViewModel.ConnectorName = null;
                ViewModel.ConnectorIsValid = false;
                ViewModel.ConnectionProfiles = null;
                ViewModel.SelectedConnectionProfileId = null;
                ViewModel.DynamicConnectionProfileName = null;
                ViewModel.IsDynamicConnectionProfile = false;
                ViewModel.HasVisibleConnectionSettings = false;
                ViewModel.EnableConnectionSettings = false;

                // When this check fails the view model keeps the reset values above, with
                // ConnectorIsValid false and no connection profiles.
                if (!string.IsNullOrEmpty(connector_id) && _appContext.Integrations.IntegrationExistsFiltered(connector_id, _filter))
                {
                    var integration_context = CreateIntegrationContext();
                    _integration = _appContext.Integrations.GetIntegration(_appContext, connector_id, integration_context, _filter);
                    
                    // The helper returns the selectable profiles plus the item matching the stored
                    // profile reference.
                    var (connection_profiles, connection_profile) =
                        _connectionProfilesHelper.GetProfilesAndSelectionForTarget(connector_id, _importProfile.ConnectionProfileReference);

                    ViewModel.ConnectorName = _integration.Name;
                    ViewModel.ConnectorIsValid = true;
                    ViewModel.ConnectionProfiles = connection_profiles;
                    ViewModel.SelectedConnectionProfileId = connection_profile.Uid;
                    ViewModel.IsDynamicConnectionProfile = connection_profile.IsDynamic;
                    // The dynamic name is taken from the stored reference only when the resolved
                    // selection is dynamic; otherwise it is cleared.
                    ViewModel.DynamicConnectionProfileName = connection_profile.IsDynamic 
                        ? _importProfile.ConnectionProfileReference.Name 
                        : null;

                    // Called directly because the flag suppresses the SelectedConnectionProfileId
                    // handler that would otherwise do this.
                    LoadConnectionSettings(connection_profile);
                }
            }
            finally
            {
                _selectingIntegration = false;
            }
        }

        private void LoadConnectionSettings(ConnectionProfileItem connection_profile_item)
        {
            var integration_context = CreateIntegrationContext();

            var profile_settings_container = GetProfileConnectionSettingsContainer(_importProfile);

            // Local settings are loaded even when a shared profile will be displayed, so Save can
            // still write them and the dynamic case can use them.
            _localConnectionSettings = _integration.LoadConnectionSettings(integration_context, profile_settings_container, true);

            IIntegrationSettings integration_settings;

            // With no profile selected, the job's local settings are shown and are the only case
            // made editable further down.
            if (connection_profile_item.IsNone)
            {
                integration_settings = _localConnectionSettings;
            }

            // If profile is dynamic, which is default for new profiles, then we still load
            // the local settings so the integration can access and author the settings
            // but the importer will use the _connectionProfile 
            else if (connection_profile_item.IsDynamic)
            {
                integration_settings = _localConnectionSettings;
            }
            else
            {
                // Aliases are resolved to the real profile. If no profile matches, the local
                // settings are shown instead, which also brings back the authentication options.
                var connection_profile_lookup = new ConnectionProfileLookup(_appContext.AppConfig.ConnectionProfiles);
                var found_connection_profile = connection_profile_lookup.FindAndResolveAlias(connection_profile_item.Uid);

                if (found_connection_profile != null)
                {
                    var container = new ConnectionSettingsContainerBuilder()
                        .ForConnectionProfile(found_connection_profile);
                        
                    _connectionProfileSettings = _integration.LoadConnectionSettings(integration_context, container, true);

                    integration_settings = _connectionProfileSettings;
                }
                else
                {
                    integration_settings = _localConnectionSettings;
                }
            }

            ConnectionSettingsPresenter.LoadSettings(integration_settings);

            ViewModel.HasVisibleConnectionSettings = ConnectionSettingsPresenter.HasVisibleSettings;
            // Dynamic profiles show the local settings but keep them disabled; only the none
            // selection enables editing.
            ViewModel.EnableConnectionSettings = connection_profile_item.IsNone;

            // Must run after LoadSettings, because it checks which settings object the presenter
            // now holds.
            RefreshAuthenticationOptions();
        }

        /// <summary>
        /// Loads authentication options only when the displayed settings are the local instance (a
        /// reference comparison). That covers none, dynamic and unresolved shared profiles; a
        /// resolved shared profile clears them.
        /// </summary>
        private void RefreshAuthenticationOptions()
        {
            // only display auth options if showing local connection settings
            if (_integration != null && ConnectionSettingsPresenter.Settings == _localConnectionSettings)
            {
                AuthenticationPresenter.Load(_integration, CreateIntegrationContext(), _localConnectionSettings);
            }
            else
            {
                AuthenticationPresenter.Clear();
            }
        }

        private void LoadActionType(string action_type_id)
        {
            // Guards the ActionTypeId write-back below; reset in finally even if a provider
            // throws.
            _selectingActionType = true;

            try
            {
                ImportSettingsPresenter.Clear();

                _importActionProvider = null;
                ViewModel.ActionTypes = null;
                ViewModel.ActionTypeName = null;

                if (_integration != null)
                {
                    var integration_context = CreateIntegrationContext();

                    var import_action_providers = GetAvailableImportActionProviders(_integration);

                    // action_type_id is passed by ref, so it may come back changed, for example
                    // when the empty id sent after a connector change resolves to a provider; that
                    // resolved id fills the list selection and the view model.
                    _importActionProvider = IntegrationManager.GetActionProviderByName(import_action_providers, ref action_type_id, _logger);
                    ViewModel.ActionTypes = IntegrationManagerPropertyValueBackedComboBoxUtil.GetActionTypesComboBoxItems(import_action_providers, action_type_id);

                    var settings_container = new ActionSettingsContainerBuilder()
                        .ForJobImportFileProfile(_importProfile);

                    // With no matching provider the settings presenter is loaded with null,
                    // leaving the import settings empty.
                    var action_settings = _importActionProvider?.LoadSettings(integration_context, settings_container, null, true);
                    ImportSettingsPresenter.LoadSettings(action_settings);

                    ViewModel.ActionTypeId = action_type_id;
                    ViewModel.ActionTypeName = _importActionProvider?.Name;
                }
            }
            finally
            {
                _selectingActionType = false;
            }
        }

        /// <summary>
        /// Returns false and null only for a blank name. Otherwise it mutates and returns the same
        /// profile instance passed to the constructor.
        /// </summary>
        public (bool, ImportConnectorProfile) Save()
        {
            // Clears earlier validation errors so a fixed name does not keep its old error.
            ViewModel.ErrorsClear();

            if (string.IsNullOrEmpty(ViewModel.Name))
            {
                var message = "Import profile name cannot be blank.";

                LoggingNotification.LogWarningAndShowUser(message, "Invalid Profile Name");
                ViewModel.ErrorRaise(nameof(ViewModel.Name), message);
                return (false, null);
            }

            // These fields are copied even when the connector is invalid, so name and enabled
            // state still save without an integration.
            _importProfile.Name = ViewModel.Name;
            _importProfile.ConnectorId = ViewModel.ConnectorId;
            _importProfile.ConnectorActionId = ViewModel.ActionTypeId;
            _importProfile.Enabled = ViewModel.Enabled;

            if (_integration != null)
            {
                var integration_context = CreateIntegrationContext();

                //
                // set connection profile reference based on UI selections
                //
                var connection_profile_id = ViewModel.SelectedConnectionProfileId;

                // Same case-insensitive lookup as the selection handler; the selected id must be
                // present in ConnectionProfiles.
                var connection_profile_item = ViewModel.ConnectionProfiles.First(
                    p => string.Equals(p.Uid, connection_profile_id, StringComparison.CurrentCultureIgnoreCase));

                // The reference is rebuilt from the current selection, using the view model's
                // dynamic name for dynamic profiles.
                _importProfile.ConnectionProfileReference =
                    _connectionProfilesHelper.GetReferenceFromSelection(connection_profile_item, ViewModel.DynamicConnectionProfileName);

                // The local settings are saved whichever set is displayed, since they were loaded
                // on every connection-profile load.
                if (ConnectionSettingsPresenter.Settings != null)
                {
                    var connection_settings_container = GetProfileConnectionSettingsContainer(_importProfile);

                    // Only the job's own local settings are written into its connection container.
                    // A shared profile's stored settings are not touched.
                    _integration.SaveConnectionSettings(integration_context, connection_settings_container, _localConnectionSettings);
                }

                if (_importActionProvider != null)
                {
                    var settings_container = new ActionSettingsContainerBuilder()
                        .ForJobImportFileProfile(_importProfile);

                    // Action settings are stored in the import profile's own container, built the
                    // same way as in LoadActionType.
                    _importActionProvider.SaveSettings(integration_context, settings_container, ImportSettingsPresenter.Settings);
                }
            }

            return (true, _importProfile);
        }

        /// <summary>
        /// Mirrors the child presenter's setting list and visibility into the view model whenever
        /// they change.
        /// </summary>
        private void ConnectionSettingsPresenter_PropertyChanged(object sender, PropertyChangedEventArgs e)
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

        private void ConnectionSettingsPresenter_SettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            // should never occur - shouldn't be able to change these if profile selected
            if (ConnectionSettingsPresenter.Settings == _connectionProfileSettings)
            {
                e.Cancel = true;
                return;
            }

            var cancel = false;
            var current_value = e.CurrentValue;
            var context = CreateIntegrationContext();

            // The integration may rewrite the value or cancel through the ref arguments, and both
            // results are copied back into the event args.
            _integration.ConnectionSettingBrowsing(context, ConnectionSettingsPresenter.Settings, e.SettingId, ref current_value, ref cancel);

            e.Cancel = cancel;
            e.CurrentValue = current_value;
        }

        private void ConnectionSettingsPresenter_SettingChanging(object sender, SettingChangingEventArgs e)
        {
            // should never occur - shouldn't be able to change these if profile selected
            if (ConnectionSettingsPresenter.Settings == _connectionProfileSettings)
            {
                e.Cancel = true;
                return;
            }

            var cancel = false;
            var new_value = e.NewValue;
            var context = CreateIntegrationContext();

            // The integration sees the previous and proposed values and can replace the new value
            // or veto the change.
            _integration.ConnectionSettingChanging(context, ConnectionSettingsPresenter.Settings, e.SettingId, e.PreviousValue, ref new_value, ref cancel);

            e.Cancel = cancel;
            e.NewValue = new_value;
        }

        /// <summary>
        /// A changed connection setting can alter which authentication options apply, so they are
        /// reloaded each time.
        /// </summary>
        private void ConnectionSettingsPresenter_SettingChanged(object sender, SettingChangedEventArgs e)
        {
            RefreshAuthenticationOptions();
        }

        private void ImportSettingsPresenter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IntegrationSettingsPresenter.SettingViewModels):
                    ViewModel.ImportSettings = ImportSettingsPresenter.SettingViewModels;
                    break;

                case nameof(IntegrationSettingsPresenter.HasVisibleSettings):
                    ViewModel.HasVisibleImportSettings = ImportSettingsPresenter.HasVisibleSettings;
                    break;
            }
        }

        private void ImportSettingsPresenter_SettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            var cancel = false;
            var current_value = e.CurrentValue;
            var context = CreateIntegrationContext();

            // The action provider gets the current connection settings as well as its own, so
            // browsing can depend on connection values.
            _importActionProvider.OnSettingBrowsing(context, ConnectionSettingsPresenter.Settings, ImportSettingsPresenter.Settings, null,
                e.SettingId, ref current_value, ref cancel);

            e.Cancel = cancel;
            e.CurrentValue = current_value;
        }

        private void ImportSettingsPresenter_SettingChanging(object sender, SettingChangingEventArgs e)
        {
            var cancel = false;
            var new_value = e.NewValue;
            var context = CreateIntegrationContext();

            // Same round-trip as browsing: the provider may replace the new value or cancel, and
            // both results go back into the event args.
            _importActionProvider.OnSettingChanging(context, ConnectionSettingsPresenter.Settings, ImportSettingsPresenter.Settings,
                null, e.SettingId, e.PreviousValue, ref new_value, ref cancel);

            e.Cancel = cancel;
            e.NewValue = new_value;
        }

        /// <summary>
        /// Builds a fresh context on each call from the parent window. The progress factory falls
        /// back to IntPtr.Zero when the parent has no window handle.
        /// </summary>
        private IntegrationContext CreateIntegrationContext()
        {
            return new IntegrationContext(
                _appContext,
                new WrappedWindowReference(_parent.GetWindowHandle()),
                new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, _parent.GetWindowHandle()?.Handle ?? IntPtr.Zero, _logger),
                _parent.MakePlaceholderReplacer(),
                false);

        }
    }
}
