using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Import
{
    /// <summary>
    /// Holds the route and logger but exposes no members.
    /// </summary>
    internal class BatchBarcodeSearchOptionsFromRoute
    {
        private readonly RouteConfiguration _route;
        private readonly ILogger _logger;
        public BatchBarcodeSearchOptionsFromRoute(RouteConfiguration route, ILogger logger)
        {
            _route = route;
            _logger = logger;
        }
    }
}
