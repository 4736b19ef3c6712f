using PriraTor.Connectors.Shared.Search.Parsing;
using VelviNix.FinancialsApis.Search;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

/// <summary>
/// Builds one search element for contract schedules: the filter expression (when used) and the predefined fields,
/// joined with And; LogicalOperator combines the predefined fields with each other.
/// </summary>
internal sealed class ContractScheduleSearchMapper
{
    private readonly SearchElementMapper<SearchFields.ContractScheduleSearchFields> _searchElementMapper = new(new ContractScheduleSearchElementFieldMapper());
    private readonly SearchParser _searchParser = new();

    public ISearchElement<SearchFields.ContractScheduleSearchFields>? Map(ContractScheduleSearchOptions search_params, bool use_filter_expression)
    {
        var search_elements = new List<ISearchElement<SearchFields.ContractScheduleSearchFields>>();
        if (use_filter_expression && !string.IsNullOrEmpty(search_params.FilterExpression))
        {
            search_elements.Add(_searchElementMapper.Map(_searchParser.Parse(search_params.FilterExpression)));
        }

        var predefined = SearchBuilder.Reduce(search_params.LogicalOperator, new[]
            {
                Condition(SearchFields.ContractScheduleSearchFields.ContractSystem, search_params.ContractSystem),
                Condition(SearchFields.ContractScheduleSearchFields.ContractNumber, search_params.ContractNumber),
            }.SelectMany(condition => condition).ToArray());
        if (predefined is not null)
        {
            search_elements.Add(predefined);
        }

        return SearchBuilder.Reduce(LogicalOperators.And, search_elements.ToArray());
    }

    /// <summary>An exact match on the field, or none for a blank value.</summary>
    private static ISearchElement<SearchFields.ContractScheduleSearchFields>[] Condition(SearchFields.ContractScheduleSearchFields field, string? value) =>
        string.IsNullOrEmpty(value) ? [] : [new SearchCondition<SearchFields.ContractScheduleSearchFields> { Field = field, Operator = SearchOperators.Equals, Value = value }];
}
