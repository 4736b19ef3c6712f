/*
 * Pairs a searchable field's public id, label and allowed operators with its backing search field,
 * default value and optional value formatter.
 */
using PriraTor.Connectors.Sdk.Service.Actions.Search;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions;

public record SearchFieldDefinition<TSearchField>(
    string Id,
    string DisplayName,
    IReadOnlyList<FilterOperators> Operators,
    TSearchField Field,
    string DefaultValue = "",
    SearchFieldValueFormatterDelegate? Formatter = null);
