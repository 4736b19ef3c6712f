/*
 * Edits one connection profile in the options UI. It builds a view model from the stored
 * configuration, loads the settings of the chosen connector or plugin through the integration
 * manager, and writes the edited values back into the same configuration object on Save. Selecting
 * a target resets the integration, the settings presenter and the authentication presenter, then
 * reloads them. Setting-level events from the settings presenter are passed to the loaded
 * integration for its browse and validation hooks. A profile can instead redirect to another
 * profile, chosen from the profiles query, and Save rejects a redirect to a profile that itself
 * redirects.
 */
using PriraTor.RestSync.Api.Models;
using System.ComponentModel;
using PriraTor.Configuration.Models;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.Logging;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.Wpf.Options;

internal class ConnectionProfilePresenter : PresenterBaseDeprecated<ConnectionProfileViewModel, System.Windows.Controls.UserControl>, IConnectionProfilePresenter
{
    private readonly ILogger _logger;
    private readonly ConnectionProfileConfiguration _connectionProfileConfiguration;
    private readonly IntegrationManager _integrationManager;
    private readonly IntegrationContext _integrationContext;
    private readonly IConnectionProfileNameValidator _profileNameValidator;
    private readonly IntegrationSettingsPresenter _connectionSettingsPresenter;
    /// <summary>
    /// Targets offered by the caller. The view model's Targets list may also hold the profile's own
    /// stored target when it is missing from this list.
    /// </summary>
    private readonly IReadOnlyList<ConnectionTargetViewModel> _availableTargets;
    private readonly IConnectionProfilesQuery _connectionProfilesQuery;
    private readonly IUserWaitableTaskExecutor _userWaitableTaskExecutor;

    /// <summary>
    /// True while SelectTarget runs, so its own write to ViewModel.SelectedTargetId is not handled
    /// again as a new selection in OnViewModelPropertyChanged.
    /// </summary>
    private bool _selectingTarget;
    private ConnectionTargetViewModel? _selectedTarget;
    private IIntegrationWrapper? _integration;
    /// <summary>
    /// Settings last loaded from the current integration, passed to the authentication presenter
    /// together with _integration.
    /// </summary>
    private IIntegrationSettings? _connectionSettings;

    /// <summary>
    /// Read from the view model, so it reflects unsaved edits rather than the stored configuration
    /// name.
    /// </summary>
    public string Name => ViewModel?.Name ?? string.Empty;

    public IntegrationAuthenticationPresenter AuthenticationPresenter { get; }

    public ConnectionProfilePresenter(ILogger logger,
                                      ConnectionProfileConfiguration connection_profile,
                                      IntegrationManager integration_manager,
                                      IntegrationContext integration_context,
                                      IConnectionProfileNameValidator profile_name_validator,
                                      IReadOnlyList<ConnectionTargetViewModel> available_targets,
                                      IConnectionProfilesQuery connection_profiles_quey,
                                      IUserWaitableTaskExecutor user_waitable_task_executor)
    {
        _logger = logger;
        _connectionProfileConfiguration = connection_profile;
        _integrationManager = integration_manager;
        _integrationContext = integration_context;
        _profileNameValidator = profile_name_validator;
        _availableTargets = available_targets;
        _connectionProfilesQuery = connection_profiles_quey;
        _userWaitableTaskExecutor = user_waitable_task_executor;

        // The settings presenter's events send browse and change hooks to whichever integration is
        // selected at the moment the event fires.
        _connectionSettingsPresenter = new IntegrationSettingsPresenter(logger);
        _connectionSettingsPresenter.SettingBrowsing += ConnectionSettingsPresenter_SettingBrowsing;
        _connectionSettingsPresenter.SettingChanging += ConnectionSettingsPresenter_SettingChanging;
        _connectionSettingsPresenter.SettingChanged += ConnectionSettingsPresenter_SettingChanged;
        _connectionSettingsPresenter.PropertyChanged += ConnectionSettingsPresenter_PropertyChanged;

        AuthenticationPresenter = new IntegrationAuthenticationPresenter(integration_context.AppContext.ConnectorServices,
                                                                         connection_profile.Meta.Uid,
                                                                         logger,
                                                                         user_waitable_task_executor);

        //Need to include the target even if the associated plugin is missing
        var targets = available_targets.ToList();
        // Example: a profile stored with an unlicensed connector id that is not among
        // available_targets gets an Unlicensed entry appended here, so SelectTarget can still find
        // it in Targets.
        var target = GetSelectedTarget(connection_profile.TargetId, connection_profile.Type);
        if (target != null && !targets.Contains(target))
        {
            targets.Add(target);
        }

        ViewModel = new ConnectionProfileViewModel
        {
            Name = connection_profile.Name,
            RedirectToProfileEnabled = connection_profile.Type == ConnectionTypes.Redirect,
            Targets = targets,
            ConnectionSettings = new List<IntegrationSettingViewModel>(),
            ResetTokenOnStartup = connection_profile.ResetTokenOnStartup
        };

        // Alias options are filled before SelectTarget so that RedirectToProfile already reflects
        // the stored AliasOf.
        RefreshAliasOptions(_connectionProfileConfiguration.AliasOf);

        SelectTarget(connection_profile.TargetId);

        // Attached after the initial population, so the setup assignments above run before
        // view-model change handling is wired.
        AttachViewModelEvents();
    }

