/*
 * An immutable name, caption and data type for one searchable field; DataType selects the operator
 * list offered.
 */
using PriraTor.Connectors.Leap.Common.Search;

namespace PriraTor.Connectors.Leap.UI.WPF.ViewModels
{
    internal class SearchField
    {
        public SearchField(string name, string caption, FieldDataTypes type)
        {
            Name = name;
            Caption = caption;
            DataType = type;
        }

        public string Caption { get; }
        public string Name { get; }
        public FieldDataTypes DataType { get; }
    }
}
