/*
 * One named column value of a previewed record; Value is typed object, so any column value can be
 * held without conversion.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Odbc.UI.ViewModels
{
    internal class BulkImportSearchResultField :
        ObservableObject
    {
        private string _name;
        private object _value;

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public object Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }
    }
}
