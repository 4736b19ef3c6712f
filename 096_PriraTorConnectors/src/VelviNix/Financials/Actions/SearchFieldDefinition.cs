using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;

namespace PriraTor.Connectors.VelviNix.Financials.Actions;

/// <summary>
/// Reformats an entered search value before searching. The result may be null, and a definition's
/// Formatter defaults to null, so callers must handle both cases.
/// </summary>
public delegate string? SearchFieldValueFormatterDelegate(string input);

/// <summary>
///     Used to define fields that you are using for searching.
///     This is primarly for search fields in which the value to search on and the corresponding
///     T1 / API search field names might be different.
/// </summary>
public record SearchFieldDefinition<TSearchField>(
    string                               Id,
    string                               DisplayName,
    IReadOnlyList<FilterOperators>       Operators,
    TSearchField                         Field,
    string                               DefaultValue = "",
    SearchFieldValueFormatterDelegate? Formatter    = null)
{

}
