/*
 * Holds one purchase order from SearchPurchaseOrderListCIAsync. Compared with
 * IPurchaseOrderDetails it drops PurchasingSystem, the two bool flags, the invoice total,
 * Reference2, OrderUser and the user fields, and adds LocationCode and BackOrderNumber.
 */
namespace VelviNix.FinancialsApis
{
    public interface IPurchaseOrderDetailsCI
    {
        string AmendmentStatus { get; set; }

        string DefaultDueDate { get; set; }

        string OrderComment { get; set; }

        string OrderNumber { get; set; }

        string OrderStatus { get; set; }

        string OrderType { get; set; }

        string RequisitionUserName { get; set; }

        string SupplierAccountNumberInternal { get; set; }

        string SupplierName { get; set; }

        int TotalNumberLines { get; set; }

        decimal TotalOrderAmountCurrencyInclusive { get; set; }

        decimal TotalReceiptAmountCurrencyInclusive { get; set; }

        string Reference1 { get; set; }

        string LocationCode { get; set; }

        int BackOrderNumber { get; set; }
    }
}
