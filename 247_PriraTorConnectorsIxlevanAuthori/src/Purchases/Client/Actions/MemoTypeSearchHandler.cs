/*
 * Fetches accounts payable memo types for a search, relaying the OData filter, order-by, top and
 * skip to the client and returning its result.
 */
using PriraTor.Connectors.IxlevanAuthority.OData;
using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Actions;

internal class MemoTypeSearchHandler : ISearchHandler<AccountsPayableMemotypesData>
{
    public async Task<IEnumerable<AccountsPayableMemotypesData>> SearchAsync(AccountsPayableOcrClient client, ODataQuery odata_query, CancellationToken cancellation_token)
    {
        // The handler keeps no state, so one instance can serve any number of searches.
        var response = await client.GetMemoTypesAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip, cancellation_token).ConfigureAwait(false);
        return response.Result;
    }
}
