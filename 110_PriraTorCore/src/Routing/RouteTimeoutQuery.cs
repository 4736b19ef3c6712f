/*
 * Converts the configured route timeout from minutes to milliseconds on every read, so a settings
 * change takes effect on the next query.
 */
using PriraTor.Core.Settings;

namespace PriraTor.Core.Routing;

internal class RouteTimeoutQuery : IRouteTimeoutLimitQuery
{
    private readonly IApplicationSettingsProvider _appConfig;

    public RouteTimeoutQuery(IApplicationSettingsProvider app_config)
    {
        _appConfig = app_config;
    }

    /// <summary>
    /// The `60000L` literal makes the multiplication use `long`; for example, 15 minutes gives
    /// 900000 ms.
    /// </summary>
    public long MaxAllowedProcessingMilliseconds => _appConfig.AppConfig.RouteTimeout.LimitMinutes * 60000L;
}
