/*
 * Shared operator sets that search-field definitions pick from, limiting which comparisons a field
 * accepts, from equality alone up to four text matches.
 */
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;

namespace PriraTor.Connectors.VelviNix.Financials.Actions;

internal static class SearchFieldOperators
{
    public static IReadOnlyList<FilterOperators> ContainsOnly { get; } = new[]
    {
        FilterOperators.Contains,
    };

    public static IReadOnlyList<FilterOperators> EqualsOnly { get; } = new[]
    {
        FilterOperators.Equals,
    };

    public static IReadOnlyList<FilterOperators> TextOperators { get; } = new[]
    {
        FilterOperators.Contains,
        FilterOperators.Equals,
        FilterOperators.EndsWith,
        FilterOperators.StartsWith,
    };
}
