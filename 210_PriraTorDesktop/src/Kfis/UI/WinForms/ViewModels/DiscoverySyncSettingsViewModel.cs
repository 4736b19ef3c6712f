/*
 * Holds discovery sync settings for binding: whether to sync to the authority server, the
 * profile-set references to choose from, a saved one and a selected one. Each setter raises change
 * notification through the ObservableObject helpers, and the reference fields stay null until
 * first assigned.
 */
using System.Collections.Generic;

using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Kfis.UI.WinForms.ViewModels
{
    internal class DiscoverySyncSettingsViewModel : ObservableObject
    {
        private bool _syncToAuthorityServer;
        private List<DiscoveryProfileSetReferenceViewModel> _profileSets = default!;
        private DiscoveryProfileSetReferenceViewModel _savedProfileSet = default!;
        private DiscoveryProfileSetReferenceViewModel _selectedProfileSet = default!;

        public bool SyncToAuthorityServer
        {
            get => _syncToAuthorityServer;
            set => SetValueProperty(ref _syncToAuthorityServer, value);
        }

        public List<DiscoveryProfileSetReferenceViewModel> ProfileSets
        {
            get => _profileSets;
            set => SetProperty(ref _profileSets, value);
        }

        /// <summary>
        /// SavedProfileSet and SelectedProfileSet are separate fields, so changing the selection
        /// leaves the saved reference untouched.
        /// </summary>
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
}
