/*
 * Immutable MediatR notification published when a route or batch first runs past its limit.
 * EventId ties it to the later resolved notification, and SourceDocument is null when no batch is
 * active.
 */
using System;
using PriraTor.Core.Documents;
using MediatR;

namespace PriraTor.Core.Routing;

internal class RouteProcessingTimeoutNotification : INotification
{
    public RouteProcessingTimeoutNotification(Guid event_id, string route_name, SourceFile source_document,
       long limit_milliseconds, long elapsed_milliseconds)
    {
        EventId = event_id;
        RouteName = route_name;
        SourceDocument = source_document;
        LimitMilliseconds = limit_milliseconds;
        ElapsedMilliseconds = elapsed_milliseconds;
    }
    
    public Guid EventId { get; }
    public string RouteName { get; }
    public SourceFile SourceDocument { get; }
    public long LimitMilliseconds { get; }
    public long ElapsedMilliseconds { get; }
}
