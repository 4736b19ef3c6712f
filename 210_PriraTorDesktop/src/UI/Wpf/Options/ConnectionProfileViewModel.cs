/*
 * Holds the editable state of one connection profile for binding on the options screen. Each
 * reference-typed property stores through the base class's SetProperty, and each bool property
 * through SetValueProperty. Nothing here validates the properties or ties them together.
 * HasValidTarget, HasError and ErrorMessage carry whatever the presenter sets, and
 * SelectedTargetId is a plain string that is not checked against Targets.
 */
using System.Collections.Generic;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.RestSync.Api.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.Options;

/// <summary>
/// One connection profile on the options screen: its name, the target it connects to (or the
/// profile it redirects to) and that target's settings; <see cref="ConnectionProfilePresenter"/> fills it.
/// </summary>
internal class ConnectionProfileViewModel : ObservableObject
{
    private string _name = string.Empty;
    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    private bool _redirectToProfileEnabled;
    public bool RedirectToProfileEnabled
    {
        get => _redirectToProfileEnabled;
        set => SetValueProperty(ref _redirectToProfileEnabled, value);
    }

    /// <summary>
    /// Changing this list in place bypasses the setter, and only assigning a new list goes through
    /// SetProperty. The same holds for OtherConnectionProfiles.
    /// </summary>
    private List<ConnectionTargetViewModel> _targets = new();
    public List<ConnectionTargetViewModel> Targets
    {
        get => _targets;
        set => SetProperty(ref _targets, value);
    }

    private string? _selectedTargetId;
    public string? SelectedTargetId
    {
        get => _selectedTargetId;
        set => SetProperty(ref _selectedTargetId, value);
    }

    private bool _hasValidTarget;
    public bool HasValidTarget
    {
        get => _hasValidTarget;
        set => SetValueProperty(ref _hasValidTarget, value);
    }

    private bool _hasError;
    public bool HasError
    {
        get => _hasError;
        set => SetValueProperty(ref _hasError, value);
    }

    /// <summary>
    /// Starts empty rather than null, so a binding shows nothing until an error text is assigned.
    /// </summary>
    private string _errorMessage = string.Empty;
    public string ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value);
    }

    /// <summary>
    /// Starts as an empty list rather than null, so bindings can enumerate it before the presenter
    /// assigns a target's settings.
    /// </summary>
    private IReadOnlyList<IntegrationSettingViewModel> _connectionSettings = new List<IntegrationSettingViewModel>();
    public IReadOnlyList<IntegrationSettingViewModel> ConnectionSettings
    {
        get => _connectionSettings;
        set => SetProperty(ref _connectionSettings, value);
    }

    private bool _resetTokenOnStartup;
    public bool ResetTokenOnStartup
    {
        get => _resetTokenOnStartup;
        set => SetValueProperty(ref _resetTokenOnStartup, value);
    }

    private List<ConnectionProfileReferenceModel> _otherConnectionProfiles = new();
    public List<ConnectionProfileReferenceModel> OtherConnectionProfiles
    {
        get => _otherConnectionProfiles;
        set => SetProperty(ref _otherConnectionProfiles, value);
    }

    /// <summary>
    /// Null means no profile is chosen. Nothing here sets or clears it when
    /// RedirectToProfileEnabled changes, so the two values are set independently.
    /// </summary>
    private ConnectionProfileReferenceModel? _redirectToProfile;
    public ConnectionProfileReferenceModel? RedirectToProfile
    {
        get => _redirectToProfile;
        set => SetProperty(ref _redirectToProfile, value);
    }

}
