/*
 * Defines the callbacks that report routing progress: route start, status text, polling countdown,
 * schedule info, per-document and per-rule start and finish, and batch start and finish keyed by a
 * Guid. RouteEventStub gives every member an empty body.
 */
using PriraTor.Documents.Abstractions;

namespace PriraTor.Routing;

public interface IRouteEvents
{
    void OnStartRoute(string route_name);
    void OnStatusChanged(string status_text);
    void OnPollingCountdown(int seconds_remaining);
    void OnStartDocument(IFilePageReference page_reference);
    void OnScheduleInfoChanged(string schedule_info_text, bool uses_scheduling);
    void OnRuleTextChanged(string rule_match_text);
    void OnStartRule(string target_file_name, string rule_action, string rule_name);
    void OnFinishRule(string rule_action);
    void OnFinishDocument();

    void OnStartBatch(Guid id);
    void OnFinishBatch(Guid id);
}

/// <summary>
/// Listener that discards every event; use it where a caller needs an IRouteEvents but nothing
/// observes progress.
/// </summary>
internal class RouteEventStub : IRouteEvents
{
    public void OnFinishDocument() { }
    public void OnStartBatch(Guid id) { }
    public void OnFinishBatch(Guid id) { }
    public void OnFinishRule(string rule_action) { }
    public void OnRuleTextChanged(string rule_match_text) { }
    public void OnStartDocument(IFilePageReference page_reference) { }
    public void OnScheduleInfoChanged(string schedule_info_text, bool uses_scheduling) { }
    public void OnStartRoute(string route_name) { }
    public void OnStartRule(string target_file_name, string rule_action, string rule_name) { }
    public void OnStatusChanged(string status_text) { }
    public void OnPollingCountdown(int seconds_remaining) { }
}
