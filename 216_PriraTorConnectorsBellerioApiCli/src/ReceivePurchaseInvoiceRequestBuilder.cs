/*
 * Fetches one purchase invoice by id from Purchase_json/{id} and maps it to
 * PurchaseInvoiceDetails, leaving errors to ClientRequestInvoker.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Bellerio.ApiClients.Models;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Mappers;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser
{
    internal sealed class ReceivePurchaseInvoiceRequestBuilder : IReceivePurchaseInvoiceRequestBuilder
    {
        private readonly ClientRequestInvoker _invoker;
        private readonly string _invoiceId;

        public ReceivePurchaseInvoiceRequestBuilder(ClientRequestInvoker invoker, string invoice_id)
        {
            _invoker   = invoker;
            _invoiceId = invoice_id;
        }

        public async Task<ClientResult<PurchaseInvoiceDetails>> GetAsync(CancellationToken cancellation_token)
        {
            // Escaping turns an id such as a/b into a%2Fb so it stays one path segment. A null id
            // makes EscapeDataString throw inside the callback, which InvokeAsync catches and
            // reports as an error result.
            return await _invoker.InvokeAsync<PurchaseInvoiceDetailsDto, PurchaseInvoiceDetails>(http_client =>
                http_client.GetAsync<ResponseDto<PurchaseInvoiceDetailsDto>>($"Purchase_json/{Uri.EscapeDataString(_invoiceId)}", cancellation_token), item => PurchaseInvoiceDetailsMapper.Map(item)).ConfigureAwait(false);
        }
    }
}
