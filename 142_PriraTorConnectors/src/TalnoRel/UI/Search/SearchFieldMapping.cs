/*
 * Pairs a search member path with a display name and its allowed operators, and turns that pair
 * into the search window's field model and column model.
 */
using PriraTor.Integrations.UI.Wpf.SearchWindow;
using System.Collections.Generic;

namespace PriraTor.Connectors.TalnoRel.UI.Search;

public record SearchFieldMapping(string MemberPath, string DisplayName, IReadOnlyList<SearchOperator> CompatibleOperators)
{
    /// <summary>
    /// The field Id is the member path itself.
    /// </summary>
    public SearchableField MakeSearchableField()
    {
        return new SearchableField
        {
            Id = MemberPath,
            DisplayName = DisplayName,
            CompatibleOperators = CompatibleOperators
        };
    }

    public ColumnName MakeColumnName()
    {
        return new ColumnName
        {
            Name = MemberPath,
            DisplayName = DisplayName
        };
    }
}
