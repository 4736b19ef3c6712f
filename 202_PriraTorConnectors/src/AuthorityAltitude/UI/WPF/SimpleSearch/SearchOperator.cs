/*
 * Immutable description of one search operator: its name, the caption shown to the user and its
 * SearchOperatorTypes value.
 */
namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch
{
    class SearchOperator
    {
        public SearchOperator(string name, string caption, SearchOperatorTypes type)
        {
            Name = name;
            Caption = caption;
            Type = type;
        }

        public string Caption { get; }
        public string Name { get; }
        public SearchOperatorTypes Type { get; }
    }
}
