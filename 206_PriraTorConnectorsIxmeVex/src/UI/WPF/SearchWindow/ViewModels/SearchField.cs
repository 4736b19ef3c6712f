/*
 * Describes one searchable field: the name it is stored under, the caption shown for it and its
 * data type, all fixed at construction.
 */
using PriraTor.Connectors.IxmeVex.Common.Search;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels
{
    internal class SearchField
    {
        public string Caption { get; }
        public string Name { get; }
        public FieldDataTypes DataType { get; }

        public SearchField(string name, string caption, FieldDataTypes type)
        {
            Name = name;
            Caption = caption;
            DataType = type;
        }
    }
}
