/*
 * An immutable operator choice. Type is copied into the built SearchCondition, and Name and
 * Caption only label it.
 */
using PriraTor.Connectors.Shared.Search.Parsing;

namespace PriraTor.Connectors.Leap.UI.WPF.ViewModels
{
    internal class SearchOperator
    {
        public SearchOperator(string name, string caption, SearchConditionOperator type)
        {
            Name = name;
            Caption = caption;
            Type = type;
        }

        public string Caption { get; }
        public string Name { get;}
        public SearchConditionOperator Type { get; }
    }
}
