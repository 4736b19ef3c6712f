/*
 * Routes a batch document to a recognition route instead of a rule's normal folder target. It
 * passes every shared dependency on to DocumentOutputManagerBase and keeps only the recognition
 * route itself. It overrides two hooks: one builds the routing target, and the other writes the
 * start-of-output log line.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Events.Documents;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Routing.Placeholders;
using PriraTor.Routing;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Output;

public class FormsRecognitionDocumentOutputManager(
    BatchDocument document,
    RouteContext route_context,
    int matched_rule_index,
    RouteConfiguration recognition_route,
    AppContext app_context,
    IKfiGlobalsService kfi_global_variables,
    IRouteEvents events_handler,
    IIntegrationEvents integration_events,
    IEventNotifier event_notifier,
    IItemProgressFactory item_progress_factory,
    CancellationToken cancellation_token,
    IMemoryServices memory_services,
    ILogger logger)
    : DocumentOutputManagerBase(document, route_context, matched_rule_index, app_context, kfi_global_variables,
        events_handler, integration_events, event_notifier, item_progress_factory, cancellation_token, memory_services, logger)
{
    private readonly RouteConfiguration _recognitionRoute = recognition_route;

    protected override IRouteTarget CreateRoutingTarget(PlaceholderReplacer placeholder_replacer, AppContext app_context)
    {
        // The target takes its folder from the recognition route. Its naming and copy options come
        // from the matched rule. It also shares the base manager's placeholder replacer.
        return new RecognitionRouteTarget(Rule(), _recognitionRoute, placeholder_replacer, app_context, _logger);
    }

    protected override void LogStartingOutput()
    {
        // The rule index is logged one-based, so a matched_rule_index of 0 logs as "rule #1".
        _logger.LogInformation(
            "Routing to Recognised Route '{route_name}' using rule #{rule_index} '{rulename}'",
            _recognitionRoute.Name, _matchedRuleIndex + 1, Rule().Name);
    }

}
