/*
 * Supplies inventory Item records to the shared lookup flow in LookupProviderBase, which builds
 * the query and formats each result.
 */
using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions
{
    internal class InventoryItemLookupProvider : LookupProviderBase<Item>
    {
        public InventoryItemLookupProvider(Connector connector) : base(connector)
        {
        }

        /// <summary>
        /// Forwards the prepared OData text and the paging flag unchanged to the client's item
        /// call.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Item> LookupItems(Library.ApiClient connection, OData.ODataQueryBuilder odata_builder, bool fetch_all_pages)
        {
            return connection.GetItems(odata_builder.Text, fetch_all_pages: fetch_all_pages);
        }
    }
}
