/*
 * Builds one search element over goods receipt CI fields from GoodsReceiptCISearchOptions. Each of
 * purchase order number, location code, total receipt amount and back order number that is neither
 * null nor empty becomes an Equal condition, in that order. The list then goes to
 * SearchBuilder.Reduce with the options' LogicalOperator.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Shared.Search.Parsing;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

public class GoodsReceiptCISearchMapper {
    public ISearchElement<GoodsReceiptCISearchFields> Map(GoodsReceiptCISearchOptions search_params) {
        List<ISearchElement<GoodsReceiptCISearchFields>> search_elements =  new();

        if (!string.IsNullOrEmpty(search_params.PurchaseOrderNumber)) {
            search_elements.Add(new SearchCondition<GoodsReceiptCISearchFields>() {
                Field = GoodsReceiptCISearchFields.PurchaseOrderNumber,
                Operator = SearchOperators.Equal,
                Value = search_params.PurchaseOrderNumber
            });
        }

        if (!string.IsNullOrEmpty(search_params.LocationCode)) {
            search_elements.Add(new SearchCondition<GoodsReceiptCISearchFields>() {
                Field = GoodsReceiptCISearchFields.LocationCode,
                Operator = SearchOperators.Equal,
                Value = search_params.LocationCode
            });
        }

        // TotalReceiptAmount is a string here, so it is sent exactly as given, with no number
        // parsing or culture formatting; "10.50" and "10.5" stay distinct values.
        if (!string.IsNullOrEmpty(search_params.TotalReceiptAmount)) {
            search_elements.Add(new SearchCondition<GoodsReceiptCISearchFields>() {
                Field = GoodsReceiptCISearchFields.TotalReceiptAmount,
                Operator = SearchOperators.Equal,
                Value = search_params.TotalReceiptAmount
            });
        }

        if (!string.IsNullOrEmpty(search_params.BackOrderNumber)) {
            search_elements.Add(new SearchCondition<GoodsReceiptCISearchFields>() {
                Field = GoodsReceiptCISearchFields.BackOrderNumber,
                Operator = SearchOperators.Equal,
                Value = search_params.BackOrderNumber
            });
        }

        // The same operator joins every condition, so an And over two filled fields needs both to
        // match.
        return SearchBuilder.Reduce(search_params.LogicalOperator, search_elements.ToArray());
    }
}
