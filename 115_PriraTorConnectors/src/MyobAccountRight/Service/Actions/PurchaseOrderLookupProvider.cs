/*
 * Supplies PurchaseOrder records to the shared lookup flow in LookupProviderBase, which builds the
 * query and formats each result.
 */
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions
{
    internal class PurchaseOrderLookupProvider : LookupProviderBase<PurchaseOrder>
    {
        public PurchaseOrderLookupProvider(Connector connector) : base(connector)
        {
        }

        /// <summary>
        /// Forwards the prepared OData text and the paging flag, without change, to the client's
        /// purchase order call.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PurchaseOrder> LookupItems(Library.ApiClient connection, OData.ODataQueryBuilder odata_builder, bool fetch_all_pages)
        {
            return connection.GetPurchaseOrders(odata_builder.Text, fetch_all_pages: fetch_all_pages);
        }
    }
}
