/*
 * Holds the bindable state of the Search and Redact window: colour and page choices, the profile
 * list view, current and temporary profiles, connector actions, search results, busy and admin
 * flags, and the close, redact and save commands. State properties raise change notification
 * through ObservableObject's SetProperty or SetValueProperty. The commands are plain
 * auto-properties assigned by whoever builds the view model.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.SearchAndRedact;

internal class SearchAndRedactViewModel : ObservableObject
{
    /// <summary>
    /// Both lists start as empty arrays rather than null, so bindings can enumerate them before
    /// anything is assigned.
    /// </summary>
    private IEnumerable<SearchAndRedactColourItem> _availableColours = Array.Empty<SearchAndRedactColourItem>();
    private IEnumerable<SearchAndRedactPageItem> _availablePages = Array.Empty<SearchAndRedactPageItem>();

    private bool _isAdminMode;
    private bool _pagesColumnVisible;
    private bool _isBusy;

    /// <summary>
    /// Typed as object, so it can hold whatever item the bound profile list selects. CurrentProfile
    /// and TemporaryProfile hold typed profile view models.
    /// </summary>
    private object? _selectedProfile;
    private SearchAndRedactProfileViewModel? _temporaryProfile;
    private SearchAndRedactProfileViewModel? _currentProfile;
    /// <summary>
    /// A collection view rather than a plain list, so a bound control can present the profiles
    /// through that view.
    /// </summary>
    private ICollectionView? _searchProfiles;
    private ObservableCollection<ConnectorActionItem>? _connectorActions;
    private ObservableCollection<string>? _searchResults;

    public bool IsAdminMode
    {
        get => _isAdminMode;
        set => SetValueProperty(ref _isAdminMode, value);
    }

    public IEnumerable<SearchAndRedactColourItem> AvailableColours
    {
        get => _availableColours;
        set => SetProperty(ref _availableColours, value);
    }

    public IEnumerable<SearchAndRedactPageItem> AvailablePages
    {
        get => _availablePages;
        set => SetProperty(ref _availablePages, value);
    }

    public ObservableCollection<ConnectorActionItem>? ConnectorActions
    {
        get => _connectorActions;
        set => SetProperty(ref _connectorActions, value);
    }

    public object? SelectedProfile
    {
        get => _selectedProfile;
        set => SetProperty(ref _selectedProfile, value);
    }

    public SearchAndRedactProfileViewModel? TemporaryProfile
    {
        get => _temporaryProfile;
        set => SetProperty(ref _temporaryProfile, value);
    }

    public SearchAndRedactProfileViewModel? CurrentProfile
    {
        get => _currentProfile;
        set => SetProperty(ref _currentProfile, value);
    }

    public ICollectionView? SearchProfiles
    {
        get => _searchProfiles;
        set => SetProperty(ref _searchProfiles, value);
    }

    public ObservableCollection<string>? SearchResults
    {
        get => _searchResults;
        set => SetProperty(ref _searchResults, value);
    }

    public bool PagesColumnVisible
    {
        get => _pagesColumnVisible;
        set => SetValueProperty(ref _pagesColumnVisible, value);
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => SetValueProperty(ref _isBusy, value);
    }

    /// <summary>
    /// The commands raise no change notification, so a binding only sees a value assigned before it
    /// reads the property.
    /// </summary>
    public ICommand? Close { get; set; }
    public ICommand? Redact { get; set; }
    public ICommand? Save { get; set; }

    public SearchAndRedactViewModel()
    {
    }
}
