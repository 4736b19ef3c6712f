using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Configuration.Models;
using PriraTor.Routing;
using PriraTor.Routing.Metrics;
using PriraTor.Server;
using PriraTor.Server.Events;
using PriraTor.Server.Web;
using PriraTor.WebServices;
using PriraTor.WebServices.Hosting;
using Server.Tests.Common;

namespace Server.Tests.Core;

/// <summary>
/// The routing server's web API (Core's PriraTor.Server.Web.Startup, hosted by 190's WebServiceHost) as
/// RouteService starts it: on the address the server settings give (here http://127.0.0.1:port/), answering
/// from the route server, the route store and the metrics, behind the service API key when one is set.
/// </summary>
public sealed class RoutingWebApiTests
{
    [Fact]
    public async Task Web_api_listens_on_the_configured_loopback_address_and_answers_from_the_route_server()
    {
        var port = Programs.FreePort();
        var settings = new ServerSettings { BaseAddress = $"http://127.0.0.1:{port}/", ServiceApiKey = "key-1" };
        var metrics = new RouteServerMetrics();
        metrics.Routes.Add("Invoices", new RouteMetrics("Invoices"));
        metrics.Routes["Invoices"].IncrementImportedDocumentCount();
        var route = new RouteConfiguration { Name = "Invoices" };
        route.Meta.Uid = "route-1";

        var startup = new Startup(NullLogger.Instance,
            new ServiceConfiguration { AuthenticationOptions = new AuthenticationOptions { ServiceApiKey = settings.ServiceApiKey } },
            new FakeFileLogger(), new FakeIdentification(), new FakeRouteServer(), new FakeRouteStore([route]), null!, null!,
            new RoutingEventBus(), metrics, new RouteChainManager(new List<RouteUid>()), null!, null!, null!, null!);

        using var logger_factory = LoggerFactory.Create(_ => { });
        using var host = new WebServiceHost(logger_factory);
        host.Start(new StartOptions { BaseAddress = settings.BaseAddress }, startup.ConfigureServices, startup.Configure);
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri(settings.BaseAddress) };

            Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("api/server")).StatusCode);

            client.DefaultRequestHeaders.Add("X-Api-Key", "key-1");
            var identification = await client.GetFromJsonAsync<JsonElement>("api/server");
            Assert.Equal("Server A", identification.GetProperty("name").GetString());
            Assert.Equal(3, identification.GetProperty("instanceNumber").GetInt32());

            var status = await client.GetFromJsonAsync<JsonElement>("api/server/status");
            Assert.Equal("Running", status.GetProperty("status").GetString());

            var routes = await client.GetFromJsonAsync<JsonElement>("api/routes");
            var only_route = Assert.Single(routes.GetProperty("value").EnumerateArray());
            Assert.Equal("route-1", only_route.GetProperty("uid").GetString());

            var server_metrics = await client.GetFromJsonAsync<JsonElement>("api/metrics");
            Assert.Equal(1, server_metrics.GetProperty("totalImportedDocumentCount").GetInt64());
        }
        finally
        {
            host.Stop();
        }
    }


    private sealed class FakeFileLogger : IFileLogger
    {
        public bool Enabled { get; set; }
        public PriraTor.Server.Api.Contracts.Models.LogLevel MinSeverity { get; set; }
        public string LogDirectory => "/logs";
        public string CurrentFilePath => "/logs/today.log";
    }
}
