/*
 * Entry to credit notes. The indexer picks one note by id for detail fetches, and
 * ListUnfetchedAsync returns summaries wrapped in a result.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Connectors.Bellerio.ApiClients.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients;

public interface IReceiveCreditNotesRequestBuilder
{
    IReceiveCreditNoteRequestBuilder this[string credit_note_id] { get; }
    /// <summary>
    /// The list arrives inside ClientResult, so check IsSuccess before reading Value.
    /// </summary>
    Task<ClientResult<List<PurchaseCreditNote>>> ListUnfetchedAsync(CancellationToken cancellation_token);
}
