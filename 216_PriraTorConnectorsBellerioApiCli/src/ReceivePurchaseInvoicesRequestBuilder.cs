/*
 * Serves as the entry point for purchase invoices. It lists them in one request or, via the
 * indexer, returns a builder for a single invoice id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Bellerio.ApiClients.Models;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Mappers;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser
{
    internal sealed class ReceivePurchaseInvoicesRequestBuilder : IReceivePurchaseInvoicesRequestBuilder
    {
        private readonly ClientRequestInvoker _invoker;

        public ReceivePurchaseInvoicesRequestBuilder(ClientRequestInvoker invoker)
        {
            _invoker = invoker;
        }

        /// <summary>
        /// Creating the per-invoice builder sends no request.
        /// </summary>
        public IReceivePurchaseInvoiceRequestBuilder this[string invoice_id]
            => new ReceivePurchaseInvoiceRequestBuilder(_invoker, invoice_id);

        public async Task<ClientResult<List<PurchaseInvoice>>> ListUnfetchedAsync(CancellationToken cancellation_token)
        {
            // This resolves to EINVOICING/Purchase/?download=1 under the client's base URL, and
            // each DTO is mapped with PurchaseInvoiceMapper.Map. A null data list makes Select
            // throw, which InvokeAsync returns as an error result.
            return await _invoker.InvokeAsync<List<PurchaseInvoiceDto>, List<PurchaseInvoice>>(http_client =>
                http_client.GetAsync<ResponseDto<List<PurchaseInvoiceDto>>>("Purchase/?download=1", cancellation_token), items => items.Select(PurchaseInvoiceMapper.Map)             .ToList()).ConfigureAwait(false);
        }
    }
}
