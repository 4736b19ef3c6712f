/*
 * Supplies general ledger Job records to the shared lookup flow in LookupProviderBase, which
 * builds the query and formats each result.
 */
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions
{
    internal class JobLookupProvider : LookupProviderBase<Job>
    {
        public JobLookupProvider(Connector connector) : base(connector)
        {
        }

        /// <summary>
        /// Forwards the prepared OData text and paging flag unchanged to the client's job call.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Job> LookupItems(Library.ApiClient connection, OData.ODataQueryBuilder odata_builder, bool fetch_all_pages)
        {
            return connection.GetJobs(odata_builder.Text, fetch_all_pages: fetch_all_pages);
        }
    }
}
