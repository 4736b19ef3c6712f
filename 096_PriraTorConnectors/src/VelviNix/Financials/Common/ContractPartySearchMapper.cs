/*
 * Turns a ContractPartySearchOptions record into one search element for a contract party search.
 * When the filter expression is enabled and non-empty, its text is parsed and mapped onto
 * ContractPartySearchFields through ContractPartySearchElementFieldMapper. The contract number and
 * system become StartsWith conditions, joined with the caller's LogicalOperator. That group and
 * the filter are then joined with And.
 */
using PriraTor.Connectors.Shared.Search.Parsing;
using VelviNix.FinancialsApis.Search;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

internal sealed class ContractPartySearchMapper
{
    /// <summary>
    /// Created once for each mapper. It resolves filter-expression field names through
    /// ContractPartySearchElementFieldMapper, which throws for blank or unknown names.
    /// </summary>
    private readonly SearchElementMapper<SearchFields.ContractPartySearchFields> _searchElementMapper =
        new(new ContractPartySearchElementFieldMapper());

    private readonly SearchParser _searchParser = new();

    /// <summary>The form the searches call: the filter expression is used.</summary>
    public ISearchElement<SearchFields.ContractPartySearchFields> Map(ContractPartySearchOptions search_params) => Map(search_params, true);
    /// <summary>
    /// At most two parts are joined with And: the filter element and the predefined group. Passing
    /// false for use_filter_expression skips FilterExpression entirely.
    /// </summary>
    public ISearchElement<SearchFields.ContractPartySearchFields> Map(ContractPartySearchOptions search_params,
        bool use_filter_expression)
    {
        var searchParams = new List<ISearchElement<SearchFields.ContractPartySearchFields>>();

        // Add filter expression if we are using it
        if (use_filter_expression && !string.IsNullOrEmpty(search_params.FilterExpression))
        {
            // Exceptions from parsing, or from unknown field names during mapping, are not caught
            // and reach the caller.
            var parsedFilterExpression = _searchParser.Parse(search_params.FilterExpression);

            var filterSearchElement = _searchElementMapper.Map(parsedFilterExpression);

            searchParams.Add(filterSearchElement);
        }

        // Add predefined search fields if any are populated
        var predefinedSearchElements = MapPredefinedSearchFields(search_params);
        // When the group is null, only the filter element, if any, goes to Reduce.
        if (predefinedSearchElements is not null)
        {
            searchParams.Add(predefinedSearchElements);
        }

        return SearchBuilder.Reduce(
            LogicalOperators.And,
            searchParams.ToArray());
    }

    private static ISearchElement<SearchFields.ContractPartySearchFields>? MapPredefinedSearchFields(
        ContractPartySearchOptions search_params)
    {
        var searchParams = new List<ISearchElement<SearchFields.ContractPartySearchFields>>();

        // Contract 
        if (!string.IsNullOrEmpty(search_params.ContractNumber))
        {
            // Prefix match: a ContractNumber of "C10" matches "C100" and "C10A" but not "XC10".
            searchParams.Add(new SearchCondition<SearchFields.ContractPartySearchFields>
            {
                Field = SearchFields.ContractPartySearchFields.ContractNumber,
                Operator = SearchOperators.StartsWith,
                Value = search_params.ContractNumber!
            });
        }

        if (!string.IsNullOrEmpty(search_params.ContractSystem))
        {
            searchParams.Add(new SearchCondition<SearchFields.ContractPartySearchFields>
            {
                Field = SearchFields.ContractPartySearchFields.ContractSystem,
                Operator = SearchOperators.StartsWith,
                Value = search_params.ContractSystem!
            });
        }

        // The caller's LogicalOperator joins number and system only. The outer combination with
        // the filter is always And.
        return SearchBuilder.Reduce(
            search_params.LogicalOperator,
            searchParams.ToArray());
    }
}
