/*
 * Holds the dependencies that every document on one route shares, and builds a
 * FormsRecognitionDocumentOutputManager for each document. Per call, only the document, the
 * recognition route and the matched rule index change. Every manager made by one factory therefore
 * gets the same route context, cancellation token, event handlers, progress factory, memory
 * services and logger.
 */
using AppContext = PriraTor.Core.Common.AppContext;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Routing;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Output;

public class FormsRecognitionDocumentOutputManagerFactory
{
    private readonly AppContext _appContext;
    private readonly IKfiGlobalsService _kfiGlobalVariables;
    private readonly IRouteEvents _eventsHandler;
    private readonly RouteContext _routeContext;
    private readonly IItemProgressFactory _itemProgressFactory;
    /// <summary>
    /// This token is captured once, when the factory is built, and is handed to every manager the
    /// factory creates.
    /// </summary>
    private readonly CancellationToken _cancellationToken;
    private readonly IIntegrationEvents _integrationEvents;
    private readonly IEventNotifier _eventNotifier;
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    public FormsRecognitionDocumentOutputManagerFactory(
        AppContext app_context,
        IKfiGlobalsService kfi_global_variables,
        IRouteEvents events_handler,
        IIntegrationEvents integration_events,
        RouteContext route_context,
        IEventNotifier event_notifier,
        IItemProgressFactory item_progress_factory,
        CancellationToken cancellation_token,
        IMemoryServices memory_services,
        ILogger logger)
    {
        _appContext = app_context;
        _kfiGlobalVariables = kfi_global_variables;
        _eventsHandler = events_handler;
        _integrationEvents = integration_events;
        _routeContext = route_context;
        _itemProgressFactory = item_progress_factory;
        _cancellationToken = cancellation_token;
        _eventNotifier = event_notifier;
        _memoryServices = memory_services;
        _logger = logger;
    }

    /// <summary>
    /// matched_rule_index is zero-based, because the manager adds one when it logs it. The
    /// arguments below follow the manager's primary-constructor order, not this method's own
    /// parameter order, so recognition_route goes fourth and matched_rule_index third.
    /// </summary>
    public FormsRecognitionDocumentOutputManager Create(BatchDocument document, RouteConfiguration recognition_route, int matched_rule_index)
    {
        return new FormsRecognitionDocumentOutputManager(document, _routeContext, matched_rule_index, recognition_route,
            _appContext,
            _kfiGlobalVariables,
            _eventsHandler,
            _integrationEvents,
            _eventNotifier,
            _itemProgressFactory,
            _cancellationToken,
            _memoryServices,
            _logger);
    }

}
