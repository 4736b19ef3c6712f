/*
 * Edits one ImportConnectorProfile. The constructor copies the profile's name, enabled flag,
 * connector id and action id into the view model. It then loads the chosen integration with its
 * connection profiles and settings, and the chosen import action provider with its settings, into
 * two settings presenters and an authentication presenter. User edits come back through
 * OnViewModelPropertyChanged, which reloads the integration or the action type. Settings from a
 * shared connection profile are shown read-only and are never written by Save, while the profile's
 * local connection and import settings are. The presenter also runs waitable operations for the
 * authentication presenter behind a cancellable spinner.
 */
using PriraTor.Core.Integrations.Wrappers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Routing.UI.Wpf.RouteEditor {
    /// <summary>
    /// Implements IUserWaitableTaskExecutor so it can be passed as the executor to its own
    /// AuthenticationPresenter.
    /// </summary>
    internal class ImportConnectorProfilePresenter : PresenterBaseDeprecated<ImportConnectorProfileViewModel, System.Windows.Controls.UserControl>, IUserWaitableTaskExecutor {
        internal class NameChangedEventArgs {
            public NameChangedEventArgs(string name) { Name = name; }

            public string Name { get; }
        }

        /// <summary>
        /// Raised on every Name change in the view model, carrying the new name.
        /// </summary>
        public event EventHandler<NameChangedEventArgs>? NameChanged;

        private readonly PriraTor.Core.Common.AppContext _appContext;
        private readonly IRouteEditorPresenter _parent;
        private readonly ConnectionProfilesUIHelper _connectionProfilesHelper;

        private readonly ImportConnectorProfile  _importProfile;
        private readonly ILogger                 _logger;

        /// <summary>
        /// Null when the profile's connector id is empty or is not an action-filtered integration;
        /// the action, connection and save paths check or assume it accordingly.
        /// </summary>
        private IIntegrationWrapper?              _integration;
        private IIntegrationRoutingBulkImportProvider? _importActionProvider;
        /// <summary>
        /// Settings loaded from a shared connection profile. Handlers compare
        /// ConnectionSettingsPresenter.Settings against this by reference to decide that the shown
        /// settings are read-only.
        /// </summary>
        private IIntegrationSettings?             _connectionProfileSettings;
        /// <summary>
        /// This profile's own connection settings, loaded whenever an integration is present, even
        /// when a shared profile is selected.
        /// </summary>
        private IIntegrationSettings?             _localConnectionSettings;

        /// <summary>
        /// Set while LoadIntegration or LoadActionType write the view model themselves, so
        /// OnViewModelPropertyChanged does not react to those writes and reload recursively.
        /// </summary>
        private bool _selectingIntegration;
        private bool _selectingActionType;

        /// <summary>
        /// Non-null only while an ExecuteAsync call is running.
        /// </summary>
        private CancellationTokenSource? _cancellationTokenSource;

        public IntegrationSettingsPresenter ConnectionSettingsPresenter { get; }
        public IntegrationSettingsPresenter ImportSettingsPresenter { get; }
        public IntegrationAuthenticationPresenter AuthenticationPresenter { get; }

        public ImportConnectorProfilePresenter(PriraTor.Core.Common.AppContext app_context, IRouteEditorPresenter parent, ImportConnectorProfile import_profile, ILogger logger) {
            _parent = parent;
            _appContext = app_context;

            _connectionProfilesHelper = new ConnectionProfilesUIHelper(app_context);

            _importProfile = import_profile;
            _logger = logger;

            ViewModel = new ImportConnectorProfileViewModel();
            ViewModel.Name = _importProfile.Name;
            ViewModel.Enabled = _importProfile.Enabled;
            ViewModel.Connectors = IntegrationManagerPropertyValueBackedComboBoxUtil.GetIntegrationsComboBoxItems(_appContext.Integrations, IntegrationFilters.Action, _importProfile.ConnectorId);

            // The can-execute check reads ShowWaitSpinner, so cancelling is offered only while an
            // operation is waiting.
            ViewModel.CancelTask = Register(new DelegateCommand(CancelCurrentTask, () => ViewModel.ShowWaitSpinner), "ShowWaitSpinner");

            ConnectionSettingsPresenter = new IntegrationSettingsPresenter(logger);
            ConnectionSettingsPresenter.PropertyChanged += ConnectionSettingsPresenter_PropertyChanged;
            ConnectionSettingsPresenter.SettingBrowsing += ConnectionSettingsPresenter_SettingBrowsing;
            ConnectionSettingsPresenter.SettingChanging += ConnectionSettingsPresenter_SettingChanging;
            ConnectionSettingsPresenter.SettingChanged  += ConnectionSettingsPresenter_SettingChanged;

            ImportSettingsPresenter = new IntegrationSettingsPresenter(logger);
            ImportSettingsPresenter.PropertyChanged += ImportSettingsPresenter_PropertyChanged;
            ImportSettingsPresenter.SettingBrowsing += ImportSettingsPresenter_SettingBrowsing;
            ImportSettingsPresenter.SettingChanging += ImportSettingsPresenter_SettingChanging;

            AuthenticationPresenter = new IntegrationAuthenticationPresenter(_appContext.ConnectorServices, import_profile.Uid, logger, this);

            // The integration must load first because LoadActionType reads _integration to find
            // the import providers.
            LoadIntegration(_importProfile.ConnectorId);
            LoadActionType(_importProfile.ConnectorActionId);

            // Attached after both loads have written their initial values to the view model.
            AttachViewModelEvents();
        }

        protected override void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e) {
            base.OnViewModelPropertyChanged(sender, e);
            switch (e.PropertyName) {
                case nameof(ImportConnectorProfileViewModel.Name):
                    NameChanged?.Invoke(this, new NameChangedEventArgs(ViewModel.Name));
                    break;
                case nameof(ImportConnectorProfileViewModel.ConnectorId):
                    // LoadIntegration assigns ConnectorId itself. Without this guard, that write
                    // would start another load. A real user change also resets the action type by
                    // passing an empty id.
                    if (!_selectingIntegration) {
                        LoadIntegration(ViewModel.ConnectorId);
                        LoadActionType(string.Empty);
                    }

                    break;
                case nameof(ImportConnectorProfileViewModel.ActionTypeId):
                    if (!_selectingActionType) {
                        LoadActionType(ViewModel.ActionTypeId);
                    }

                    break;
                case nameof(ImportConnectorProfileViewModel.SelectedConnectionProfileId):
                    // LoadIntegration also writes SelectedConnectionProfileId, and with no
                    // integration there are no settings to reload.
                    if (!_selectingIntegration && _integration != null) {
                        OnConnectionProfileSelectionChanged();
                    }

                    break;
            }
        }

        /// <summary>
        /// Reloads the connection settings for the newly selected profile. First throws if the
        /// selected id matches no item. The match ignores case, so an id of "ABC" finds an item
        /// with Uid "abc".
        /// </summary>
        private void OnConnectionProfileSelectionChanged() {
            var connection_profile_id = ViewModel.SelectedConnectionProfileId;
            var connection_profile = ViewModel.ConnectionProfiles.First(p => string.Equals(p.Uid, connection_profile_id, StringComparison.CurrentCultureIgnoreCase));

            // Both references are cleared before reloading, so the read-only check and
            // RefreshAuthenticationOptions do not compare against settings from the previous
            // selection.
            _localConnectionSettings = null;
            _connectionProfileSettings = null;

            ConnectionSettingsPresenter.Clear();

            ViewModel.IsDynamicConnectionProfile = connection_profile.IsDynamic;

            LoadConnectionSettings(connection_profile);
        }

        /// <summary>
        /// Resets every connector-dependent field and child presenter first. An empty or unknown id
        /// therefore leaves a blank state with ConnectorIsValid false and no profiles. Only a known
        /// action integration is then loaded, with the profile list and default selection taken
        /// from the saved connection profile reference.
        /// </summary>
        private void LoadIntegration(string? connector_id) {
            _selectingIntegration = true;

            try {
                ConnectionSettingsPresenter.Clear();
                ImportSettingsPresenter.Clear();
                AuthenticationPresenter.Clear();

                _integration = null;
                _localConnectionSettings = null;
                _connectionProfileSettings = null;
                _importActionProvider = null;

                ViewModel.ConnectorId = connector_id!;
                ViewModel.ConnectorName = string.Empty;
                ViewModel.ConnectorIsValid = false;

                ViewModel.ConnectionProfiles = new List<ConnectionProfileItem>();
                ViewModel.SelectedConnectionProfileId = string.Empty;
                ViewModel.DynamicConnectionProfileName = string.Empty;
                ViewModel.IsDynamicConnectionProfile = false;

                ViewModel.HasVisibleConnectionSettings = false;
                ViewModel.EnableConnectionSettings = false;

                if (!string.IsNullOrEmpty(connector_id) && _appContext.Integrations.IntegrationExistsFiltered(connector_id, IntegrationFilters.Action)) {
                    var context = _parent.CreateIntegrationContext();

                    _integration = _appContext.Integrations.GetIntegration(_appContext, connector_id, context, IntegrationFilters.Action);

                    var (connection_profiles, default_item) = _connectionProfilesHelper.GetProfilesAndSelectionForTarget(connector_id, _importProfile.ConnectionProfileReference);

                    ViewModel.ConnectorName = _integration.Name;
                    ViewModel.ConnectorIsValid = true;

                    ViewModel.ConnectionProfiles = connection_profiles;
                    ViewModel.SelectedConnectionProfileId = default_item.Uid;
                    ViewModel.IsDynamicConnectionProfile = default_item.IsDynamic;
                    // The saved reference name is shown only when the default selection is the
                    // dynamic item; otherwise the field is emptied.
                    ViewModel.DynamicConnectionProfileName = default_item.IsDynamic ? _importProfile.ConnectionProfileReference.Name : string.Empty;

                    LoadConnectionSettings(default_item);
                }
            } finally {
                _selectingIntegration = false;
            }
        }

        /// <summary>
        /// Picks which settings the connection presenter shows. The "none" item, the dynamic item
        /// and a shared profile whose id no longer resolves all show the local settings. A resolved
        /// shared profile shows its own settings, kept in _connectionProfileSettings.
        /// </summary>
        private void LoadConnectionSettings(PriraTor.Desktop.UI.ConnectionProfileItem connection_profile_item) {
            var context = _parent.CreateIntegrationContext();

            // Local settings are loaded even when a shared profile is chosen, because Save and the
            // authentication options depend on them.
            var local_connection_settings = new ConnectionSettingsContainerBuilder().ForRouteImportFolderProfile(_importProfile);
            _localConnectionSettings = _integration!.LoadConnectionSettings(context, local_connection_settings, true);

            IIntegrationSettings selected_connection_settings;
            if (connection_profile_item.IsNone) {
                selected_connection_settings = _localConnectionSettings!;
            } else if (connection_profile_item.IsDynamic) {
                selected_connection_settings = _localConnectionSettings!;
            } else {
                var connection_profile = new ConnectionProfileLookup(_appContext.AppConfig.ConnectionProfiles)
                    .FindAndResolveAlias(connection_profile_item.Uid);

                if (connection_profile != null) {
                    var settings = new ConnectionSettingsContainerBuilder().ForConnectionProfile(connection_profile);
                    _connectionProfileSettings = _integration.LoadConnectionSettings(context, settings, true);
                    selected_connection_settings = _connectionProfileSettings!;
                } else {
                    selected_connection_settings = _localConnectionSettings!;
                }
            }

            ConnectionSettingsPresenter.LoadSettings(selected_connection_settings);

            ViewModel.HasVisibleConnectionSettings = ConnectionSettingsPresenter.HasVisibleSettings;
            // Editing is enabled only for the "none" item, so dynamic and shared selections are
            // shown but not editable.
            ViewModel.EnableConnectionSettings = connection_profile_item.IsNone;

            RefreshAuthenticationOptions();
        }

        /// <summary>
        /// Authentication is offered only while the displayed settings are the local ones, compared
        /// by reference; a shared profile clears it.
        /// </summary>
        private void RefreshAuthenticationOptions() {
            if (_integration != null && ConnectionSettingsPresenter.Settings == _localConnectionSettings) {
                AuthenticationPresenter.Load(_integration, _parent.CreateIntegrationContext(), _localConnectionSettings!);
            } else {
                AuthenticationPresenter.Clear();
            }
        }

        /// <summary>
        /// With no integration, the action list is emptied and ActionTypeId keeps its old value.
        /// Otherwise the provider is looked up by id, and the resolved id then selects the combo
        /// item and is written back to the view model.
        /// </summary>
        private void LoadActionType(string? action_type_id) {
            _selectingActionType = true;

            try {
                ImportSettingsPresenter.Clear();
                _importActionProvider = null;

                ViewModel.ActionTypes = new List<ValueBackedComboBoxItem<string>>();
                ViewModel.ActionTypeName = string.Empty;

                if (_integration != null) {
                    var context = _parent.CreateIntegrationContext();
                    var import_action_types = _integration.RoutingImportProviders;

                    // action_type_id is passed by ref, so the lookup can replace it, for example
                    // when an empty id is passed after a connector change. The later lines use the
                    // replaced value.
                    _importActionProvider = IntegrationManager.GetActionProviderByName(import_action_types, ref action_type_id, _logger);

                    ViewModel.ActionTypes = IntegrationManagerPropertyValueBackedComboBoxUtil.GetActionTypesComboBoxItems(import_action_types, action_type_id);

                    var import_settings_container = new ActionSettingsContainerBuilder().ForRouteImportFolderProfile(_importProfile);
                    // If no provider matched, the import settings presenter is loaded with null.
                    var import_settings = _importActionProvider?.LoadSettings(context, import_settings_container);
                    ImportSettingsPresenter.LoadSettings(import_settings);

                    ViewModel.ActionTypeId = action_type_id!;
                    ViewModel.ActionTypeName = _importActionProvider?.Name ?? string.Empty;
                }
            } finally {
                _selectingActionType = false;
            }
        }

        /// <summary>
        /// Checks only that the name is not empty. On failure it warns the user and attaches the
        /// error to the Name property.
        /// </summary>
        public bool Validate() {
            if (string.IsNullOrEmpty(ViewModel.Name)) {
                var error_message = "Import profile name cannot be blank.";
                LoggingNotification.LogWarningAndShowUser(error_message, "Invalid Profile Name");
                ViewModel.Errors.RaiseError(nameof(ViewModel.Name), error_message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns (false, null) when validation fails. Otherwise it writes the view model back
        /// into the same profile instance it was given and returns it. Connection reference and
        /// settings are saved only when an integration is loaded; without one, the old reference is
        /// kept.
        /// </summary>
        public (bool, ImportConnectorProfile?) Save() {
            // Errors from an earlier failed save are cleared so a now-valid name does not keep
            // showing the old error.
            ViewModel.Errors.Clear();

            if (!Validate()) {
                return (false, null);
            }

            _importProfile.Name = ViewModel.Name;
            _importProfile.ConnectorId = ViewModel.ConnectorId;
            _importProfile.ConnectorActionId = ViewModel.ActionTypeId;
            _importProfile.Enabled = ViewModel.Enabled;

            if (_integration != null) {
                var context = _parent.CreateIntegrationContext();

                var connection_profile_id = ViewModel.SelectedConnectionProfileId;
                // Throws if the selected id is not in the list, matching ignoring case as in
                // OnConnectionProfileSelectionChanged.
                var connection_profile = ViewModel.ConnectionProfiles.First(p => string.Equals(p.Uid, connection_profile_id, StringComparison.CurrentCultureIgnoreCase));

                _importProfile.ConnectionProfileReference = _connectionProfilesHelper.GetReferenceFromSelection(connection_profile, ViewModel.DynamicConnectionProfileName);

                if (ConnectionSettingsPresenter.Settings != null && ConnectionSettingsPresenter.Settings != _connectionProfileSettings) {
                    // Only this import profile's own local settings are written into its local
                    // container; settings loaded from a shared profile are not.
                    var local_connection_settings = new ConnectionSettingsContainerBuilder().ForRouteImportFolderProfile(_importProfile);
                    _integration.SaveConnectionSettings(context, local_connection_settings, ConnectionSettingsPresenter.Settings);
                }

                if (_importActionProvider != null) {
                    var import_settings_container = new ActionSettingsContainerBuilder().ForRouteImportFolderProfile(_importProfile);
                    _importActionProvider.SaveSettings(context,  import_settings_container, ImportSettingsPresenter.Settings);
                }
            }

            return (true, _importProfile);
        }

        /// <summary>
        /// Mirrors the connection presenter's setting list and visibility into the view model so
        /// the view binds to one object.
        /// </summary>
        private void ConnectionSettingsPresenter_PropertyChanged(object? sender, PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case nameof(IntegrationSettingsPresenter.SettingViewModels):
                    ViewModel.ConnectionSettings = ConnectionSettingsPresenter.SettingViewModels!;
                    break;
                case nameof(IntegrationSettingsPresenter.HasVisibleSettings):
                    ViewModel.HasVisibleConnectionSettings = ConnectionSettingsPresenter.HasVisibleSettings;
                    break;
            }
        }

        /// <summary>
        /// Browsing is cancelled for shared-profile settings. For local settings the integration
        /// may veto the browse or replace the value through the ref arguments.
        /// </summary>
        private void ConnectionSettingsPresenter_SettingBrowsing(object? sender, SettingBrowsingEventArgs e) {
            if (ConnectionSettingsPresenter.Settings == _connectionProfileSettings) {
                e.Cancel = true;
                return;
            }

            var do_not_browse = false;
            var value         = e.CurrentValue;

            _integration!.ConnectionSettingBrowsing(_parent.CreateIntegrationContext(), ConnectionSettingsPresenter.Settings!, e.SettingId, ref value, ref do_not_browse);

            e.Cancel     = do_not_browse;
            e.CurrentValue = value;
        }

        /// <summary>
        /// Edits to shared-profile settings are always cancelled. For local settings the
        /// integration may cancel the change or rewrite the new value before it is applied.
        /// </summary>
        private void ConnectionSettingsPresenter_SettingChanging(object? sender, SettingChangingEventArgs e) {
            if (ConnectionSettingsPresenter.Settings == _connectionProfileSettings) {
                e.Cancel = true;
                return;
            }

            var do_not_change = false;
            var new_value     = e.NewValue;

            _integration!.ConnectionSettingChanging(_parent.CreateIntegrationContext(), ConnectionSettingsPresenter.Settings!, e.SettingId, e.PreviousValue, ref new_value, ref do_not_change);

            e.Cancel   = do_not_change;
            e.NewValue = new_value;
        }

        /// <summary>
        /// Authentication options are re-evaluated after every committed connection setting change.
        /// </summary>
        private void ConnectionSettingsPresenter_SettingChanged(object? sender, SettingChangedEventArgs e) {
            RefreshAuthenticationOptions();
        }

        private void ImportSettingsPresenter_PropertyChanged(object? sender, PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case nameof(IntegrationSettingsPresenter.SettingViewModels):
                    ViewModel.ImportSettings = ImportSettingsPresenter.SettingViewModels!;
                    break;
                case nameof(IntegrationSettingsPresenter.HasVisibleSettings):
                    ViewModel.HasVisibleImportSettings = ImportSettingsPresenter.HasVisibleSettings;
                    break;
            }
        }

        /// <summary>
        /// The import provider receives both the current connection settings and the import
        /// settings, so it can use the connection when a value is browsed; it may cancel or replace
        /// the value.
        /// </summary>
        private void ImportSettingsPresenter_SettingBrowsing(object? sender, SettingBrowsingEventArgs e) {
            var do_not_browse = false;
            var value         = e.CurrentValue;

            _importActionProvider!.OnSettingBrowsing(_parent.CreateIntegrationContext(), ConnectionSettingsPresenter.Settings!, ImportSettingsPresenter.Settings!, null, e.SettingId, ref value, ref do_not_browse);

            e.Cancel     = do_not_browse;
            e.CurrentValue      = value;
        }

        /// <summary>
        /// As with browsing, the provider sees both setting sets and can cancel or rewrite the new
        /// value.
        /// </summary>
        private void ImportSettingsPresenter_SettingChanging(object? sender, SettingChangingEventArgs e) {
            var do_not_change = false;
            var new_value     = e.NewValue;

            _importActionProvider!.OnSettingChanging(_parent.CreateIntegrationContext(), ConnectionSettingsPresenter.Settings!, ImportSettingsPresenter.Settings!, null, e.SettingId, e.PreviousValue, ref new_value, ref do_not_change);

            e.Cancel   = do_not_change;
            e.NewValue = new_value;
        }

        /// <summary>
        /// Each call gets a fresh token source that the operation can cancel or pass on. The
        /// spinner is hidden in the inner finally even when the operation throws. The outer finally
        /// then disposes and clears the source so CancelCurrentTask does nothing afterwards.
        /// </summary>
        async Task<TResult> IUserWaitableTaskExecutor.ExecuteAsync<TResult>(Func<CancellationTokenSource, Task<TResult>> operation) {
            _cancellationTokenSource = new CancellationTokenSource();
            try {
                ViewModel.ShowWaitSpinner = true;

                try {
                    return await operation(_cancellationTokenSource);
                } finally {
                    ViewModel.ShowWaitSpinner = false;
                }
            } finally {
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Does nothing when no operation is running or cancellation was already requested.
        /// </summary>
        private void CancelCurrentTask() {
            if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested) {
                _cancellationTokenSource.Cancel();
            }
        }
    }
}
