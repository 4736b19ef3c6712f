/*
 * Holds one goods receipt from SearchGoodsReceiptListAsync as read-write properties. ReceiptDate
 * and ApprovalDate are strings, so any date parsing or comparison falls to the caller, and the
 * receipt total is the only decimal.
 */
namespace VelviNix.FinancialsApis
{
    public interface IGoodsReceiptDetails
    {
        string PurchaseReceiptNumber { get; set; }

        string PurchaseOrderNumber { get; set; }

        string PurchasingSystem { get; set; }

        string ReceiptStatus { get; set; }

        decimal TotalReceiptIncludingBaseAmount { get; set; }

        string ReceiptDate { get; set; }

        string ReceiptUserName { get; set; }

        string ApprovalDate { get; set; }

        string ApprovalUserId { get; set; }

        int TotalNumberLines { get; set; }

        string Reference1 { get; set; }

        string Reference2 { get; set; }
    }
}
