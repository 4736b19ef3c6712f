/*
 * Wraps one editable string so a list of text entries can be bound item by item, with Value
 * changes going through the base class's SetProperty.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings
{
    public sealed class TextItemViewModel : ObservableObject
    {
        private string _value = string.Empty;

        public TextItemViewModel() { }

        public TextItemViewModel(string value) => _value = value;

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }
    }
}
