/*
 * Lists the fields for SearchPurchaseOrderListAsync: nine distinct values, from PurchasingSystem
 * at 0 to UserField3 at 8, followed by twelve aliases.
 */
namespace VelviNix.FinancialsApis.Search.SearchFields
{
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
        UserField3,
        OrderNumber = PONumber,
        PurchaseOrderStatus = POStatus,
        SupplierNumber = SupplierAccountNumber,
        /// <summary>
        /// From here on, each of the nine distinct fields also gets a Name-suffixed alias of the
        /// same value, so PONumber, OrderNumber and PurchaseOrderNumberName are all 1 and compare
        /// equal.
        /// </summary>
        PurchasingSystemName = PurchasingSystem,
        SupplierAccountNumberName = SupplierAccountNumber,
        PurchaseOrderNumberName = PONumber,
        PurchaseOrderStatusName = POStatus,
        Reference1Name = Reference1,
        Reference2Name = Reference2,
        UserField1Name = UserField1,
        UserField2Name = UserField2,
        UserField3Name = UserField3
    }
}
