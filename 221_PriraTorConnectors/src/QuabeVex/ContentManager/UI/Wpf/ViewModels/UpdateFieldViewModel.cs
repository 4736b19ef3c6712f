/*
 * Holds one row of the lists of fields to update after an import: a field name, its FieldDataTypes
 * type and a value kept as text. Setters only store and notify; no conversion happens here.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Import;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.QuabeVex.ContentManager.UI.Wpf.ViewModels
{
    internal class UpdateFieldViewModel : ObservableObject
    {
        private string _name;
        private FieldDataTypes _dataType;
        private string _value;

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public FieldDataTypes DataType
        {
            get => _dataType;
            set => SetValueProperty(ref _dataType, value);
        }

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }
    }
}
