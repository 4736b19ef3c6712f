/*
 * Bindable row for one instance in the selector list. Number, name and editing flag go through
 * ObservableObject setters, and the presenter supplies the Select and Edit commands.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.StartupAndExit.UI.Wpf.InstanceSelector
{
    internal class InstanceDetailsViewModel : ObservableObject
    {
        private int _instanceNumber;
        public int InstanceNumber { get => _instanceNumber; set => SetValueProperty(ref _instanceNumber, value); }

        private string _name = null!;
        public required string Name { get => _name; set => SetProperty(ref _name, value); }

        private bool _isEditing;
        public bool IsEditing { get => _isEditing; set => SetValueProperty(ref _isEditing, value); }

        public required IDelegateCommand Select { get; set; }
        public required IDelegateCommand Edit { get; set; }
    }
}
