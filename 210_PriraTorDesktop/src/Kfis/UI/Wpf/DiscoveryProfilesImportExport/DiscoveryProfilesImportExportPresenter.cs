using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Kfis.UI.Wpf.DiscoveryProfilesImportExport
{
    /// <summary>
    /// Shared half of the discovery profile import and export dialogs: the commands, the profile
    /// list with its ticks, and the file path. The direction supplies the file choice, what a new
    /// path loads and the import/export itself; it attaches the view model events when set up.
    /// </summary>
    internal abstract class DiscoveryProfilesImportExportPresenter : PresenterBaseDeprecated<DiscoveryProfilesImportExportViewModel, Window>
    {
        protected DiscoveryProfilesImportExportPresenter()
        {
            ViewModel = new DiscoveryProfilesImportExportViewModel
            {
                SelectFileCommand = new DelegateCommand(SelectFile),
                SelectAllCommand = new DelegateCommand(() => SetAllSelected(true)),
                UnselectAllCommand = new DelegateCommand(() => SetAllSelected(false)),
                ImportExportCommand = new DelegateCommand(ImportExport),
                CancelCommand = new DelegateCommand(() => View.DialogResult = false),
            };
        }

        protected abstract void SelectFile();

        protected abstract void ImportExport();

        protected virtual void OnFilePathChanged()
        {
        }

        /// <summary>
        /// Shows the profiles, all ticked, in name order.
        /// </summary>
        protected void LoadProfilesIntoView(IEnumerable<DiscoveryProfileConfiguration>? profiles)
        {
            ViewModel.AvailableProfiles = (profiles ?? Enumerable.Empty<DiscoveryProfileConfiguration>())
                .OrderBy(p => p.Name)
                .Select(p => new DiscoveryProfileViewModel { Name = p.Name, Profile = p, Selected = true })
                .ToList();
        }

        protected override void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs? e)
        {
            base.OnViewModelPropertyChanged(sender, e);
            if (e?.PropertyName == nameof(DiscoveryProfilesImportExportViewModel.FilePath))
            {
                OnFilePathChanged();
            }
        }

        private void SetAllSelected(bool selected)
        {
            foreach (var profile in ViewModel.AvailableProfiles)
            {
                profile.Selected = selected;
            }
        }
    }
}
