using System.Collections.ObjectModel;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.Options;

/// <summary>
/// The connection profiles page of the options screen: the profiles being edited and the one
/// selected; the commands are set by <see cref="ConnectionProfilesPresenter"/>.
/// </summary>
internal class ConnectionProfilesViewModel : ObservableObject
{
    private ObservableCollection<ConnectionProfilePresenter> _profiles = new();
    public ObservableCollection<ConnectionProfilePresenter> Profiles
    {
        get => _profiles;
        set => SetProperty(ref _profiles, value);
    }

    private ConnectionProfilePresenter? _selectedProfile;
    public ConnectionProfilePresenter? SelectedProfile
    {
        get => _selectedProfile;
        set => SetProperty(ref _selectedProfile, value);
    }

    public IDelegateCommand AddProfileCommand { get; set; } = null!;
    public IDelegateCommand DeleteProfileCommand { get; set; } = null!;
    public IDelegateCommand ManageTokensCommand { get; set; } = null!;
}
