/*
 * Answers GST code searches by passing the query's filter, sort and paging to the client and
 * returning the response's result.
 */
using PriraTor.Connectors.IxlevanAuthority.OData;
using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Actions;

internal class GstCodeSearchHandler : ISearchHandler<GstCodeData>
{
    public async Task<IEnumerable<GstCodeData>> SearchAsync(AccountsPayableOcrClient client, ODataQuery odata_query, CancellationToken cancellation_token)
    {
        // Nothing is filtered or paged here; whatever the service applies is what comes back.
        var response = await client.GetGstCodesAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip, cancellation_token).ConfigureAwait(false);
        return response.Result;
    }
}
