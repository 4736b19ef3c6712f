// Stand-in for the Australian Business Register's JSON lookup service (abr.business.gov.au/json), which
// cannot be reached from here. It serves the two calls 044's ABN lookup makes, on 127.0.0.1, over a small
// register that its owner fills (Add): MatchingNames.aspx searches the names, AbnDetails.aspx finds one ABN.
// Answers are wrapped in "callback(...)" as the service does; an unknown guid gets the service's error
// message in place of results.
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.AbnLookupService;

public sealed class AbnLookupServer : IAsyncDisposable
{
    public record Entity(string Abn, string EntityName, string State, string PostCode, bool Active = true);

    private readonly List<Entity> _register = new();
    private readonly WebApplication _app;

    /// <summary>The authentication guid that the register accepts.</summary>
    public string Guid { get; }

    public string BaseUrl { get; private set; }

    /// <summary>Every request path and query received, in order.</summary>
    public List<string> Requests { get; } = new();

    private AbnLookupServer(string guid)
    {
        Guid = guid;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapGet("/json/MatchingNames.aspx", (HttpContext c) => answer(c, () =>
        {
            var name = c.Request.Query["name"].ToString();
            var max = int.TryParse(c.Request.Query["maxResults"], out var m) ? m : 10;
            var names = _register
                .Where(e => e.EntityName.Contains(name, StringComparison.OrdinalIgnoreCase))
                .Take(max)
                .Select(e => new
                {
                    e.Abn,
                    AbnStatus = e.Active ? "0000000001" : "0000000002",
                    IsCurrent = e.Active,
                    Name = e.EntityName,
                    NameType = "Entity Name",
                    Postcode = e.PostCode,
                    Score = 100 * name.Length / Math.Max(1, e.EntityName.Length),
                    e.State
                });
            return new { Message = "", Names = names };
        }));
        _app.MapGet("/json/AbnDetails.aspx", (HttpContext c) => answer(c, () =>
        {
            var abn = c.Request.Query["abn"].ToString().Replace(" ", "");
            var entity = _register.FirstOrDefault(e => e.Abn == abn);
            return entity == null
                ? new { Abn = "", AbnStatus = "", EntityName = "", Message = "Search text is not a valid ABN or ACN" } as object
                : new { entity.Abn, AbnStatus = entity.Active ? "Active" : "Cancelled", entity.EntityName, Message = "", Postcode = entity.PostCode, entity.State };
        }));
    }

    private IResult answer(HttpContext context, Func<object> result)
    {
        lock (Requests) Requests.Add(context.Request.Path + context.Request.QueryString);
        object body = context.Request.Query["guid"] == Guid
            ? result()
            : new { Message = "The GUID entered is not recognised as a Registered Party", Names = Array.Empty<object>() };
        var json = JsonSerializer.Serialize(body, new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.Never });
        return Results.Text($"callback({json})", "text/javascript");
    }

    public void Add(Entity entity) => _register.Add(entity);

    public static async Task<AbnLookupServer> StartAsync(string guid)
    {
        var server = new AbnLookupServer(guid);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First().TrimEnd('/');
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
