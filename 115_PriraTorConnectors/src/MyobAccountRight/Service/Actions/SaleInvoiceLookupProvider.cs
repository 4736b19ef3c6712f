/*
 * Supplies sale Invoice records to the shared lookup flow in LookupProviderBase, which builds the
 * query and formats each result.
 */
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions
{
    internal class SaleInvoiceLookupProvider : LookupProviderBase<Invoice>
    {
        public SaleInvoiceLookupProvider(Connector connector) : base(connector)
        {
        }

        /// <summary>
        /// Forwards the prepared OData text and the paging flag unchanged to the client's sale
        /// invoice call.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Invoice> LookupItems(Library.ApiClient connection, OData.ODataQueryBuilder odata_builder, bool fetch_all_pages)
        {
            return connection.GetSaleInvoices(odata_builder.Text, fetch_all_pages: fetch_all_pages);
        }
    }
}
