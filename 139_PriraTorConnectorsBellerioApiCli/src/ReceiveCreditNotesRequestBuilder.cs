/*
 * Entry point for credit-note requests. It lists the unfetched notes in one call and indexes by id
 * to a single-note builder. The list call reads an envelope holding a list of summaries and maps
 * each one with PurchaseCreditNoteMapper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Mappers;
using PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models;
using PriraTor.Connectors.Bellerio.ApiClients.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser;

internal sealed class ReceiveCreditNotesRequestBuilder : IReceiveCreditNotesRequestBuilder
{
    private readonly ClientRequestInvoker _invoker;

    public ReceiveCreditNotesRequestBuilder(ClientRequestInvoker invoker)
    {
        _invoker = invoker;
    }

    /// <summary>
    /// Only creates a builder; no request is sent until GetAsync is called on it.
    /// </summary>
    public IReceiveCreditNoteRequestBuilder this[string credit_note_id]
    {
        get
        {
            return new ReceiveCreditNoteRequestBuilder(_invoker, credit_note_id);
        }
    }

    public async Task<ClientResult<List<PurchaseCreditNote>>> ListUnfetchedAsync(CancellationToken cancellation_token)
    {
        // The query string is part of the relative path and resolves under the client's oauth2/
        // base. A null Data list makes Select throw, which InvokeAsync turns into an Error.
        const string unfetched_api_url = "v1/ReceiveCreditNotes/?download=1";
        return await _invoker.InvokeAsync<List<PurchaseCreditNoteDto>, List<PurchaseCreditNote>>(
                            http_client => http_client.GetAsync<ResponseDto<List<PurchaseCreditNoteDto>>>(unfetched_api_url,
                                                                                                          cancellation_token: cancellation_token),
                            mapper: items => items.Select(PurchaseCreditNoteMapper.Map).ToList())
                                     .ConfigureAwait(false);
    }
}
