/*
 * Serves as the entry point for credit notes. It lists them in one request or, through the
 * indexer, hands out a builder bound to a single id.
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
    internal sealed class ReceiveCreditNotesRequestBuilder : IReceiveCreditNotesRequestBuilder
    {
        private readonly ClientRequestInvoker _invoker;

        public ReceiveCreditNotesRequestBuilder(ClientRequestInvoker invoker)
        {
            _invoker = invoker;
        }

        /// <summary>
        /// The indexer sends nothing; it only pairs the id with the shared invoker.
        /// </summary>
        public IReceiveCreditNoteRequestBuilder this[string credit_note_id]
            => new ReceiveCreditNoteRequestBuilder(_invoker, credit_note_id);

        public async Task<ClientResult<List<PurchaseCreditNote>>> ListUnfetchedAsync(CancellationToken cancellation_token)
        {
            // With the client's base ending in EINVOICING/, this goes to
            // EINVOICING/receiveCreditNote/?download=1. If the envelope's data is null, Select
            // throws, and InvokeAsync turns that into an error result.
            return await _invoker.InvokeAsync<List<PurchaseCreditNoteDto>, List<PurchaseCreditNote>>(http_client =>
                http_client.GetAsync<ResponseDto<List<PurchaseCreditNoteDto>>>("receiveCreditNote/?download=1", cancellation_token), items => items.Select(PurchaseCreditNoteMapper.Map)             .ToList()).ConfigureAwait(false);
        }
    }
}
