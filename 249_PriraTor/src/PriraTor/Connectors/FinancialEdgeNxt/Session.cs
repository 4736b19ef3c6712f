using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.WebApps.Connectors.Common.Cache;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt;

/// <summary>
/// Missing from the shipped part (the desktop connector, 174, holds its own): hands the access token the web app
/// obtained for the user to the SKY API clients, with a cache that lasts as long as the session. The web app renews
/// tokens itself, so invalidating the session only clears its cache.
/// </summary>
internal class Session : ISession, Blackbaud.AccountsPayableApis.IAuthenticationHandler
{
  private readonly ILogger _logger;
  private readonly ClientAuthorisation _clientAuthorisation;

  public Session(ILogger logger, ClientAuthorisation clientAuthorisation)
  {
    _logger = logger;
    _clientAuthorisation = clientAuthorisation;
  }

  public CacheManager Cache { get; } = new();

  public bool CanBeInvalidated => false;

  public Task<string> GetAccessTokenAsync(CancellationToken cancellationToken) =>
    Task.FromResult(_clientAuthorisation.OAuth?.AccessToken!);

  public Task InvalidateAsync(CancellationToken cancellationToken)
  {
    _logger.LogInformation("Invalidating session cache");
    Cache.Clear();
    return Task.CompletedTask;
  }
}
