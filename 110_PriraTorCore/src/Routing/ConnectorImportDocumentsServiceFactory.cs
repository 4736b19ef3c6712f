/*
 * Builds the document import service for one route from the dependencies captured at construction.
 * Each Create call makes a fresh connector action executor factory and a plain import service.
 * When the route sets a positive consecutive-error limit, that service is wrapped in
 * DisableConnectorImportAfterConsecutiveErrors. The wrapper is handed the shared error counters,
 * placeholder replacer and SMTP exception handler.
 */
using PriraTor.Core.Routing.Managers;
using PriraTor.Configuration.Models;
using PriraTor.Core.Email;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing;

internal class ConnectorImportDocumentsServiceFactory
{
    private readonly ILogger _logger;
    private readonly RouteConfiguration _route;
    private readonly ConnectorServices _connectorServices;
    private readonly PlaceholderReplacer _placeholderReplacer;
    private readonly IIntegrationEvents _integrationEvents;
    private readonly ConsecutiveErrorCounters _consecutiveErrorCounter;
    private readonly ISmtpExceptionMessageHandler _smtpExceptionMessageHandler;

    public ConnectorImportDocumentsServiceFactory(ILogger logger, RouteConfiguration route, ConnectorServices connector_services,
        PlaceholderReplacer placeholder_replacer, IIntegrationEvents integration_events,
        ConsecutiveErrorCounters consecutive_error_counters, ISmtpExceptionMessageHandler smtp_exception_message_handler)
    {
        _logger = logger;
        _route = route;
        _connectorServices = connector_services;
        _placeholderReplacer = placeholder_replacer;
        _integrationEvents = integration_events;
        _consecutiveErrorCounter = consecutive_error_counters;
        _smtpExceptionMessageHandler = smtp_exception_message_handler;
    }

    public IConnectorImportDocumentsService Create()
    {
        // Built from the integration events held by this factory.
        var connector_action_executor = _connectorServices.CreateConnectorActionExecutorFactory(_integrationEvents);
        ConnectorImportDocumentsService import_docs_service = new ConnectorImportDocumentsService(_logger, 
            _route, _placeholderReplacer, connector_action_executor);
        
        // A limit of zero or less means no wrapping: a value of 0 or -1 returns the plain service,
        // while 3 returns the wrapper.
        if (_route.DisableAfterConsecutiveErrorCount <= 0)
            return import_docs_service;
        
        return new DisableConnectorImportAfterConsecutiveErrors(_logger, _route, _consecutiveErrorCounter, 
            _placeholderReplacer, _smtpExceptionMessageHandler, import_docs_service);
    }
}
