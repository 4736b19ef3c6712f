/*
 * Supplies general ledger Category records to the shared lookup flow in LookupProviderBase, which
 * builds the query and formats each result.
 */
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions
{
    internal class CategoryLookupProvider : LookupProviderBase<Category>
    {
        public CategoryLookupProvider(Connector connector) : base(connector)
        {
        }

        /// <summary>
        /// Forwards the prepared OData text and the paging flag, without change, to the client's
        /// category call.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Category> LookupItems(Library.ApiClient connection, OData.ODataQueryBuilder odata_builder, bool fetch_all_pages)
        {
            return connection.GetCategories(odata_builder.Text, fetch_all_pages: fetch_all_pages);
        }
    }
}
