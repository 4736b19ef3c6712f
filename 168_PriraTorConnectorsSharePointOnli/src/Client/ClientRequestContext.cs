/*
 * Carries one query's fixed correlation id and the CSOM request kept for retries.
 */
using Microsoft.SharePoint.Client;

namespace PriraTor.Connectors.SharePointOnline.Client;

internal class ClientRequestContext
{
    public Guid CorrelationId { get; } = Guid.NewGuid();

    public ClientRequest ClientRequest { get; set; }
}
