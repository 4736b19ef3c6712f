namespace VelviNix.FinancialsApis.Search.SearchFields
{
    /// <summary>
    /// TotalReceiptAmount has no property of the same name on IGoodsReceiptDetailsCI.
    /// </summary>
    public enum GoodsReceiptCISearchFields
    {
        PurchaseOrderNumber,
        LocationCode,
        TotalReceiptAmount,
        BackOrderNumber
    }
}
