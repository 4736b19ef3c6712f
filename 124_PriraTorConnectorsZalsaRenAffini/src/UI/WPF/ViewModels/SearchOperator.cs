/*
 * Holds an operator's name, caption and SearchOperatorTypes value, none of which change after
 * construction. SearchWindowViewModel exposes a list of these and the selected one.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels
{
    internal class SearchOperator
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
