/*
 * Holds one route, rule, cancellation token, memory services and logger, and gives each Create
 * call a new ZoneImageRenderer built from them.
 */
using System;
using System.Threading;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Kfis.Imaging;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Kfis
{
    public class ZoneImageRendererFactory : IZoneImageRendererFactory
    {
        private readonly RouteConfiguration _route;
        private readonly RouteRuleConfiguration _rule;
        private readonly CancellationToken _cancellationToken;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public ZoneImageRendererFactory(RouteConfiguration route, RouteRuleConfiguration rule, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger)
        {
            // Route and rule are rejected here with ArgumentNullException, because
            // ZoneImageRenderer's constructor does not check them.
            _route = route ?? throw new ArgumentNullException(nameof(route));
            _rule = rule ?? throw new ArgumentNullException(nameof(rule));
            _cancellationToken = cancellation_token;
            _memoryServices = memory_services;
            _logger = logger;
        }

        /// <summary>
        /// Nothing is cached. Every renderer shares the same token, so cancelling it affects all
        /// renderers created here.
        /// </summary>
        public IZoneImageRenderer Create()
        {
            return new ZoneImageRenderer(_route, _rule, _cancellationToken, _memoryServices, _logger);
        }
    }
}
