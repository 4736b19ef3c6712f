/*
 * A single purchase invoice is selected through the collection indexer, and GetAsync returns its
 * details wrapped in a result.
 */
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Connectors.Bellerio.ApiClients.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients;

public interface IReceivePurchaseInvoiceRequestBuilder
{
    Task<ClientResult<PurchaseInvoiceDetails>> GetAsync(CancellationToken cancellation_token);
}
