/*
 * Supplies general ledger Account records to the shared lookup flow in LookupProviderBase, which
 * builds the query and formats each result.
 */
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions
{
    internal class AccountLookupProvider : LookupProviderBase<Account>
    {
        public AccountLookupProvider(Connector connector) : base(connector)
        {
        }

        /// <summary>
        /// Passes the built OData text and the paging flag unchanged to the client's account call.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Account> LookupItems(Library.ApiClient connection, OData.ODataQueryBuilder odata_builder, bool fetch_all_pages)
        {
            return connection.GetAccounts(odata_builder.Text, fetch_all_pages: fetch_all_pages);
        }
    }
}
