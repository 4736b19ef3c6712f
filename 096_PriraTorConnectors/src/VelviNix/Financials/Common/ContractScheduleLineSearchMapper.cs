/*
 * Turns contract schedule line search options into a single search element. An optional parsed
 * filter expression and the group of predefined field conditions each become one entry in a list,
 * and SearchBuilder.Reduce joins that list with And. The predefined fields are first reduced among
 * themselves with the options' LogicalOperator. For example, ContractNumber "C1" and Status "Open"
 * with Or give (C1 Or Open), which is then And-ed with the filter.
 */
using PriraTor.Connectors.Shared.Search.Parsing;
using VelviNix.FinancialsApis.Search;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

/// <summary>
/// Builds one search element for contract schedule lines: the filter expression (when used) and the predefined
/// fields, joined with And; LogicalOperator combines the predefined fields with each other.
/// </summary>
internal sealed class ContractScheduleLineSearchMapper
{
    private readonly SearchElementMapper<SearchFields.ContractScheduleLineSearchFields> _searchElementMapper = new(new ContractScheduleLineSearchElementFieldMapper());
    private readonly SearchParser _searchParser = new();

    public ISearchElement<SearchFields.ContractScheduleLineSearchFields>? Map(ContractScheduleLineSearchOptions search_params, bool use_filter_expression)
    {
        var search_elements = new List<ISearchElement<SearchFields.ContractScheduleLineSearchFields>>();
        // The filter is used only when the caller asks for it and its text is non-empty, so a null
        // or empty expression is never parsed.
        if (use_filter_expression && !string.IsNullOrEmpty(search_params.FilterExpression))
        {
            search_elements.Add(_searchElementMapper.Map(_searchParser.Parse(search_params.FilterExpression)));
        }

        // Each Condition call yields zero or one element, so SelectMany keeps only the fields that
        // have a value, in this fixed order. Blank here means null or empty: a value of spaces
        // still becomes an Equals condition.
        var predefined = SearchBuilder.Reduce(search_params.LogicalOperator, new[]
            {
                Condition(SearchFields.ContractScheduleLineSearchFields.ContractSystem, search_params.ContractSystem),
                Condition(SearchFields.ContractScheduleLineSearchFields.ContractNumber, search_params.ContractNumber),
                Condition(SearchFields.ContractScheduleLineSearchFields.ContractScheduleNumber, search_params.ContractScheduleNumber),
                Condition(SearchFields.ContractScheduleLineSearchFields.ContractScheduleLineNumber, search_params.ContractScheduleLineNumber),
                Condition(SearchFields.ContractScheduleLineSearchFields.Description, search_params.Description),
                Condition(SearchFields.ContractScheduleLineSearchFields.Reference, search_params.Reference),
                Condition(SearchFields.ContractScheduleLineSearchFields.Status, search_params.Status),
                Condition(SearchFields.ContractScheduleLineSearchFields.InvoiceAmountInclusive, search_params.InvoiceAmountInclusive),
            }.SelectMany(condition => condition).ToArray());
        // If Reduce gives null for the predefined group, the group is left out of the list.
        if (predefined is not null)
        {
            search_elements.Add(predefined);
        }

        // With one entry in the list there is nothing for And to join. With no entries, the
        // nullable result passes on whatever Reduce returns for an empty list.
        return SearchBuilder.Reduce(LogicalOperators.And, search_elements.ToArray());
    }

    /// <summary>An exact match on the field, or none for a blank value.</summary>
    private static ISearchElement<SearchFields.ContractScheduleLineSearchFields>[] Condition(SearchFields.ContractScheduleLineSearchFields field, string? value) =>
        string.IsNullOrEmpty(value) ? [] : [new SearchCondition<SearchFields.ContractScheduleLineSearchFields> { Field = field, Operator = SearchOperators.Equals, Value = value }];
}
