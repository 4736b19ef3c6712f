namespace PriraTor.Connectors.Xero;

/// <summary>
/// The tenant cache the connector's sessions keep (SessionData) and XeroClient fills: the web connectors' common
/// cache manager, under the one name every flavour of this connector (desktop and web app) refers to.
/// </summary>
public class CacheManager : PriraTor.WebApps.Connectors.Common.Cache.CacheManager
{
}
