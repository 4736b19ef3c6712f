/*
 * Fixed, shared operator lists that search field definitions pick from to declare which
 * comparisons a field accepts.
 */
using PriraTor.Connectors.Sdk.Service.Actions.Search;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions;

internal static class SearchFieldOperators
{
    public static IReadOnlyList<FilterOperators> ContainsOnly { get; } = [
        FilterOperators.Contains
    ];

    public static IReadOnlyList<FilterOperators> EqualsOnly { get; } = [
        FilterOperators.EqualTo
    ];

    /// <summary>
    /// Suits text fields that allow equality, inequality, and containment, prefix or suffix
    /// matching.
    /// </summary>
    public static IReadOnlyList<FilterOperators> TextOperators { get; } = [
        FilterOperators.Contains,
        FilterOperators.EqualTo,
        FilterOperators.NotEqualTo,
        FilterOperators.StartsWith,
        FilterOperators.EndsWith
    ];
}
