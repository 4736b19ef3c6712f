/*
 * Turns a ContractSearchOptions into one search element over contract fields. Map optionally
 * parses the free-text FilterExpression through the parser and the field mapper, asks
 * MapPredefinedSearchFields for Equal conditions on contract number, system and status, and passes
 * both pieces to SearchBuilder.Reduce under And. The predefined conditions are reduced among
 * themselves with the options' own LogicalOperator. For example, filter F plus number A and status
 * X under Or gives And(F, Or(number = A, status = X)).
 */
using System.Collections.Generic;
using PriraTor.Connectors.Shared.Search.Parsing;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

public class ContractSearchMapper {
    public ISearchElement<ContractSearchFields> Map(ContractSearchOptions search_params, bool use_filter_expression) {
        List<ISearchElement<ContractSearchFields>> searchElements = new();

        // The filter is parsed only when the caller asks for it and the text is neither null nor
        // empty; otherwise only the predefined fields contribute.
        if (use_filter_expression && !string.IsNullOrEmpty(search_params.FilterExpression)){
            ISearchElement searchElement = _searchParser.Parse(search_params.FilterExpression);
            ISearchElement<ContractSearchFields>? filterExpressionSearchElement = _searchElementMapper.Map(searchElement);
            searchElements.Add(filterExpressionSearchElement!);
        }

        ISearchElement<ContractSearchFields>? predefinedSearchElement = MapPredefinedSearchFields(search_params);
        if (predefinedSearchElement != null) {
            searchElements.Add(predefinedSearchElement);
        }

        return SearchBuilder.Reduce(LogicalOperators.And, searchElements.ToArray());
    }

    /// <summary>
    /// Conditions are added in the fixed order number, system, status. A null or empty value skips
    /// its condition, but a whitespace-only string is still matched as given.
    /// </summary>
    private static ISearchElement<ContractSearchFields>? MapPredefinedSearchFields(ContractSearchOptions search_params) {
        List<ISearchElement<ContractSearchFields>> search_elements =  new();

        if (!string.IsNullOrEmpty(search_params.ContractNumber)) {
            search_elements.Add(new SearchCondition<ContractSearchFields>() {
                Field = ContractSearchFields.ContractNumber,
                Operator = SearchOperators.Equal,
                Value = search_params.ContractNumber
            });
        }

        if (!string.IsNullOrEmpty(search_params.ContractSystem)) {
            search_elements.Add(new SearchCondition<ContractSearchFields>() {
                Field = ContractSearchFields.System,
                Operator = SearchOperators.Equal,
                Value = search_params.ContractSystem
            });
        }

        if (!string.IsNullOrEmpty(search_params.StatusCode)) {
            search_elements.Add(new SearchCondition<ContractSearchFields>() {
                Field = ContractSearchFields.Status,
                Operator = SearchOperators.Equal,
                Value = search_params.StatusCode
            });
        }

        return SearchBuilder.Reduce(search_params.LogicalOperator, search_elements.ToArray());
    }

    /// <summary>
    /// Both helpers are created once per mapper instance and reused by every Map call that parses a
    /// filter.
    /// </summary>
    readonly SearchElementMapper<ContractSearchFields> _searchElementMapper = new(new ContractSearchElementFieldMapper());
    readonly SearchParser _searchParser = new();
}
