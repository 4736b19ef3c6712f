/*
 * Supplies sale Order records to the shared lookup flow in LookupProviderBase, which builds the
 * query and formats each result.
 */
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions
{
    internal class SaleOrderLookupProvider : LookupProviderBase<Order>
    {
        public SaleOrderLookupProvider(Connector connector) : base(connector)
        {
        }

        /// <summary>
        /// Forwards the prepared OData text and the paging flag unchanged to the client's sale
        /// order call.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Order> LookupItems(Library.ApiClient connection, OData.ODataQueryBuilder odata_builder, bool fetch_all_pages)
        {
            return connection.GetSaleOrders(odata_builder.Text, fetch_all_pages: fetch_all_pages);
        }
    }
}
