/*
 * Runs a requisitioner search by passing the OData query's filter, ordering and paging values to
 * the client, then returns the result list from the response.
 */
using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;
using PriraTor.Connectors.AuthorityAltitude.OData;

namespace PriraTor.Connectors.AuthorityAltitude.Actions
{
    internal class RequisitionerSearchHandler : ISearchHandler<RequisitionerData>
    {
        public async Task<IEnumerable<RequisitionerData>> SearchAsync(AccountsPayableOcrClient client, ODataQuery odata_query, CancellationToken cancellation_token)
        {
            var response = await client.GetRequisitionersAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip, cancellation_token).ConfigureAwait(false);
            return response.Result;
        }
    }
}
