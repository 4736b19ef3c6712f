/*
 * Imports documents for a route through a connector without any user interface. The interface
 * exposes a single import call that takes a profile, a base import folder and a cancellation
 * token. The implementation keeps the logger, route, placeholder replacer and executor factory it
 * was built with. It forwards each call to ConnectorsUtil.ImportDocumentsForRoute, adding a no-UI
 * context made from the logger.
 */
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Core.Routing.Managers
{
    /// <summary>
    /// Lets callers, and wrappers such as the consecutive-error decorator, treat any import
    /// implementation the same way.
    /// </summary>
    interface IConnectorImportDocumentsService
    {
        Task<ImportedDocumentsResult> ImportDocuments(ImportConnectorProfile import_profile, string base_import_folder, CancellationToken cancellation_token);
    }

    class ConnectorImportDocumentsService : IConnectorImportDocumentsService
    {
        readonly ILogger _logger;
        readonly RouteConfiguration _route;
        readonly PlaceholderReplacer _placeholderReplacer;
        readonly ConnectorActionExecutorFactory _connectorActionExecutorFactory;

        public ConnectorImportDocumentsService(ILogger logger, RouteConfiguration route, PlaceholderReplacer placeholder_replacer, ConnectorActionExecutorFactory connector_action_executor_factory)
        {
            _logger = logger;
            _route = route;
            _placeholderReplacer = placeholder_replacer;
            _connectorActionExecutorFactory = connector_action_executor_factory;
        }

        public Task<ImportedDocumentsResult> ImportDocuments(ImportConnectorProfile import_profile, string base_import_folder, CancellationToken cancellation_token)
        {
            // The route is fixed per instance, so the profile passed in is imported in the context
            // of that one route.
            return ConnectorsUtil.ImportDocumentsForRoute(_connectorActionExecutorFactory,
                                                          _route,
                                                          import_profile,
                                                          base_import_folder,
                                                          _placeholderReplacer,
                                                          ConnectorUIContext.NoUI(_logger),
                                                          cancellation_token,
                                                          _logger);
        }
    }
}
