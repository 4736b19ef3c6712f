/*
 * Holds the bindable state of a dialog that picks discovery profiles from a file: the window title
 * and action label, the chosen file path, the candidate rows and the commands that the buttons
 * invoke. SelectedProfiles is worked out again on each read from the rows' Selected flags, so it
 * keeps no state of its own.
 */
using PriraTor.UI.Wpf.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PriraTor.Desktop.Kfis.UI.Wpf.DiscoveryProfilesImportExport
{
    internal class DiscoveryProfilesImportExportViewModel : ObservableObject
    {
        private string _windowTitle = string.Empty;
        public string WindowTitle
        {
            get => _windowTitle;
            set => SetProperty(ref _windowTitle, value);
        }

        private string _actionName = string.Empty;
        public string ActionName
        {
            get => _actionName;
            set => SetProperty(ref _actionName, value);
        }

        private string _filePath = string.Empty;
        public string FilePath
        {
            get => _filePath;
            set => SetProperty(ref _filePath, value);
        }

        /// <summary>
        /// Because notification goes through SetProperty on the reference, the view sees a change
        /// only when a new list is assigned, not when items are added to this one.
        /// </summary>
        private List<DiscoveryProfileViewModel> _availableProfiles = new List<DiscoveryProfileViewModel>();
        public List<DiscoveryProfileViewModel> AvailableProfiles
        {
            get => _availableProfiles;
            set => SetProperty(ref _availableProfiles, value);
        }

        /// <summary>
        /// Builds a new list on every read, keeping the order of AvailableProfiles. For example,
        /// rows A (selected), B and C (selected) give [A.Profile, C.Profile], and no rows give an
        /// empty list.
        /// </summary>
        public List<PriraTor.Configuration.Models.DiscoveryProfileConfiguration> SelectedProfiles
            => AvailableProfiles.Where(p => p.Selected).Select(p => p.Profile).ToList();

        public IDelegateCommand SelectFileCommand { get; set; }
        public IDelegateCommand SelectAllCommand { get; set; }
        public IDelegateCommand UnselectAllCommand { get; set; }

        public IDelegateCommand ImportExportCommand { get; set; }
        public IDelegateCommand CancelCommand { get; set; }

    }
}
