/*
 * Carries the logger a client connector receives as its context, and nothing else.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Integrations.Connectors.Client
{
  public sealed class BasicContext : PriraTor.Connectors.Sdk.Client.IBasicContext
  {
    public BasicContext(ILogger logger)
    {
      Logger = logger;
    }

    public ILogger Logger { get; }
  }
}
