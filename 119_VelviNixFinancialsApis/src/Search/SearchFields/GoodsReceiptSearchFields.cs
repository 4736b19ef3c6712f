/*
 * Lists the fields for SearchGoodsReceiptListAsync: five distinct values, 0 to 4, plus three
 * aliases.
 */
namespace VelviNix.FinancialsApis.Search.SearchFields
{
    public enum GoodsReceiptSearchFields
    {
        PurchaseOrderNumber,
        PurchasingSystem,
        TotalReceiptIncludingBaseAmount,
        Reference1,
        Reference2,
        /// <summary>
        /// System and PurchasingSystems both equal PurchasingSystem (1), and
        /// ReceiptTotalIncludingBaseAmount equals TotalReceiptIncludingBaseAmount (2).
        /// </summary>
        System = PurchasingSystem,
        PurchasingSystems = PurchasingSystem,
        ReceiptTotalIncludingBaseAmount = TotalReceiptIncludingBaseAmount
    }
}
