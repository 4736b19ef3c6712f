/*
 * A context that offers only a logger; the connector lifecycle calls in IConnector receive it.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Sdk.Client
{
    public interface IBasicContext
    {
        ILogger Logger { get; }
    }
}
