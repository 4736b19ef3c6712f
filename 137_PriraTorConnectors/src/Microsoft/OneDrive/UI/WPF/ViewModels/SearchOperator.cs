/*
 * Immutable record of an operator's Name, display Caption and SearchOperatorTypes value, all fixed
 * in the constructor.
 */
using System;
using PriraTor.Connectors.Microsoft.OneDrive.Common.Search;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI.WPF.ViewModels;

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
