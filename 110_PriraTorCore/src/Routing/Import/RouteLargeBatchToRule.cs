/*
 * Sends each document of a large batch out through a named rule of the route. Route looks up the
 * rule named by the large-document setting and prepares a placeholder replacer that also knows the
 * given error message. It then combines the rule's general exception handler and an errors-folder
 * handler in copy mode. Each document is output in order through its own output manager; the first
 * failed output throws and leaves later documents unsent.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Output;
using PriraTor.Core.Routing.Placeholders;
using PriraTor.Documents;
using PriraTor.Kfis.Output;
using PriraTor.Placeholders;
using PriraTor.Routing;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Import;

internal class RouteLargeBatchToRule
{
    private readonly AppContext _appContext;
    private readonly IKfiGlobalsService _kfiGlobalVariables;
    private readonly RouteContext _routeContext;
    private readonly IRouteEvents _eventsHandler;
    private readonly IIntegrationEvents _integrationEvents;
    private readonly IItemProgressFactory _itemProgressFactory;
    private readonly IMemoryServices _memoryServices;
    private readonly IEventNotifier _eventNotifier;
    private readonly ILogger _logger;

    public RouteLargeBatchToRule(AppContext app_context, IKfiGlobalsService kfi_global_variables, RouteContext route_context, IRouteEvents events_handler, IIntegrationEvents integration_events, IEventNotifier event_notifier, IItemProgressFactory item_progress_factory, IMemoryServices memory_services, ILogger logger)
    {
        _appContext = app_context;
        _kfiGlobalVariables = kfi_global_variables;
        _routeContext = route_context;
        _eventsHandler = events_handler;
        _integrationEvents = integration_events;
        _itemProgressFactory = item_progress_factory;
        _memoryServices = memory_services;
        _eventNotifier = event_notifier;
        _logger = logger;
    }

    public async Task Route(IReadOnlyList<InputDocument> documents_to_move, string error_message,
        CancellationToken cancellation_token)
    {
        RouteConfiguration route = _routeContext.Route;

        PlaceholderReplacer document_placeholder_replacer = new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(_routeContext.Route);

        // The error handler is registered only on this clone, and the clone is what the output
        // call receives.
        PlaceholderReplacer error_placeholder_replacer = document_placeholder_replacer.Clone();
        error_placeholder_replacer.RegisterHandler(new RuleExceptionPlaceholderHandler(error_message));

        // A negative index means no rule has that name; a blank name and an unknown name throw
        // with different messages.
        int rule_index = RuleQueries.IndexOfRuleName(route, route.LargeDocumentHandling.MoveLargeFilesUsingRule);

        if (rule_index < 0)
        {
            if (string.IsNullOrEmpty(_routeContext.Route.LargeDocumentHandling.MoveLargeFilesUsingRule))
            {
                throw new ArgumentException("The large document target rule is blank");
            }

            throw new ArgumentException("The large document target rule '" + _routeContext.Route.LargeDocumentHandling.MoveLargeFilesUsingRule + "' does not exist");
        }

        // Custom exception handling
        DocumentOutputManagerFactory document_output_manager_factory = new(this._appContext, this._kfiGlobalVariables, this._eventsHandler, this._integrationEvents,
            this._routeContext, this._eventNotifier, this._itemProgressFactory, cancellation_token, this._memoryServices, _logger);

        // One factory serves both this handler and each document's output manager.
        var rule_general_exception_handler = new GeneralExceptionRuleExceptionHandler(document_output_manager_factory, _logger);
        var errors_folder_exception_handler = new ErrorsFolderExceptionHandler(_appContext, ErrorsFolderExceptionHandler.FileMode.Copy, _logger);

        var exception_handler = new RouteExceptionHandlerCollection(rule_general_exception_handler, errors_folder_exception_handler);

        foreach (InputDocument document_to_move in documents_to_move)
        {
            // Each input gets a new empty document; its files reach the output through the output
            // context instead.
            OversizedBatchDocument document = new();

            DocumentOutputManager document_output_manager = document_output_manager_factory.Create(document, rule_index);

            // Files the rule can't handle are copied rather than moved.
            var output_folder = new OutputDocumentOptions { FileAction = UnsupportedFileActions.Copy };

            DocumentOutputContext document_output_context = new()
            {
                OriginalSourceDocument = document_to_move.SourceFile,
                SourceIndexFile = document_to_move.IndexFile,
                ZoneExceptionsFile = document_to_move.ZoneExceptionsFile,
                WorkingFileName = String.Empty,
                SupportsImageOperations = true,
                IntegrationEvents = this._integrationEvents
            };

            // Actual output of document takes place here
            var output = await document_output_manager.OutputDocumentToTargets(document_output_context, output_folder, String.Empty, error_placeholder_replacer, exception_handler);

            // Documents are awaited one at a time, so a failure throws a generic exception after
            // earlier documents have already been output.
            if (!output.Success)
            {
                throw new Exception("Failed to move large document");
            }
        }
    }
}
