/*
 * Maps a PurchaseOrderCISearchOptions record onto one search element over
 * PurchaseOrderCISearchFields. Each non-empty string filter becomes an equality condition. The
 * conditions are then combined through SearchBuilder.Reduce using the record's LogicalOperator.
 */
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Common
{
    public class PurchaseOrderCISearchMapper
    {
        /// <summary>
        /// Only five filters are examined, in this order: PO number, PO status, supplier account
        /// number, location code and Reference1. Null and empty values are skipped, but a value of
        /// only spaces is not empty and still becomes a condition. search_params must not be null.
        /// </summary>
        public global::VelviNix.FinancialsApis.Search.ISearchElement<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseOrderCISearchFields> Map(PurchaseOrderCISearchOptions search_params)
        {
            List<global::VelviNix.FinancialsApis.Search.ISearchElement<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseOrderCISearchFields>> conditions = [];

            if (!string.IsNullOrEmpty(search_params.PONumber))
            {
                conditions.Add(new global::VelviNix.FinancialsApis.Search.SearchCondition<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseOrderCISearchFields>()
                {
                    Field = global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseOrderCISearchFields.PONumber,
                    Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                    Value = search_params.PONumber,
                });
            }


            // Status is compared with Equals as a raw string, so the text must match the status
            // value the search API expects; no name mapping happens here.
            if (!string.IsNullOrEmpty(search_params.POStatus))
            {
                conditions.Add(new global::VelviNix.FinancialsApis.Search.SearchCondition<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseOrderCISearchFields>()
                {
                    Field = global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseOrderCISearchFields.POStatus,
                    Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                    Value = search_params.POStatus,
                });
            }
            if (!string.IsNullOrEmpty(search_params.SupplierAccountNumber))
            {
                conditions.Add(new global::VelviNix.FinancialsApis.Search.SearchCondition<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseOrderCISearchFields>
                {
                    Field = global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseOrderCISearchFields.SupplierAccountNumber,
                    Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                    Value = search_params.SupplierAccountNumber,
                });
            }

            if (!string.IsNullOrEmpty(search_params.LocationCode))
            {
                conditions.Add(new global::VelviNix.FinancialsApis.Search.SearchCondition<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseOrderCISearchFields>
                {
                    Field = global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseOrderCISearchFields.LocationCode,
                    Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                    Value = search_params.LocationCode,
                });
            }

            if (!string.IsNullOrEmpty(search_params.Reference1))
            {
                conditions.Add(new global::VelviNix.FinancialsApis.Search.SearchCondition<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseOrderCISearchFields>
                {
                    Field = global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseOrderCISearchFields.Reference1,
                    Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                    Value = search_params.Reference1,
                });
            }

            // For example, PONumber "P100" and LocationCode "MAIN" with the default operator give
            // two conditions, passed to Reduce in the order PONumber then LocationCode, with AND.
            return SearchBuilder.Reduce<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseOrderCISearchFields>(search_params.LogicalOperator, [.. conditions]);

        }
    }

    public record PurchaseOrderCISearchOptions
    {
        public string? ApiEndpointSuffix { get; set; }
        public string? PONumber { get; init; }
        public string? POStatus { get; init; }
        public string? SupplierAccountNumber { get; init; }
        public string? LocationCode { get; init; }
        public string? Reference1 { get; init; }
        /// <summary>
        /// AND by default; set another LogicalOperators value to have Reduce join the conditions
        /// differently.
        /// </summary>
        public LogicalOperators LogicalOperator { get; init; } = LogicalOperators.AND;
    }
}
