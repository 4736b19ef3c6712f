/*
 * Service counterpart of the client context; it accepts only a ConnectorLogger, so messages carry
 * the connector-id prefix.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Integrations.Connectors.Service
{
  public sealed class BasicContext : PriraTor.Connectors.Sdk.Service.IBasicContext
  {
    public BasicContext(ConnectorLogger logger)
    {
      Logger = logger;
    }

    public ILogger Logger { get; }
  }
}
