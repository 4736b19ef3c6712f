namespace VelviNix.FinancialsApis.Search.SearchFields
{
    /// <summary>
    /// TotalReceiptAmount searches IGoodsReceiptDetailsCI's TotalReceiptIncludingBaseAmount, the name it also goes by.
    /// </summary>
    public enum GoodsReceiptCISearchFields
    {
        PurchaseOrderNumber,
        LocationCode,
        TotalReceiptAmount,
        BackOrderNumber,
        TotalReceiptIncludingBaseAmount = TotalReceiptAmount
    }
}
