/*
 * Declares a client exposing a session whose only member is a shared CacheManager.
 */
using PriraTor.WebApps.Connectors.Common.Cache;

namespace PriraTor.Connectors.FinancialEdgeNxt.SkyApi
{
    #region IApiClient

    public interface ISession
    {
        CacheManager Cache { get; }
    }

    public interface IApiClient
    {
        ISession Session { get; }
    }

    #endregion // IApiClient
}
