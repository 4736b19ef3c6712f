/*
 * Holds one purchase order from SearchPurchaseOrderListAsync as read-write properties. Order,
 * receipt and invoice totals are separate currency-inclusive decimals and no remaining amount is
 * stored, so a caller needing one must subtract: 100 ordered minus 60 received gives 40.
 */
namespace VelviNix.FinancialsApis
{
    public interface IPurchaseOrderDetails
    {
        string PurchasingSystem { get; set; }

        string AmendmentStatus { get; set; }

        string DefaultDueDate { get; set; }

        /// <summary>
        /// IsBeingAmended and IsBeingInvoiced are the only bools; AmendmentStatus is a separate
        /// string.
        /// </summary>
        bool IsBeingAmended { get; set; }

        bool IsBeingInvoiced { get; set; }

        string OrderComment { get; set; }

        string OrderNumber { get; set; }

        string OrderStatus { get; set; }

        string OrderType { get; set; }

        string RequisitionUserName { get; set; }

        string SupplierAccountNumberInternal { get; set; }

        string SupplierName { get; set; }

        decimal TotalInvoiceAmountCurrencyInclusive { get; set; }

        int TotalNumberLines { get; set; }

        decimal TotalOrderAmountCurrencyInclusive { get; set; }

        decimal TotalReceiptAmountCurrencyInclusive { get; set; }

        string Reference1 { get; set; }

        string Reference2 { get; set; }

        string OrderUser { get; set; }

        string UserField1 { get; set; }

        string UserField2 { get; set; }

        string UserField3 { get; set; }
    }
}