    /// <summary>
    /// Rebuilds the redirect list on each selection, so it matches what the profiles query returns
    /// at that moment, and keeps the current redirect matched by name or Uid.
    /// </summary>
    public void OnSelect()
    {
        RefreshAliasOptions(ViewModel.RedirectToProfile?.ToNamedObjectReference());
    }

    public NamedObjectReference<ConnectionProfileConfiguration> ToNamedObjectReference()
    {
        return new NamedObjectReference<ConnectionProfileConfiguration>() { Name = Name, Uid = _connectionProfileConfiguration.Meta.Uid };
    }

    /// <summary>
    /// A match on either field is enough and both comparisons ignore case, e.g. a reference with a
    /// different name but the same Uid still matches.
    /// </summary>
    public bool HasSameNameOrUid(NamedObjectReference<ConnectionProfileConfiguration> reference)
    {
        return string.Equals(Name, reference.Name, StringComparison.CurrentCultureIgnoreCase) ||
                string.Equals(_connectionProfileConfiguration.Meta.Uid, reference.Uid, StringComparison.CurrentCultureIgnoreCase);
    }

    public ConnectionProfileReferenceModel ToConnectionProfileReferenceModel()
    {
        return new ConnectionProfileReferenceModel
        {
            Name = Name,
            Uid = _connectionProfileConfiguration.Meta.Uid
        };
    }

    public bool RedirectsToAnotherProfile()
    {
        return ViewModel?.RedirectToProfileEnabled ?? false;
    }

    /// <summary>
    /// Builds the redirect choices from every other profile the query returns, sorted by name, and
    /// resolves selected_item against them by name or Uid. When nothing matches, a placeholder
    /// flagged NotFound is added so the stored redirect stays visible and selected. A null or empty
    /// selection leaves RedirectToProfile null.
    /// </summary>
    private void RefreshAliasOptions(NamedObjectReference<ConnectionProfileConfiguration>? selected_item)
    {
        var current_profile_reference = ToNamedObjectReference();

        // Reference equality leaves out this presenter, so a profile is never offered as its own
        // redirect target.
        var other_profiles = _connectionProfilesQuery.Query()
                              .Where(p => !ReferenceEquals(p, this))
                              .Select(p => p.ToConnectionProfileReferenceModel())
                              .ToList();

        ConnectionProfileReferenceModel? reference_to_profile = null;
        if (selected_item != null && !selected_item.IsEmpty)
        {
            reference_to_profile = other_profiles.FirstOrDefault(p => p.HasSameNameOrUid(selected_item));
            if (reference_to_profile == null)
            {
                reference_to_profile = new ConnectionProfileReferenceModel
                {
                    Name = selected_item.Name,
                    Uid = selected_item.Uid,
                    NotFound = true
                };
                other_profiles.Add(reference_to_profile);
            }
        }

        ViewModel.OtherConnectionProfiles = other_profiles.OrderBy(p => p.Name).ToList();
        ViewModel.RedirectToProfile = reference_to_profile;
    }

