/*
 * Immutable description of one searchable field: the property name, the caption shown to the user
 * and the FieldDataTypes value of its input.
 */
namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch
{
    class SearchField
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
