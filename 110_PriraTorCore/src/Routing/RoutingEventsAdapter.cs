/*
 * Turns `IRouteEvents` callbacks from the route server into typed event objects published on the
 * routing event bus. Each method copies its arguments into a new event and publishes it straight
 * away. `OnFinishDocument` is the only one that adds data of its own: a routed-document total
 * computed from the shared server metrics.
 */
using PriraTor.Documents.Abstractions;
using PriraTor.Routing;
using PriraTor.Server.Events;
using PriraTor.Server.Metrics;

namespace PriraTor.Core.Routing;

internal class RoutingEventsAdapter : IRouteEvents
{
    private readonly IRoutingEventPublisher _eventBus;
    private readonly IRouteServerMetrics _serverMetrics;

    public RoutingEventsAdapter(IRoutingEventPublisher event_bus, IRouteServerMetrics server_metrics)
    {
        _eventBus = event_bus;
        _serverMetrics = server_metrics;
    }

    public void OnStartRoute(string route_name)
    {
        _eventBus.Publish(new StartRouteEvent { RouteName = route_name });
    }

    public void OnStatusChanged(string status_text)
    {
        _eventBus.Publish(new StatusChangedEvent { StatusText = status_text });
    }

    public void OnScheduleInfoChanged(string schedule_info_text, bool uses_scheduling)
    {
        _eventBus.Publish(new ScheduleInfoChangedEvent { Text = schedule_info_text, UsesScheduling = uses_scheduling });
    }

    public void OnPollingCountdown(int seconds_remaining)
    {
        _eventBus.Publish(new PollingCountdownEvent { SecondsRemaining = seconds_remaining });
    }

    public void OnStartDocument(IFilePageReference page_reference)
    {
        _eventBus.Publish(new StartDocumentEvent { PageReference = page_reference });
    }

    public void OnRuleTextChanged(string rule_match_text)
    {
        _eventBus.Publish(new RuleTextChangedEvent { MatchedText = rule_match_text });
    }

    public void OnStartRule(string target_file_name, string rule_action, string rule_name)
    {
        _eventBus.Publish(new StartRuleEvent
        {
            TargetFileName = target_file_name,
            RuleAction = rule_action,
            RuleName = rule_name
        });
    }

    public void OnFinishRule(string rule_action)
    {
        _eventBus.Publish(new FinishRuleEvent { RuleAction = rule_action });
    }

    public void OnFinishDocument()
    {
        // A running total across all routes, recomputed from the metrics on each call and not a
        // per-document count. It adds each route's errors-folder count to the output counts of all
        // its rules. For example, route A with 2 errors and rules outputting 3 and 4, plus route B
        // with 0 errors and one rule outputting 1, gives 10.
        var routed_document_count = _serverMetrics.Routes.Sum(route =>
            route.MovedToErrorsFolderCount + route.Rules.Sum(route_rule => route_rule.OutputDocumentCount));

        _eventBus.Publish(new FinishDocumentEvent
        {
            RoutedDocumentCount = routed_document_count
        });
    }

    public void OnStartBatch(Guid id)
    {
        _eventBus.Publish(new StartBatchEvent { BatchId = id });
    }

    public void OnFinishBatch(Guid id)
    {
        _eventBus.Publish(new FinishBatchEvent { BatchId = id });
    }
}
