/*
 * Lists the fields for SearchPurchaseOrderListCIAsync, valued 0 to 4; PurchaseOrderNumber and
 * PurchaseOrderStatus are aliases of PONumber (0) and POStatus (1).
 */
namespace VelviNix.FinancialsApis.Search.SearchFields
{
    public enum PurchaseOrderCISearchFields
    {
        PONumber,
        POStatus,
        SupplierAccountNumber,
        LocationCode,
        Reference1,
        PurchaseOrderNumber = PONumber,
        PurchaseOrderStatus = POStatus
    }
}
