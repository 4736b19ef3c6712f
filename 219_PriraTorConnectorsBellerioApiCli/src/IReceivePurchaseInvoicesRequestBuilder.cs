/*
 * Entry to purchase invoices. The indexer picks one invoice by id for detail fetches, and
 * ListUnfetchedAsync returns summaries in a result.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Connectors.Bellerio.ApiClients.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients;

public interface IReceivePurchaseInvoicesRequestBuilder
{
    IReceivePurchaseInvoiceRequestBuilder this[string invoice_id] { get; }
    /// <summary>
    /// A failure gives a result with a message and a null Value, not an exception.
    /// </summary>
    Task<ClientResult<List<PurchaseInvoice>>> ListUnfetchedAsync(CancellationToken cancellation_token);
}
