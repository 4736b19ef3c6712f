/*
 * Fetches one purchase invoice's details by id and maps the envelope's Data through
 * PurchaseInvoiceDetailsMapper. Failures come back as a ClientResult instead of being thrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Mappers;
using PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models;
using PriraTor.Connectors.Bellerio.ApiClients.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser;

internal sealed class ReceivePurchaseInvoiceRequestBuilder : IReceivePurchaseInvoiceRequestBuilder
{
    private readonly ClientRequestInvoker _invoker;
    private readonly string _invoiceId;

    public ReceivePurchaseInvoiceRequestBuilder(ClientRequestInvoker invoker, string invoice_id)
    {
        _invoker = invoker;
        _invoiceId = invoice_id;
    }

    public async Task<ClientResult<PurchaseInvoiceDetails>> GetAsync(CancellationToken cancellation_token)
    {
        // The id is escaped as one path segment, so a/b c becomes a%2Fb%20c. A null id throws
        // inside the callback and ends as an Error result.
        return await _invoker.InvokeAsync<PurchaseInvoiceDetailsDto, PurchaseInvoiceDetails>(
                            http_client => http_client.GetAsync<ResponseDto<PurchaseInvoiceDetailsDto>>(
                                $"v1/Purchases/{Uri.EscapeDataString(_invoiceId)}",
                                cancellation_token: cancellation_token),
                            mapper: PurchaseInvoiceDetailsMapper.Map)
                                     .ConfigureAwait(false);
    }
}
