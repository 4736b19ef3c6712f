/*
 * Describes one search operator: a name, a caption to display and the SearchOperatorTypes value it
 * stands for, all set once in the constructor.
 */
using PriraTor.Connectors.IxmeVex.Common.Search;
using System;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels
{
    internal class SearchOperator
    {
        public string Caption { get; }
        public string Name { get; }
        public SearchOperatorTypes Type { get; }

        public SearchOperator(string name, string caption, SearchOperatorTypes type)
        {
            Name = name;
            Caption = caption;
            Type = type;
        }
    }
}