    /// <summary>
    /// The name check and the redirect-chain check fail before any change. The missing-redirect
    /// check fails after Name and ResetTokenOnStartup have already been copied. On success the same
    /// configuration instance is updated and returned. A redirect clears the target and all
    /// settings, a selected target stores its type, id and settings, and no target resets the
    /// profile to NotSet.
    /// </summary>
    public (bool success, ConnectionProfileConfiguration? profile) Save()
    {
        if (!_profileNameValidator.Validate(this, out var error_message))
        {
            LoggingNotification.LogWarningAndShowUser(error_message, "Save Connection Profile Failed");
            return (false, null);
        }

        //Verify not many to one
        if (RedirectsToManyProfiles())
        {
            LoggingNotification.LogWarningAndShowUser($"Connection profile '{Name}' redirects to many profiles. Only a single redirect is allowed.", "Save Connection Profile Failed");
            return (false, null);
        }

        _connectionProfileConfiguration.Name = ViewModel.Name;
        _connectionProfileConfiguration.ResetTokenOnStartup = ViewModel.ResetTokenOnStartup;

        if(ViewModel.RedirectToProfileEnabled)
        {
            if(ViewModel.RedirectToProfile == null)
            {
                LoggingNotification.LogWarningAndShowUser("Redirect to profile is not configured", "Save Connection Profile Failed");
                return (false, null);
            }
            _connectionProfileConfiguration.Type = ConnectionTypes.Redirect;
            _connectionProfileConfiguration.TargetId = string.Empty;
            _connectionProfileConfiguration.AliasOf = ViewModel.RedirectToProfile.ToNamedObjectReference();
            // Both settings collections are cleared so a redirect profile keeps no connector or
            // plugin settings.
            _connectionProfileConfiguration.ConnectorSettings.Clear();
            _connectionProfileConfiguration.PluginSettings.Clear();
        }
        else if (_selectedTarget != null)
        {
            _connectionProfileConfiguration.Type = _selectedTarget.Type;
            _connectionProfileConfiguration.TargetId = _selectedTarget.Id;
            _connectionProfileConfiguration.AliasOf = NamedObjectReference<ConnectionProfileConfiguration>.EmptyReference;

            // Settings are replaced only when an integration loaded. If loading failed or the
            // target type has no integration, the stored settings stay as they were.
            if (_integration != null && _connectionSettingsPresenter.Settings != null)
            {
                _connectionProfileConfiguration.ConnectorSettings.Clear();
                _connectionProfileConfiguration.PluginSettings.Clear();
                var container = new ConnectionSettingsContainerBuilder().ForConnectionProfile(_connectionProfileConfiguration);
                _integration.SaveConnectionSettings(_integrationContext, container, _connectionSettingsPresenter.Settings);
            }
        }
        else if(_selectedTarget == null) //Reset targets
        {
            _connectionProfileConfiguration.Type = ConnectionTypes.NotSet;
            _connectionProfileConfiguration.TargetId = string.Empty;
            _connectionProfileConfiguration.AliasOf = NamedObjectReference<ConnectionProfileConfiguration>.EmptyReference;
            _connectionProfileConfiguration.ConnectorSettings.Clear();
            _connectionProfileConfiguration.PluginSettings.Clear();
        }

        return (true, _connectionProfileConfiguration);
    }

