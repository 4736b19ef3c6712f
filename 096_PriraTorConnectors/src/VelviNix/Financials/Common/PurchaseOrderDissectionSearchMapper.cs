/*
 * Turns purchase order dissection search options into one search element for the financials search
 * API. When the caller allows it and a filter expression is present, the expression is first
 * parsed by the shared parser into an untyped tree, then converted to dissection fields by the
 * element mapper. The fixed fields then become exact-match conditions, and both parts are joined
 * with AND. When neither part produces anything, the final reduce step yields null.
 */
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

using PriraTor.Connectors.Shared.Search.Parsing;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

internal sealed class PurchaseOrderDissectionSearchMapper
{
    /// <summary>
    /// Example: expression "x" plus OrderNumber "42" gives an AND grouping of two elements, while
    /// OrderNumber "42" alone is returned as that single condition.
    /// </summary>
    public ISearchElement<PurchaseOrderDissectionSearchFields> Map(PurchaseOrderDissectionSearchOptions search_params, bool use_filter_expression)
    {
        var list = new List<ISearchElement<PurchaseOrderDissectionSearchFields>>();

        // The flag is checked before the expression, so a present expression is ignored whenever
        // use_filter_expression is false.
        if (use_filter_expression && !string.IsNullOrEmpty(search_params.FilterExpression))
        {
            // Parsing yields the shared, field-agnostic element tree, which the next step must
            // convert before it fits the typed list.
            PriraTor.Connectors.Shared.Search.Parsing.ISearchElement filter_expression =
                _searchParser.Parse(search_params.FilterExpression);

            ISearchElement<PurchaseOrderDissectionSearchFields> filter_expression_search_element =
                _searchElementMapper.Map(filter_expression);

            list.Add(filter_expression_search_element);
        }

        // Returns null when none of the four fields holds text.
        var predefined_search_params = MapPredefinedSearchFields(search_params);

        // This keeps a null element out of the array passed to the reduce step.
        if (predefined_search_params != null)
        {
            list.Add(predefined_search_params);
        }

        // The filter part and the field part are always joined with AND, whatever operator the
        // options carry.
        return SearchBuilder.Reduce<PurchaseOrderDissectionSearchFields>(LogicalOperators.And, list.ToArray());
    }

    /// <summary>
    /// Each field that is neither null nor empty adds one Equal condition, and empty fields add
    /// nothing.
    /// </summary>
    private static ISearchElement<PurchaseOrderDissectionSearchFields>? MapPredefinedSearchFields(PurchaseOrderDissectionSearchOptions search_params)
    {
        var fields = new List<ISearchElement<PurchaseOrderDissectionSearchFields>>();

        if (!string.IsNullOrEmpty(search_params.OrderNumber))
        {
            fields.Add(new SearchCondition<PurchaseOrderDissectionSearchFields>
            {
                Field = PurchaseOrderDissectionSearchFields.OrderNumber,
                Operator = SearchOperators.Equal,
                Value = search_params.OrderNumber,
            });
        }

        if (!string.IsNullOrEmpty(search_params.PurchaseSystem))
        {
            fields.Add(new SearchCondition<PurchaseOrderDissectionSearchFields>
            {
                Field = PurchaseOrderDissectionSearchFields.PurchaseSystem,
                Operator = SearchOperators.Equal,
                Value = search_params.PurchaseSystem,
            });
        }

        if (!string.IsNullOrEmpty(search_params.AccountNumber))
        {
            fields.Add(new SearchCondition<PurchaseOrderDissectionSearchFields>
            {
                Field = PurchaseOrderDissectionSearchFields.AccountNumber,
                Operator = SearchOperators.Equal,
                Value = search_params.AccountNumber,
            });
        }

        if (!string.IsNullOrEmpty(search_params.LedgerCode))
        {
            fields.Add(new SearchCondition<PurchaseOrderDissectionSearchFields>
            {
                Field = PurchaseOrderDissectionSearchFields.LedgerCode,
                Operator = SearchOperators.Equal,
                Value = search_params.LedgerCode,
            });
        }

        // The options record fixes LogicalOperator to And, so the field conditions are always
        // joined with AND.
        return SearchBuilder.Reduce(search_params.LogicalOperator, fields.ToArray());
    }

    /// <summary>
    /// Both helpers are built once for each mapper instance and reused on every Map call.
    /// </summary>
    private readonly SearchElementMapper<PurchaseOrderDissectionSearchFields> _searchElementMapper =
        new(new PurchaseOrderDissectionSearchElementFieldMapper());

    private readonly SearchParser _searchParser = new();
}
