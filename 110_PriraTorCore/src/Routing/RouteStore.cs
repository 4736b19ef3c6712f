/*
 * Exposes the application configuration's route collection as an `IRouteStore` for the web
 * service. Reads and updates work on that in-memory collection, and nothing reaches disk until
 * `SaveChanges` writes out the whole app settings.
 */
using System.Collections.Immutable;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Server.Web;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing;

public class RouteStore : IRouteStore
{
    private readonly AppContext _appContext;
    private readonly ILogger _logger;

    public RouteStore(AppContext app_context, ILogger logger)
    {
        _appContext = app_context;
        _logger = logger;
    }

    private PrimaryConfigurationCollection<RouteConfiguration> RouteCollection => _appContext.AppConfig.Routes;

    /// <summary>
    /// Returns an array snapshot, so callers can enumerate it even if the collection changes.
    /// </summary>
    public IEnumerable<RouteConfiguration> Routes => RouteCollection.ToArray();

    public RouteConfiguration? FindByUid(PriraTor.Routing.RouteUid uid)
    {
        return RouteCollection.ItemOrNullByUid(uid);
    }

    public void Update(RouteConfiguration route)
    {
        // Stores a clone, so later changes to the caller's object do not leak into the
        // configuration.
        RouteCollection.ReplaceWithClone(route);
    }

    /// <summary>
    /// Passing null, or calling with no argument, writes empty name and Uid values, which makes
    /// `RouteService` skip the primary-route switch on its next start.
    /// </summary>
    public void SetPrimaryRoute(RouteConfiguration? route = null)
    {
        _appContext.AppConfig.InitialServiceRoute = new NamedObjectReference<RouteConfiguration>
        {
            Name = route?.Name ?? string.Empty,
            Uid = route?.Meta.Uid ?? string.Empty
        };
    }

    public void SaveChanges()
    {
        SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
    }
}
