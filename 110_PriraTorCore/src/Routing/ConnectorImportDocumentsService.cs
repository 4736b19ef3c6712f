/*
 * Imports documents for one route by delegating to the connector action executor factory. It
 * passes along the route, placeholder replacer and logger fixed at construction, and holds no
 * other state. ConnectorImportDocumentsServiceFactory creates this service and may wrap it.
 */
using PriraTor.Core.Routing.Managers;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing;

internal class ConnectorImportDocumentsService(ILogger logger, RouteConfiguration route, 
    PlaceholderReplacer placeholder_replacer, ConnectorActionExecutorFactory connector_action_executor_factory)
    : IConnectorImportDocumentsService
{
    private readonly ILogger _logger = logger;
    private readonly RouteConfiguration _route = route;
    private readonly PlaceholderReplacer _placeholderReplacer = placeholder_replacer;
    private readonly ConnectorActionExecutorFactory _connectorActionExecutorFactory = connector_action_executor_factory;

    public Task<ImportedDocumentsResult> ImportDocuments(ImportConnectorProfile import_profile, 
        string base_import_folder, CancellationToken cancellation_token)
    {
        // A no-UI connector context is built from this service's logger, and the caller's
        // cancellation token is passed through unchanged.
        return _connectorActionExecutorFactory.ImportDocumentsForRoute(_route, import_profile, base_import_folder,
            _placeholderReplacer, ConnectorUIContext.NoUI(_logger), cancellation_token, _logger);
    }
}
