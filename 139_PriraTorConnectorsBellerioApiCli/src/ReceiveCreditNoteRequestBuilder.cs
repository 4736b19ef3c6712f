/*
 * Fetches one credit note's details by id and maps the envelope's Data through
 * PurchaseCreditNoteDetailsMapper. Failures come back as a ClientResult instead of being thrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Mappers;
using PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models;
using PriraTor.Connectors.Bellerio.ApiClients.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser;

internal sealed class ReceiveCreditNoteRequestBuilder : IReceiveCreditNoteRequestBuilder
{
    private readonly ClientRequestInvoker _invoker;
    private readonly string _creditNoteId;

    public ReceiveCreditNoteRequestBuilder(ClientRequestInvoker invoker, string credit_note_id)
    {
        _invoker = invoker;
        _creditNoteId = credit_note_id;
    }

    public async Task<ClientResult<PurchaseCreditNoteDetails>> GetAsync(CancellationToken cancellation_token)
    {
        // The id is escaped as a single path segment, so an id like a/b c becomes a%2Fb%20c rather
        // than adding a path level. A null id throws inside the callback and becomes an Error
        // result.
        return await _invoker.InvokeAsync<PurchaseCreditNoteDetailsDto, PurchaseCreditNoteDetails>(
                            http_client => http_client.GetAsync<ResponseDto<PurchaseCreditNoteDetailsDto>>(
                                $"v1/ReceiveCreditNotes/{Uri.EscapeDataString(_creditNoteId)}",
                                cancellation_token: cancellation_token),
                            mapper: PurchaseCreditNoteDetailsMapper.Map)
                                     .ConfigureAwait(false);
    }
}
