/*
 * Turns a ContractClaimSearchOptions record into one search element for a contract claim search.
 * When the filter expression is enabled and non-empty, SearchParser parses its text and a
 * SearchElementMapper maps it onto ContractClaimSearchFields. The contract number and contract
 * system fields become StartsWith conditions, which are joined with the caller's LogicalOperator.
 * That group and the filter element are then joined with And, so a result must satisfy both.
 */
using PriraTor.Connectors.Shared.Search.Parsing;
using VelviNix.FinancialsApis.Search;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

internal sealed class ContractClaimSearchMapper
{
    /// <summary>
    /// Built once for each mapper instance; it uses ContractClaimSearchElementFieldMapper to turn
    /// the field names in a parsed filter expression into ContractClaimSearchFields values.
    /// </summary>
    private readonly SearchElementMapper<SearchFields.ContractClaimSearchFields> _searchElementMapper =
        new(new ContractClaimSearchElementFieldMapper());

    private readonly SearchParser _searchParser = new();

    /// <summary>The form the searches call: the filter expression is used.</summary>
    public ISearchElement<SearchFields.ContractClaimSearchFields> Map(ContractClaimSearchOptions search_params) => Map(search_params, true);
    /// <summary>
    /// Collects at most two parts, the mapped filter and the predefined group, and joins them with
    /// And. When use_filter_expression is false, FilterExpression is ignored even if it holds text.
    /// </summary>
    public ISearchElement<SearchFields.ContractClaimSearchFields> Map(ContractClaimSearchOptions search_params,
        bool use_filter_expression)
    {
        var searchParams = new List<ISearchElement<SearchFields.ContractClaimSearchFields>>();

        // Add filter expression if we are using it
        if (use_filter_expression && !string.IsNullOrEmpty(search_params.FilterExpression))
        {
            // Nothing here catches exceptions, so any exception from parsing or mapping the
            // expression reaches the caller.
            var parsedFilterExpression = _searchParser.Parse(search_params.FilterExpression);

            var filterSearchElement = _searchElementMapper.Map(parsedFilterExpression);

            searchParams.Add(filterSearchElement);
        }

        // Add predefined search fields if any are populated
        var predefinedSearchElements = MapPredefinedSearchFields(search_params);
        // A null group is left out rather than added to the list as an element.
        if (predefinedSearchElements is not null)
        {
            searchParams.Add(predefinedSearchElements);
        }

        return SearchBuilder.Reduce(
            LogicalOperators.And,
            searchParams.ToArray());
    }

    private static ISearchElement<SearchFields.ContractClaimSearchFields>? MapPredefinedSearchFields(
        ContractClaimSearchOptions search_params)
    {
        var searchParams = new List<ISearchElement<SearchFields.ContractClaimSearchFields>>();

        // Contract 
        if (!string.IsNullOrEmpty(search_params.ContractNumber))
        {
            // Prefix match: a ContractNumber of "AB1" matches "AB123" but not "XAB1".
            searchParams.Add(new SearchCondition<SearchFields.ContractClaimSearchFields>
            {
                Field = SearchFields.ContractClaimSearchFields.ContractNumber,
                Operator = SearchOperators.StartsWith,
                Value = search_params.ContractNumber!
            });
        }

        if (!string.IsNullOrEmpty(search_params.ContractSystem))
        {
            searchParams.Add(new SearchCondition<SearchFields.ContractClaimSearchFields>
            {
                Field = SearchFields.ContractClaimSearchFields.ContractSystem,
                Operator = SearchOperators.StartsWith,
                Value = search_params.ContractSystem!
            });
        }

        // LogicalOperator applies only inside this group. It decides whether number and system
        // must both match or whether either one is enough. It does not affect how the group joins
        // the filter.
        return SearchBuilder.Reduce(
            search_params.LogicalOperator,
            searchParams.ToArray());
    }
}
