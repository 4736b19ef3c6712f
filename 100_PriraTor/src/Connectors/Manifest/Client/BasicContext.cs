/*
 * Holds the logger given at construction and exposes it as the client basic context.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Manifest.Client
{
    public sealed class BasicContext : Sdk.Client.IBasicContext
    {
        public BasicContext(ILogger logger)
        {
            this.Logger = logger;
        }

        public ILogger Logger { get; }
    }
}
