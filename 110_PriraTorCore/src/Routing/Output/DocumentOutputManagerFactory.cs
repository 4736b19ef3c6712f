/*
 * Holds the services shared by one route run and gives each document its own
 * DocumentOutputManager, so a caller only supplies the document and the index of the rule it
 * matched. The constructor stores every dependency once. Each Create call passes those same
 * instances to a new manager, so all managers built by one factory share the route context,
 * notifier, progress factory and cancellation token.
 */
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Routing;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Output
{
    public class DocumentOutputManagerFactory
    {
        private readonly AppContext _appContext;
        private readonly IKfiGlobalsService _kfiGlobalVariables;
        private readonly IRouteEvents _eventsHandler;
        private readonly RouteContext _routeContext;
        private readonly IItemProgressFactory _itemProgressFactory;
        private readonly CancellationToken _cancellationToken;
        private readonly IMemoryServices _memoryServices;
        private readonly IIntegrationEvents _integrationEvents;
        private IEventNotifier _eventNotifier;
        private readonly ILogger _logger;

        /// <summary>
        /// The cancellation token is captured here, so every manager this factory creates gets this
        /// one token, and cancelling it is seen by all of them.
        /// </summary>
        public DocumentOutputManagerFactory(AppContext app_context, IKfiGlobalsService kfi_global_variables, IRouteEvents events_handler, IIntegrationEvents integration_events, RouteContext route_context,
            IEventNotifier event_notifier, IItemProgressFactory item_progress_factory, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger)
        {
            _appContext = app_context;
            _kfiGlobalVariables = kfi_global_variables;
            _eventsHandler = events_handler;
            _integrationEvents = integration_events;
            _routeContext = route_context;
            _itemProgressFactory = item_progress_factory;
            _cancellationToken = cancellation_token;
            _memoryServices = memory_services;
            _eventNotifier = event_notifier;
            _logger = logger;
        }

        /// <summary>
        /// The matched_rule_index value reaches the new manager unchanged, with no range check at
        /// this point. Each call builds a separate manager, so two calls for the same document give
        /// two independent objects.
        /// </summary>
        public DocumentOutputManager Create(IBatchDocument document, int matched_rule_index)
        {
            return new DocumentOutputManager(document, _routeContext, matched_rule_index, _appContext, _kfiGlobalVariables, _eventsHandler, _integrationEvents, _eventNotifier, _itemProgressFactory, 
                _cancellationToken, _memoryServices, _logger);
        }
    }
}
