/*
 * Wraps one discovery profile configuration with a bindable selection flag and display name, so
 * that a list of these rows can back a dialog where profiles are ticked for import or export.
 */
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Kfis.UI.Wpf.DiscoveryProfilesImportExport
{
    internal class DiscoveryProfileViewModel : ObservableObject
    {
        private bool _selected;
        public bool Selected
        {
            get => _selected;
            set => SetValueProperty(ref _selected, value);
        }

        private string _name = string.Empty;
        public string Name 
        { 
            get => _name; 
            set => SetProperty(ref _name, value);
        }

        public DiscoveryProfileConfiguration Profile { get; set; }
    }
}
