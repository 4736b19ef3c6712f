// The route server, identification and route store that Core's routing web API (Startup) takes, for the tests that
// start it in-process.
using PriraTor.Configuration.Models;
using PriraTor.Routing;
using PriraTor.Server;
using PriraTor.Server.Web;

namespace Server.Tests.Common;

internal sealed class FakeIdentification : IServerIdentification
{
    public string Name => "Server A";
    public string Description => "Test server";
    public int InstanceNumber => 3;
}

internal sealed class FakeRouteServer : IRouteServer
{
    public IServerIdentification Identification { get; } = new FakeIdentification();
    public ServerStatus Status => ServerStatus.Running;
    public event EventHandler<AbortReason>? Aborting { add { } remove { } }
    public void Start() { }
    public void Stop() { }
    public bool Wait(TimeSpan timeout) => true;
}

internal sealed class FakeRouteStore(params RouteConfiguration[] routes) : IRouteStore
{
    public IEnumerable<RouteConfiguration> Routes => routes;
    public RouteConfiguration? FindByUid(RouteUid uid) => routes.FirstOrDefault(route => uid.Value == route.Meta.Uid);
    public void Update(RouteConfiguration changed) { }
    public void SetPrimaryRoute(RouteConfiguration? primary = null) { }
    public void SaveChanges() { }
}
