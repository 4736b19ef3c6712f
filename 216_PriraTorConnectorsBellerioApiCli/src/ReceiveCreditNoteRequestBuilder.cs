/*
 * Fetches one credit note by id and maps it to PurchaseCreditNoteDetails, leaving all error
 * handling to the shared ClientRequestInvoker.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Bellerio.ApiClients.Models;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Mappers;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser
{
    internal sealed class ReceiveCreditNoteRequestBuilder : IReceiveCreditNoteRequestBuilder
    {
        private readonly ClientRequestInvoker _invoker;
        private readonly string _creditNoteId;

        public ReceiveCreditNoteRequestBuilder(ClientRequestInvoker invoker, string credit_note_id)
        {
            _invoker      = invoker;
            _creditNoteId = credit_note_id;
        }

        public async Task<ClientResult<PurchaseCreditNoteDetails>> GetAsync(CancellationToken cancellation_token)
        {
            // EscapeDataString keeps the id a single path segment, so an id of a/b is sent as
            // a%2Fb. A null id throws inside the callback, and InvokeAsync catches, logs and
            // returns that as an error result.
            return await _invoker.InvokeAsync<PurchaseCreditNoteDetailsDto, PurchaseCreditNoteDetails>(http_client =>
                http_client.GetAsync<ResponseDto<PurchaseCreditNoteDetailsDto>>($"receiveCreditNote_json/{Uri.EscapeDataString(_creditNoteId)}", cancellation_token), item => PurchaseCreditNoteDetailsMapper.Map(item)).ConfigureAwait(false);
        }
    }
}
