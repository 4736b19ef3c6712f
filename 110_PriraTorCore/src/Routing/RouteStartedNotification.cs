/*
 * MediatR notification that carries the name of a route that has started.
 */
using MediatR;

namespace PriraTor.Core.Routing;

internal class RouteStartedNotification : INotification
{
    public RouteStartedNotification(string route_name)
    {
        RouteName = route_name;
    }

    public string RouteName { get; }
}
