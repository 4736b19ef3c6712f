/*
 * Holds one editable search variable row of the bulk import editor: its name, data type, value,
 * optional minimum and maximum, modifiers named for before and after the search, and a flag to
 * save it on completion. Minimum, Maximum and Value are kept as strings whatever the DataType. No
 * parsing, range check or comparison of Minimum against Maximum happens here. Each setter only
 * stores the value and raises change notification through ObservableObject.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Import;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.QuabeVex.ContentManager.UI.Wpf.ViewModels
{
    internal class SearchVariableViewModel : ObservableObject
    {
        private string _name;
        private VariableDataTypes _dataType;
        private string _value;
        private string _minimum;
        private string _maximum;
        private string _beforeSearchModifier;
        private string _afterSearchModifier;
        private bool _saveOnCompletion;

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public VariableDataTypes DataType
        {
            get => _dataType;
            set => SetValueProperty(ref _dataType, value);
        }

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public string Minimum
        {
            get => _minimum;
            set => SetProperty(ref _minimum, value);
        }

        public string Maximum
        {
            get => _maximum;
            set => SetProperty(ref _maximum, value);
        }

        public string BeforeSearchModifier
        {
            get => _beforeSearchModifier;
            set => SetProperty(ref _beforeSearchModifier, value);
        }

        public string AfterSearchModifier
        {
            get => _afterSearchModifier;
            set => SetProperty(ref _afterSearchModifier, value);
        }

        public bool SaveOnCompletion
        {
            get => _saveOnCompletion;
            set => SetValueProperty(ref _saveOnCompletion, value);
        }
    }
}
