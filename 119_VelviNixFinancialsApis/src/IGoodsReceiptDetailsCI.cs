/*
 * Holds one goods receipt in the CI search form; unlike IGoodsReceiptDetails it has no
 * PurchaseReceiptNumber or PurchasingSystem, and adds LocationCode and BackOrderNumber.
 */
namespace VelviNix.FinancialsApis
{
    public interface IGoodsReceiptDetailsCI
    {
        string PurchaseOrderNumber { get; set; }

        string ReceiptStatus { get; set; }

        decimal TotalReceiptIncludingBaseAmount { get; set; }

        string ReceiptDate { get; set; }

        string ReceiptUserName { get; set; }

        string LocationCode { get; set; }

        int BackOrderNumber { get; set; }
    }
}
