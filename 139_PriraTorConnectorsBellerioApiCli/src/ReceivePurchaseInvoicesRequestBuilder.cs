/*
 * Entry point for purchase-invoice requests. It lists the unfetched invoices in one call and
 * indexes by id to a single-invoice builder. The list call reads an envelope holding a list of
 * summaries and maps each one with PurchaseInvoiceMapper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Mappers;
using PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models;
using PriraTor.Connectors.Bellerio.ApiClients.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser;

internal sealed class ReceivePurchaseInvoicesRequestBuilder : IReceivePurchaseInvoicesRequestBuilder
{
    private readonly ClientRequestInvoker _invoker;

    public ReceivePurchaseInvoicesRequestBuilder(ClientRequestInvoker invoker)
    {
        _invoker = invoker;
    }

    /// <summary>
    /// Only creates a builder; no request is sent until GetAsync is called on it.
    /// </summary>
    public IReceivePurchaseInvoiceRequestBuilder this[string invoice_id]
    {
        get
        {
            return new ReceivePurchaseInvoiceRequestBuilder(_invoker, invoice_id);
        }
    }

    public async Task<ClientResult<List<PurchaseInvoice>>> ListUnfetchedAsync(CancellationToken cancellation_token)
    {
        // The query string travels inside the relative path and resolves under the oauth2/ base. A
        // null Data list makes Select throw, which InvokeAsync turns into an Error.
        const string unfetched_api_url = "v1/Purchases/?download=1";
        return await _invoker.InvokeAsync<List<PurchaseInvoiceDto>, List<PurchaseInvoice>>(
                            http_client => http_client.GetAsync<ResponseDto<List<PurchaseInvoiceDto>>>(unfetched_api_url,
                                                                                                        cancellation_token: cancellation_token),
                            mapper: items => items.Select(PurchaseInvoiceMapper.Map).ToList())
                                     .ConfigureAwait(false);
    }
}
