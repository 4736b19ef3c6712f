/*
 * A selectable reference to a discovery profile set whose DisplayName is derived from Name and
 * NotFound. Changing either through its setter rebuilds DisplayName, and both setters ignore
 * unchanged values. NoneOption is one shared "(none)" entry.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Kfis.UI.WinForms.ViewModels
{
    internal class DiscoveryProfileSetReferenceViewModel : ObservableObject
    {
        public DiscoveryProfileSetReferenceViewModel(string name, string uid, bool not_found = false)
        {
            Name = name;
            Uid = uid;
            // The Name setter has already set DisplayName. NotFound is set after it so a true flag
            // rebuilds the text: "Alpha" with not_found true gives "Alpha (not found)".
            DisplayName = Name;
            NotFound = not_found;
        }

        private string _name = default!;
        public string Name
        {
            get => _name;
            set
            {
                if (value == _name)
                    return;

                SetProperty(ref _name, value);
                UpdateDisplayName();
            }
        }

        public string Uid { get; }

        private string _displayName = default!;
        public string DisplayName
        {
            get => _displayName;
            private set => SetProperty(ref _displayName, value);
        }

        private bool _notFound;
        public bool NotFound
        {
            get => _notFound;
            set
            {
                if (value == _notFound)
                    return;

                SetValueProperty(ref _notFound, value);
                UpdateDisplayName();
            }
        }

        private void UpdateDisplayName()
        {
            DisplayName = NotFound ? $"{Name} (not found)" : Name;
        }

        public static DiscoveryProfileSetReferenceViewModel NoneOption { get; } =
            new DiscoveryProfileSetReferenceViewModel("(none)", null, false);
    }
}
