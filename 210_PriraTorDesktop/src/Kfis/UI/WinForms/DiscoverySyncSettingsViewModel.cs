/*
 * Holds bindable discovery sync settings: whether to sync to the authority server, the available
 * profile sets, and the saved and selected sets. Each setter raises change notification through
 * the base class.
 */
using PriraTor.UI.Wpf.Framework;

using System.Collections.Generic;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal class DiscoverySyncSettingsViewModel : ObservableObject
{
    private bool _syncToAuthorityServer;
    private List<DiscoveryProfileSetReferenceViewModel> _profileSets = [];
    private DiscoveryProfileSetReferenceViewModel _savedProfileSet;
    /// <summary>
    /// Starts on the shared (none) option. _savedProfileSet has no initializer and stays null until
    /// it is assigned.
    /// </summary>
    private DiscoveryProfileSetReferenceViewModel _selectedProfileSet = DiscoveryProfileSetReferenceViewModel.NoneOption;

    public bool SyncToAuthorityServer
    {
        get => _syncToAuthorityServer;
        set => SetValueProperty(ref _syncToAuthorityServer, value);
    }

    public List<DiscoveryProfileSetReferenceViewModel> ProfileSets
    {
        get => _profileSets;
        // Notification comes only from replacing the whole list; adding to or removing from the
        // List raises nothing here.
        set => SetProperty(ref _profileSets, value);
    }

    public DiscoveryProfileSetReferenceViewModel SavedProfileSet
    {
        get => _savedProfileSet;
        set => SetProperty(ref _savedProfileSet, value);
    }

    public DiscoveryProfileSetReferenceViewModel SelectedProfileSet
    {
        get => _selectedProfileSet;
        set => SetProperty(ref _selectedProfileSet, value);
    }
}
