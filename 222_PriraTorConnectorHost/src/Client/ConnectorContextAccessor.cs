/*
 * Settable holder that ConnectorContextFactory.Create fills with the request's context.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.ConnectorHost.Client;

internal sealed class ConnectorContextAccessor : IContextAccessor
{
    public IContext Context { get; set; }
}
