/*
 * Runs invoice searches against the accounts payable client, forwarding the OData filter, ordering
 * and paging and returning the result collection.
 */
using PriraTor.Connectors.IxlevanAuthority.OData;
using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Actions;

internal class InvoiceSearchHandler : ISearchHandler<InvoiceData>
{
    public async Task<IEnumerable<InvoiceData>> SearchAsync(AccountsPayableOcrClient client, ODataQuery odata_query, CancellationToken cancellation_token)
    {
        // Nothing here catches exceptions, so the await rethrows whatever the client call throws,
        // including cancellation.
        var response = await client.GetInvoicesAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip, cancellation_token).ConfigureAwait(false);
        return response.Result;
    }
}
