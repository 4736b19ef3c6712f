/*
 * Builds one search element over goods receipt fields from GoodsReceiptSearchOptions. Purchase
 * order number, purchasing system and the two references become Equal conditions when neither null
 * nor empty, and the receipt total becomes one when it has a value. All conditions go, in source
 * order, to SearchBuilder.Reduce with the options' LogicalOperator.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Shared.Search.Parsing;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

public class GoodsReceiptSearchMapper {
    public ISearchElement<GoodsReceiptSearchFields> Map(GoodsReceiptSearchOptions search_params) {
        List<ISearchElement<GoodsReceiptSearchFields>> search_elements =  new();

        if (!string.IsNullOrEmpty(search_params.PurchaseOrderNumber)) {
            search_elements.Add(new SearchCondition<GoodsReceiptSearchFields>() {
                Field = GoodsReceiptSearchFields.PurchaseOrderNumber,
                Operator = SearchOperators.Equal,
                Value = search_params.PurchaseOrderNumber
            });
        }

        // PurchasingSystem maps onto the System field, not a field of its own name.
        if (!string.IsNullOrEmpty(search_params.PurchasingSystem)) {
            search_elements.Add(new SearchCondition<GoodsReceiptSearchFields>() {
                Field = GoodsReceiptSearchFields.System,
                Operator = SearchOperators.Equal,
                Value = search_params.PurchasingSystem
            });
        }

        // The nullable decimal is tested with HasValue, so a total of 0 is still searched; only
        // null skips it.
        if (search_params.TotalReceiptIncludingBaseAmount.HasValue) {
            // The decimal is formatted with the invariant culture, so 1234.5 becomes "1234.5" on
            // any machine, never "1234,5". Its scale is kept, so 1234.50 becomes "1234.50".
            search_elements.Add(new SearchCondition<GoodsReceiptSearchFields>() {
                Field = GoodsReceiptSearchFields.TotalReceiptIncludingBaseAmount,
                Operator = SearchOperators.Equal,
                Value = search_params.TotalReceiptIncludingBaseAmount.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)
            });
        }

        if (!string.IsNullOrEmpty(search_params.Reference1)) {
            search_elements.Add(new SearchCondition<GoodsReceiptSearchFields>() {
                Field = GoodsReceiptSearchFields.Reference1,
                Operator = SearchOperators.Equal,
                Value = search_params.Reference1
            });
        }

        if (!string.IsNullOrEmpty(search_params.Reference2)) {
            search_elements.Add(new SearchCondition<GoodsReceiptSearchFields>() {
                Field = GoodsReceiptSearchFields.Reference2,
                Operator = SearchOperators.Equal,
                Value = search_params.Reference2
            });
        }

        return SearchBuilder.Reduce(search_params.LogicalOperator, search_elements.ToArray());
    }
}