    /// <summary>
    /// True only when redirect is enabled and the chosen profile, looked up by name or Uid among
    /// the current profiles, itself redirects. Example: if A redirects to B and B redirects to C,
    /// saving A fails. NotFound placeholders and profiles missing from the query never count.
    /// </summary>
    private bool RedirectsToManyProfiles()
    {
        //Not redirecting therefore redirect to many is false
        if (!ViewModel.RedirectToProfileEnabled)
        {
            return false;
        }

        //Not found so it can't be many
        if (ViewModel.RedirectToProfile == null || ViewModel.RedirectToProfile.NotFound)
        {
            return false;
        }

        //Check whether the reference has previously been redefined
        var current_profile_references = _connectionProfilesQuery.Query();
        var profile_reference = ViewModel.RedirectToProfile.ToNamedObjectReference();
        var previous_reference = current_profile_references.FirstOrDefault(p => p.HasSameNameOrUid(profile_reference));

        if (previous_reference == null)
        {
            return false;
        }

        return previous_reference.RedirectsToAnotherProfile();
    }

    /// <summary>
    /// Target selection is handled here instead of by the base class, and every other property goes
    /// to the base handler.
    /// </summary>
    protected override void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ConnectionProfileViewModel.SelectedTargetId))
        {
            if (!_selectingTarget)
            {
                SelectTarget(ViewModel.SelectedTargetId);
            }
        }
        else
        {
            base.OnViewModelPropertyChanged(sender, e);
        }
    }

    /// <summary>
    /// Resolves a stored target id. It returns null for redirect profiles or an empty id, and the
    /// matching available target (ignoring case) when there is one. Otherwise it returns a
    /// synthetic entry marked Unlicensed if the connector or plugin exists but is unlicensed, else
    /// NotFound. Example: id "x" of type Plugin with no such plugin yields a target named "x" with
    /// status NotFound.
    /// </summary>
    private ConnectionTargetViewModel? GetSelectedTarget(string? id, ConnectionTypes type)
    {
        if (type == ConnectionTypes.Redirect)
        {
            return null;
        }

        if (string.IsNullOrEmpty(id))
        {
            return null;
        }

        var existing = _availableTargets.FirstOrDefault(t => string.Equals(t.Id, id, StringComparison.CurrentCultureIgnoreCase));
        if (existing != null)
        {
            return existing;
        }

        //If the id doesn't exist check not licensed

        if (type == ConnectionTypes.Connector)
        {
            var connector = _integrationManager.Connectors.ItemById(id);

            if (connector != null && !connector.LicenseInfo.IsLicensed)
            {
                return new ConnectionTargetViewModel(connector.Id, connector.DisplayName, ConnectionTypes.Connector, ConnectionTargetStatus.Unlicensed);
            }
        }
        else if (type == ConnectionTypes.Plugin)
        {
            var plugin = _integrationManager.Plugins.ItemById(id);

            if (plugin != null && !plugin.IsLicensed)
            {
                return new ConnectionTargetViewModel(plugin.Id, plugin.DisplayName, ConnectionTypes.Plugin, ConnectionTargetStatus.Unlicensed);
            }
        }

        return new ConnectionTargetViewModel(id, id, type, ConnectionTargetStatus.NotFound);
    }

    /// <summary>
    /// Resets all per-target state, then looks up target_id in ViewModel.Targets (ignoring case)
    /// and asks the integration manager for the connector or plugin. On success its settings go to
    /// the settings presenter and authentication is refreshed. An exception while loading is logged
    /// and shown through ErrorMessage, and HasValidTarget stays false. Other target types, or
    /// unknown ids, leave no integration selected.
    /// </summary>
    private void SelectTarget(string? target_id)
    {
        _selectingTarget = true;

        try
        {
            _integration = null;
            _selectedTarget = null;
            _connectionSettingsPresenter.Clear();
            AuthenticationPresenter.Clear();

            // If this write raises a change notification, _selectingTarget stops
            // OnViewModelPropertyChanged from calling back into SelectTarget.
            ViewModel.SelectedTargetId = target_id;
            ViewModel.HasValidTarget = false;
            ViewModel.HasError = false;
            ViewModel.ErrorMessage = string.Empty;

            if (!string.IsNullOrEmpty(target_id))
            {
                _selectedTarget = ViewModel.Targets.FirstOrDefault(target => string.Equals(target.Id, target_id, StringComparison.CurrentCultureIgnoreCase));
                if (_selectedTarget != null)
                {
                    switch (_selectedTarget.Type)
                    {
                        case ConnectionTypes.Connector:
                            _integration = _integrationManager.GetConnector(_integrationContext.AppContext, target_id, _integrationContext);
                            break;

                        case ConnectionTypes.Plugin:
                            _integration = _integrationManager.GetPlugin(_integrationContext.AppContext, target_id, _integrationContext);
                            break;

                        default:
                            break;
                    }

                    if (_integration != null)
                    {
                        try
                        {
                            //No point in reporting errors when the target (configuration) has never been successfully loaded
                            const bool suppress_errors = true;

                            var container = new ConnectionSettingsContainerBuilder()
                                .ForConnectionProfile(_connectionProfileConfiguration);

                            _connectionSettings = _integration.LoadConnectionSettings(_integrationContext,
                                                                                       container,
                                                                                       suppress_errors);

                            _connectionSettingsPresenter.LoadSettings(_connectionSettings);

                            ViewModel.HasValidTarget = true;
                            RefreshAuthenticationOptions();
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError("{ex}", ex);
                            ViewModel.ErrorMessage = ex.Message;
                            ViewModel.HasError = true;
                        }
                    }
                }
            }
        }
        finally
        {
            // Reset in finally, so an exception does not leave later user selections ignored.
            _selectingTarget = false;
        }
    }

    /// <summary>
    /// New setting view models are copied into the view model and authentication is reloaded,
    /// because authentication is loaded from the settings.
    /// </summary>
    private void ConnectionSettingsPresenter_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(IntegrationSettingsPresenter.SettingViewModels):
                ViewModel.ConnectionSettings = _connectionSettingsPresenter.SettingViewModels;
                RefreshAuthenticationOptions();
                break;

            case nameof(IntegrationSettingsPresenter.HasVisibleSettings):
                break;
        }
    }

    /// <summary>
    /// Lets the integration supply a browsed value or cancel the browse. Without an integration the
    /// event keeps its current value and Cancel is false.
    /// </summary>
    private void ConnectionSettingsPresenter_SettingBrowsing(object? sender, SettingBrowsingEventArgs e)
    {
        var cancel_browse = false;
        var selected_value = e.CurrentValue;

        if (_integration != null)
        {
            _integration.ConnectionSettingBrowsing(_integrationContext, _connectionSettingsPresenter.Settings, e.SettingId, ref selected_value, ref cancel_browse);
        }

        e.Cancel = cancel_browse;
        e.CurrentValue = selected_value;
    }

    /// <summary>
    /// The integration may rewrite the new value or reject it, and a rejection becomes e.Cancel.
    /// Without an integration the change is accepted unchanged.
    /// </summary>
    private void ConnectionSettingsPresenter_SettingChanging(object? sender, SettingChangingEventArgs e)
    {
        var validation_failed = false;
        var new_value = e.NewValue;

        if (_integration != null)
        {
            _integration.ConnectionSettingChanging(_integrationContext, _connectionSettingsPresenter.Settings, e.SettingId, e.PreviousValue, ref new_value, ref validation_failed);
        }

        e.Cancel = validation_failed;
        e.NewValue = new_value;
    }

    private void ConnectionSettingsPresenter_SettingChanged(object? sender, SettingChangedEventArgs e)
    {
        RefreshAuthenticationOptions();
    }

    /// <summary>
    /// Authentication options follow the current integration: they are loaded when one is selected
    /// and cleared otherwise.
    /// </summary>
    private void RefreshAuthenticationOptions()
    {
        if (_integration != null)
        {
            AuthenticationPresenter.Load(_integration, _integrationContext, _connectionSettings);
        }
        else
        {
            AuthenticationPresenter.Clear();
        }
    }
}
