/*
 * A single credit note is selected through the collection indexer, and GetAsync returns its
 * details wrapped in a result.
 */
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Connectors.Bellerio.ApiClients.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients;

public interface IReceiveCreditNoteRequestBuilder
{
    Task<ClientResult<PurchaseCreditNoteDetails>> GetAsync(CancellationToken cancellation_token);
}
