/*
 * Stores the ConnectorLogger given at construction and exposes it through the service context's
 * ILogger property.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Manifest.Service
{
    public sealed class BasicContext : Sdk.Service.IBasicContext
    {
        public BasicContext(ConnectorLogger logger)
        {
            this.Logger = logger;
        }

        public ILogger Logger { get; }
    }
}
