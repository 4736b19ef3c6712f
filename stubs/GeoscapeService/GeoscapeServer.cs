// Stand-in for the Geoscape address API (api.psma.com.au), which cannot be reached from here. It serves the
// two calls 046's Geoscape endpoint makes, on 127.0.0.1, over an address list its owner fills (Add):
// /v1/predictive/address suggests the addresses containing the query (optionally within the states named by
// stateTerritory), /v1/addresses/{id} returns one address with its details. A request without the API key
// in its Authorization header gets 401, as the service answers.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.GeoscapeService;

public sealed class GeoscapeServer : IAsyncDisposable
{
    public record Address(string Id, string Street, string Locality, string State, string Postcode, string Lga)
    {
        public string Formatted => $"{Street}, {Locality} {State} {Postcode}";
    }

    private readonly List<Address> _addresses = new();
    private readonly WebApplication _app;

    public string ApiKey { get; }

    public string BaseUrl { get; private set; }

    public List<string> Requests { get; } = new();

    private GeoscapeServer(string apiKey)
    {
        ApiKey = apiKey;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapGet("/v1/predictive/address", (HttpContext c) => answer(c, () =>
        {
            var query = c.Request.Query["query"].ToString();
            var states = c.Request.Query["stateTerritory"].ToString()
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var suggest = _addresses
                .Where(a => a.Formatted.Contains(query, StringComparison.OrdinalIgnoreCase))
                .Where(a => states.Length == 0 || states.Contains(a.State, StringComparer.OrdinalIgnoreCase))
                .Select((a, i) => new { address = a.Formatted, id = a.Id, rank = i.ToString() });
            return Results.Json(new { suggest });
        }));
        _app.MapGet("/v1/addresses/{id}", (HttpContext c, string id) => answer(c, () =>
        {
            var a = _addresses.FirstOrDefault(x => x.Id == id);
            return a == null
                ? Results.NotFound(new { message = $"Address {id} not found" })
                : Results.Json(new
                {
                    addressId = a.Id,
                    addressDetails = new { formattedAddress = a.Formatted, localityName = a.Locality, stateTerritory = a.State, postcode = a.Postcode },
                    localGovernmentArea = new { lgaName = a.Lga }
                });
        }));
    }

    private IResult answer(HttpContext context, Func<IResult> result)
    {
        lock (Requests) Requests.Add(context.Request.Path + context.Request.QueryString);
        return context.Request.Headers.Authorization.ToString() == ApiKey
            ? result()
            : Results.Json(new { message = "Invalid API key" }, statusCode: StatusCodes.Status401Unauthorized);
    }

    public void Add(Address address) => _addresses.Add(address);

    public static async Task<GeoscapeServer> StartAsync(string apiKey)
    {
        var server = new GeoscapeServer(apiKey);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First().TrimEnd('/');
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
