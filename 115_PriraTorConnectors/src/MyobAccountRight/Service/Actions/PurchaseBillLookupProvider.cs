/*
 * Supplies purchase Bill records to the shared lookup flow in LookupProviderBase, which builds the
 * query and formats each result.
 */
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions
{
    internal class PurchaseBillLookupProvider : LookupProviderBase<Bill>
    {
        public PurchaseBillLookupProvider(Connector connector) : base(connector)
        {
        }

        /// <summary>
        /// Forwards the prepared OData text and the paging flag unchanged to the client's purchase
        /// bill call.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Bill> LookupItems(Library.ApiClient connection, OData.ODataQueryBuilder odata_builder, bool fetch_all_pages)
        {
            return connection.GetPurchaseBills(odata_builder.Text, fetch_all_pages: fetch_all_pages);
        }
    }
}
