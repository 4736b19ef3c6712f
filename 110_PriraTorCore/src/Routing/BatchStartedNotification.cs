/*
 * Notification carrying a route name and source document; BatchStartedHandler forwards only the
 * document.
 */
using PriraTor.Core.Documents;
using MediatR;

namespace PriraTor.Core.Routing;

internal class BatchStartedNotification(string route_name, SourceFile source_document) : INotification
{
    public string RouteName { get; } = route_name;
    public SourceFile SourceDocument { get; set; } = source_document;
}
