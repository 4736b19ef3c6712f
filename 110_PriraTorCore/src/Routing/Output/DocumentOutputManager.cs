/*
 * Specialises the shared output manager for a rule-based route. All state and the output pipeline
 * live in the base class. This subclass only supplies the routing target built from the matched
 * rule and the log line that announces the start of output.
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
    public class DocumentOutputManager : DocumentOutputManagerBase
    {
        public DocumentOutputManager(IBatchDocument document, RouteContext route_context, int matched_rule_index,
            AppContext app_context, IKfiGlobalsService kfi_global_variables, IRouteEvents events_handler,
            IIntegrationEvents integration_events, IEventNotifier event_notifier, IItemProgressFactory item_progress_factory,
            CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger) :
            base(document, route_context, matched_rule_index, app_context, kfi_global_variables, events_handler, integration_events, event_notifier, item_progress_factory, cancellation_token, memory_services, logger)
        {
        }

        protected override IRouteTarget CreateRoutingTarget(PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer, AppContext app_context)
        {
            // Each call creates a new RuleTarget from the rule returned by the base class's
            // Rule().
            return new RuleTarget(Rule(), placeholder_replacer, app_context);
        }

        protected override void LogStartingOutput()
        {
            // The stored index is logged plus one, so an index of 0 appears as "rule #1".
            _logger.LogInformation($"Routing using rule #{_matchedRuleIndex + 1} '{Rule().Name}'");
        }
    }
}
