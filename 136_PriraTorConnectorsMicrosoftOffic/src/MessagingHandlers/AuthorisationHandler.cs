/*
 * Base for HTTP pipeline handlers that need a logger; a null logger is replaced with a no-op
 * logger, so subclasses can log without null checks.
 */
using System.Net.Http;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.MessagingHandlers
{
  public abstract class AuthorisationHandler : DelegatingHandler
  {
    protected readonly ILogger _logger;

    protected AuthorisationHandler(ILogger logger)
    {
      _logger = logger ?? NullLogger.Instance;
    }
  }
}
