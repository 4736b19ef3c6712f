/*
 * Immutable MediatR notification published by Reset when timing restarts while a timeout is open.
 * EventId matches the earlier timeout notification, and ElapsedMilliseconds is the time up to that
 * restart.
 */
using System;
using PriraTor.Core.Documents;
using MediatR;

namespace PriraTor.Core.Routing;

internal class RouteProcessingTimeoutResolvedNotification : INotification
{
    public RouteProcessingTimeoutResolvedNotification(Guid event_id, string route_name,
        SourceFile source_document, long elapsed_milliseconds)
    {
        EventId = event_id;
        RouteName = route_name;
        SourceDocument = source_document;
        ElapsedMilliseconds = elapsed_milliseconds;
    }

    public Guid EventId { get; }
    public string RouteName { get; } 
    public SourceFile SourceDocument { get;}
    public long ElapsedMilliseconds { get; }
}
