/*
 * Turns a PurchaseInvoiceSearchOptions record into a single search element for the VelviNix
 * financials search API. PurchaseInvoiceSearchMapper.Map reads each string filter on the record
 * and builds one equality condition for each filter that has text. It passes the collected list,
 * with the record's LogicalOperator, to SearchBuilder.Reduce and returns whatever that call
 * produces. The options record has no behaviour of its own: it only carries the filter values and
 * the joining operator, which defaults to AND.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Common
{
    public class PurchaseInvoiceSearchMapper
    {
        /// <summary>
        /// search_params must not be null, because its properties are read without a check.
        /// Conditions are added in a fixed order (register, reference, supplier account, supplier
        /// ledger name, amount, status, date), which differs from the record's property order. For
        /// example, options with DocumentReference "INV1", Amount "" and every other field null
        /// yield exactly one condition, on DocumentReference, because null and empty strings are
        /// both skipped.
        /// </summary>
        public global::VelviNix.FinancialsApis.Search.ISearchElement<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields> Map(PurchaseInvoiceSearchOptions search_params)
        {
            List<global::VelviNix.FinancialsApis.Search.ISearchElement<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields>> conditions = [];
            if (!string.IsNullOrEmpty(search_params.DocumentRegister))
            {
                conditions.Add(new global::VelviNix.FinancialsApis.Search.SearchCondition<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields>
                {
                    Field = global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields.DocumentRegister,
                    Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                    Value = search_params.DocumentRegister,
                });
            }
            if (!string.IsNullOrEmpty(search_params.DocumentReference))
            {
                conditions.Add(new global::VelviNix.FinancialsApis.Search.SearchCondition<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields>
                {
                    Field = global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields.DocumentReference,
                    Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                    Value = search_params.DocumentReference,
                });
            }
            if (!string.IsNullOrEmpty(search_params.SupplierAccountNumber))
            {
                conditions.Add(new global::VelviNix.FinancialsApis.Search.SearchCondition<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields>
                {
                    Field = global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields.SupplierAccountNumber,
                    Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                    Value = search_params.SupplierAccountNumber,
                });
            }
            if (!string.IsNullOrEmpty(search_params.SupplierLedgerName))
            {
                conditions.Add(new global::VelviNix.FinancialsApis.Search.SearchCondition<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields>
                {
                    Field = global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields.SupplierLedgerName,
                    Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                    Value = search_params.SupplierLedgerName,
                });
            }

            // Amount is matched as text with Equals, so the string is sent exactly as given; there
            // is no numeric parsing or range comparison here.
            if (!string.IsNullOrEmpty(search_params.Amount))
            {
                conditions.Add(new global::VelviNix.FinancialsApis.Search.SearchCondition<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields>
                {
                    Field = global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields.Amount,
                    Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                    Value = search_params.Amount,
                });
            }

            if (!string.IsNullOrEmpty(search_params.DocumentStatus))
            {
                conditions.Add(new global::VelviNix.FinancialsApis.Search.SearchCondition<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields>
                {
                    Field = global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields.DocumentStatus,
                    Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                    Value = search_params.DocumentStatus,
                });
            }

            // DocumentDate is also a plain string compared with Equals; its format passes through
            // unchanged and there is no before or after comparison.
            if (!string.IsNullOrEmpty(search_params.DocumentDate))
            {
                conditions.Add(new global::VelviNix.FinancialsApis.Search.SearchCondition<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields>
                {
                    Field = global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields.DocumentDate,
                    Operator = global::VelviNix.FinancialsApis.Search.SearchOperators.Equals,
                    Value = search_params.DocumentDate,
                });
            }

            // The spread expression copies the list into an array before it is handed over. If
            // every filter was null or empty, Reduce receives an empty array, and SearchBuilder
            // decides the result in that case.
            return SearchBuilder.Reduce<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseInvoiceSearchFields>(search_params.LogicalOperator, [.. conditions]);
        }
    }

    public record PurchaseInvoiceSearchOptions
    {
        public string? DocumentRegister { get; init; }
        public string? DocumentReference { get; init; }
        public string? DocumentStatus { get; init; }
        public string? DocumentDate { get; init; }
        public string? SupplierAccountNumber { get; init; }
        public string? SupplierLedgerName { get; init; }
        public string? Amount { get; init; }
        /// <summary>
        /// Defaults to AND, so a caller who sets several filters without choosing an operator gets
        /// AND passed to Reduce.
        /// </summary>
        public LogicalOperators LogicalOperator { get; init; } = LogicalOperators.AND;
    }
}
