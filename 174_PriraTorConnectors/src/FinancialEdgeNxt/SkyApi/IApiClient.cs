using PriraTor.Connectors.Shared.Core.Cache;

namespace PriraTor.Connectors.FinancialEdgeNxt.SkyApi;

/// <summary>
/// Missing from the shipped part (the web-app connector, 249, holds its own over its cache): a signed-in session's
/// cache, shared through the API clients.
/// </summary>
public interface ISession
{
    CacheManager Cache { get; }
}

public interface IApiClient
{
    ISession Session { get; }
}
