/*
 * Supplies time billing Activity records to the shared lookup flow in LookupProviderBase, which
 * builds the query and formats each result.
 */
using MYOB.AccountRight.SDK.Contracts.Version2.TimeBilling;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions
{
    internal class ActivityLookupProvider : LookupProviderBase<Activity>
    {
        public ActivityLookupProvider(Connector connector) : base(connector)
        {
        }

        /// <summary>
        /// Forwards the prepared OData text and paging choice unchanged to the client's activity
        /// call.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Activity> LookupItems(Library.ApiClient connection, OData.ODataQueryBuilder odata_builder, bool fetch_all_pages)
        {
            return connection.GetActivities(odata_builder.Text, fetch_all_pages: fetch_all_pages);
        }
    }
}
