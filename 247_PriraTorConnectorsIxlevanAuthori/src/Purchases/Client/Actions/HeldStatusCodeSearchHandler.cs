/*
 * Returns held invoice status codes for a search, through a client call that takes only the
 * cancellation token.
 */
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.IxlevanAuthority.OData;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Actions;

internal class HeldStatusCodeSearchHandler : ISearchHandler<HeldInvoiceStatusCodeData>
{
    public async Task<IEnumerable<HeldInvoiceStatusCodeData>> SearchAsync(AccountsPayableOcrClient client, ODataQuery odata_query, CancellationToken cancellation_token)
    {
        // The OData query is not forwarded, so no filter, order or paging is sent and every code
        // returned is passed on.
        var response = await client.GetHeldInvoiceStatusTypeCodesAsync(cancellation_token).ConfigureAwait(false);
        return response.Result;
    }
}
