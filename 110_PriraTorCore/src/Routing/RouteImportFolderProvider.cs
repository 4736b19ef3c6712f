/*
 * Hands out import-folder objects per route, sharing the app context and logger given at
 * construction with each one.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Server.Web;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing
{
    internal class RouteImportFolderProvider : IRouteImportFolderProvider
    {
        private readonly AppContext _appContext;
        private readonly ILogger _logger;

        public RouteImportFolderProvider(AppContext app_context, ILogger logger)
        {
            _appContext = app_context;
            _logger = logger;
        }

        public IRouteImportFolder ForRoute(RouteConfiguration route)
        {
            // A new instance is built on every call with no caching, so its path is worked out
            // again from the route's source path each time.
            return new RouteImportFolder(_appContext, route, _logger);
        }
    }
}
