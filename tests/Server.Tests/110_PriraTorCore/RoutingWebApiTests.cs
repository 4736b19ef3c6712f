using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using Server.Tests.Common;

namespace Server.Tests.Core;

/// <summary>
/// The routing server's web API (Core's PriraTor.Server.Web.Startup, hosted by 190's WebServiceHost) as
/// RouteService starts it: on the address the server settings give (here http://127.0.0.1:port/), answering
/// from the route server, the route store and the metrics, behind the service API key when one is set.
/// </summary>
public sealed class RoutingWebApiTests : IDisposable
{
    private readonly string _commonData = Directory.CreateTempSubdirectory("routing-api-").FullName;

    public void Dispose() => Directory.Delete(_commonData, true);

    [Fact]
    public async Task Web_api_listens_on_the_configured_loopback_address_and_answers_from_the_route_server()
    {
        var settings = new ApplicationConfiguration();
        settings.ServerSettings.Name = "Server A";
        settings.ServerSettings.Description = "Test server";
        settings.ServerSettings.ServiceApiKey = "key-1";
        var route = new RouteConfiguration { Name = "Invoices" };
        route.Meta.Uid = "9b2f4c1e-0d3a-4e6b-8f7a-1c2d3e4f5a6b";
        settings.Routes.Add(route);

        using var api = new RoutingWebApi(_commonData, settings);
        api.Metrics.Routes["Invoices"].IncrementImportedDocumentCount();
        using var client = new HttpClient { BaseAddress = new Uri(api.BaseAddress) };

        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("api/server")).StatusCode);

        client.DefaultRequestHeaders.Add("X-Api-Key", "key-1");
        var identification = await client.GetFromJsonAsync<JsonElement>("api/server");
        Assert.Equal("Server A", identification.GetProperty("name").GetString());
        Assert.Equal(ApplicationInstance.ApplicationInfo.InstanceNumber, identification.GetProperty("instanceNumber").GetInt32());

        // The route server is not routing: routing starts behind the licence check.
        var status = await client.GetFromJsonAsync<JsonElement>("api/server/status");
        Assert.Equal("Stopped", status.GetProperty("status").GetString());

        var routes = await client.GetFromJsonAsync<JsonElement>("api/routes");
        // The settings' route and the "_Default" route that the settings validation adds.
        Assert.Equal(["Invoices", "_Default"], routes.GetProperty("value").EnumerateArray().Select(r => r.GetProperty("name").GetString()).Order(StringComparer.Ordinal));
        Assert.Contains(routes.GetProperty("value").EnumerateArray(), r => r.GetProperty("uid").GetString() == route.Meta.Uid);

        var server_metrics = await client.GetFromJsonAsync<JsonElement>("api/metrics");
        Assert.Equal(1, server_metrics.GetProperty("totalImportedDocumentCount").GetInt64());

        using var no_files = new MultipartFormDataContent();
        Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsync($"api/routes/{Guid.NewGuid()}/import", no_files)).StatusCode);
    }
}
