using PriraTor.Core.Routing;
using PriraTor.Routing.Metrics;
using PriraTor.Server.Events;

namespace Server.Tests.Core;

/// <summary>
/// The desktop client's route form (210, RouteFormRouteEventSink) takes the route server's events as one
/// IRoutingEventSubscriber on the route service's event bus: what the route server reports through Core's events
/// adapter reaches it, in order, until the subscription ends.
/// </summary>
public sealed class RouteFormEventsTests
{
    private sealed class RecordingSubscriber : IRoutingEventSubscriber
    {
        public List<IRoutingEvent> Received { get; } = new();

        public void EventReceived(IRoutingEvent message) => Received.Add(message);
    }

    [Fact]
    public void Route_server_events_reach_the_route_forms_subscriber_until_it_unsubscribes()
    {
        var bus = new RoutingEventBus();
        var subscriber = new RecordingSubscriber();
        var subscription = bus.Subscribe(subscriber);
        var events = new RoutingEventsAdapter(bus, new RouteServerMetrics());

        events.OnStartRoute("Invoices");
        events.OnStartRule("scan.tif", "Copy", "Rule 1");
        subscription.Dispose();
        events.OnStatusChanged("Stopped");

        Assert.Collection(subscriber.Received,
            e => Assert.Equal("Invoices", Assert.IsType<StartRouteEvent>(e).RouteName),
            e => Assert.Equal("Rule 1", Assert.IsType<StartRuleEvent>(e).RuleName));
    }
}
