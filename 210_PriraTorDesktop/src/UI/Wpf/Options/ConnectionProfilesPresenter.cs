using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Configuration.Models;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.UI.Wpf.TokenManagerDialog;
using PriraTor.Integrations.TokenServices;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.Wpf.Options;

/// <summary>
/// The connection profiles page of the options screen. Holds one <see cref="ConnectionProfilePresenter"/>
/// per profile (edited on the copy the options presenter hands in), adds and deletes profiles,
/// checks names and answers the profiles' queries for each other. <see cref="Save"/> returns the
/// profiles to store, or failure when any one of them can't be saved.
/// </summary>
internal class ConnectionProfilesPresenter : PresenterBaseDeprecated<ConnectionProfilesViewModel, System.Windows.Controls.UserControl>,
    IConnectionProfilesQuery, IConnectionProfileNameValidator
{
    private const string NEW_PROFILE_NAME = "New Connection Profile";

    private readonly ILogger _logger;
    private readonly IntegrationManager _integrationManager;
    private readonly IntegrationContext _integrationContext;
    private readonly IWindowManagerDeprecated _windowManager;
    private readonly ITokenRepository _tokenRepository;
    private readonly IUserWaitableTaskExecutor _userWaitableTaskExecutor;
    private readonly System.Windows.Forms.IWin32Window _owner;
    private readonly IReadOnlyList<ConnectionTargetViewModel> _availableTargets;

    public ConnectionProfilesPresenter(ILogger logger,
                                       IEnumerable<ConnectionProfileConfiguration> connection_profiles,
                                       IntegrationManager integration_manager,
                                       IntegrationContext integration_context,
                                       IWindowManagerDeprecated window_manager,
                                       ITokenRepository token_repository,
                                       IUserWaitableTaskExecutor user_waitable_task_executor,
                                       System.Windows.Forms.IWin32Window owner)
    {
        _logger = logger;
        _integrationManager = integration_manager;
        _integrationContext = integration_context;
        _windowManager = window_manager;
        _tokenRepository = token_repository;
        _userWaitableTaskExecutor = user_waitable_task_executor;
        _owner = owner;
        _availableTargets = GetAvailableTargets();

        ViewModel = new ConnectionProfilesViewModel();
        foreach (var profile in connection_profiles)
        {
            ViewModel.Profiles.Add(CreateProfilePresenter(profile));
        }
        ViewModel.SelectedProfile = ViewModel.Profiles.FirstOrDefault();

        ViewModel.AddProfileCommand = Register(new DelegateCommand(AddProfile));
        ViewModel.DeleteProfileCommand = Register(new DelegateCommand(DeleteProfile, () => ViewModel.SelectedProfile != null),
            nameof(ConnectionProfilesViewModel.SelectedProfile));
        ViewModel.ManageTokensCommand = Register(new DelegateCommand(() => _ = ManageTokensAsync()));

        AttachViewModelEvents();
    }

    public IReadOnlyList<IConnectionProfilePresenter> Query() => ViewModel.Profiles.ToList();

    /// <summary>
    /// A name must be given and must not be used by another profile (compared case-insensitively).
    /// </summary>
    public bool Validate(ConnectionProfilePresenter profile, out string error_message)
    {
        if (string.IsNullOrWhiteSpace(profile.Name))
        {
            error_message = "A connection profile must have a name.";
            return false;
        }

        if (ViewModel.Profiles.Any(p => !ReferenceEquals(p, profile) && string.Equals(p.Name, profile.Name, StringComparison.CurrentCultureIgnoreCase)))
        {
            error_message = $"There is more than one connection profile named '{profile.Name}'.";
            return false;
        }

        error_message = string.Empty;
        return true;
    }

    /// <summary>
    /// Saves every profile in list order; the first failure stops and returns no profiles.
    /// </summary>
    public (bool success, List<ConnectionProfileConfiguration> newProfiles) Save()
    {
        var profiles = new List<ConnectionProfileConfiguration>();
        foreach (var presenter in ViewModel.Profiles)
        {
            var (success, profile) = presenter.Save();
            if (!success || profile == null)
            {
                ViewModel.SelectedProfile = presenter;
                return (false, new List<ConnectionProfileConfiguration>());
            }
            profiles.Add(profile);
        }
        return (true, profiles);
    }

    protected override void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs? e)
    {
        base.OnViewModelPropertyChanged(sender, e);

        // The redirect choices of the shown profile are rebuilt, as others may have changed.
        if (e?.PropertyName == nameof(ConnectionProfilesViewModel.SelectedProfile))
        {
            ViewModel.SelectedProfile?.OnSelect();
        }
    }

    private ConnectionProfilePresenter CreateProfilePresenter(ConnectionProfileConfiguration profile)
    {
        return new ConnectionProfilePresenter(_logger, profile, _integrationManager, _integrationContext, this,
            _availableTargets, this, _userWaitableTaskExecutor);
    }

    /// <summary>
    /// The licensed connectors and plugins, by display name.
    /// </summary>
    private IReadOnlyList<ConnectionTargetViewModel> GetAvailableTargets()
    {
        var targets = new List<ConnectionTargetViewModel>();
        targets.AddRange(_integrationManager.Connectors
            .Where(c => c.LicenseInfo.IsLicensed)
            .Select(c => new ConnectionTargetViewModel(c.Id, c.DisplayName, ConnectionTypes.Connector, ConnectionTargetStatus.Valid)));
        targets.AddRange(_integrationManager.Plugins
            .Where(p => p.IsLicensed)
            .Select(p => new ConnectionTargetViewModel(p.Id, p.DisplayName, ConnectionTypes.Plugin, ConnectionTargetStatus.Valid)));
        return targets.OrderBy(t => t.DisplayName, StringComparer.CurrentCultureIgnoreCase).ToList();
    }

    /// <summary>
    /// A new profile has no target yet and a name no other profile uses ("New Connection Profile",
    /// then "New Connection Profile 2" ...). It has no Uid until it is saved.
    /// </summary>
    private void AddProfile()
    {
        var name = NEW_PROFILE_NAME;
        for (var n = 2; ViewModel.Profiles.Any(p => string.Equals(p.Name, name, StringComparison.CurrentCultureIgnoreCase)); n++)
        {
            name = $"{NEW_PROFILE_NAME} {n}";
        }

        var presenter = CreateProfilePresenter(new ConnectionProfileConfiguration { Name = name, Type = ConnectionTypes.NotSet });
        ViewModel.Profiles.Add(presenter);
        ViewModel.SelectedProfile = presenter;
    }

    private void DeleteProfile()
    {
        var selected = ViewModel.SelectedProfile;
        if (selected == null)
            return;
        var index = ViewModel.Profiles.IndexOf(selected);
        ViewModel.Profiles.Remove(selected);
        ViewModel.SelectedProfile = ViewModel.Profiles.Count == 0 ? null : ViewModel.Profiles[Math.Min(index, ViewModel.Profiles.Count - 1)];
    }

    private async Task ManageTokensAsync()
    {
        try
        {
            await TokenManagerDialogView.ShowDialogAsync(_windowManager, _tokenRepository, _owner, _logger);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }
}
