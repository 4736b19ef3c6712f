namespace VelviNix.FinancialsApis.Search.SearchFields
{
    /// <summary>
    /// PONumber and POStatus have no properties of those names on IPurchaseOrderDetails, which uses
    /// OrderNumber and OrderStatus.
    /// </summary>
    public enum PurchaseOrderSearchFields
    {
        PurchasingSystem,
        PONumber,
        POStatus,
        SupplierAccountNumber,
        Reference1,
        Reference2,
        UserField1,
        UserField2,
        UserField3
    }
}
