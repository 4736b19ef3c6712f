// Stand-in for the NORVETRA web apps server (account and remote-indexing API), which cannot be reached from here. It
// serves the calls 140's connector makes (through 081/212's clients), on 127.0.0.1: GET /api/account answers the
// user the API key belongs to; POST /api/indexing/upload takes the multipart upload (its "payload" JSON part: target,
// filename, metadata, notes; and its "file" part), keeps it as a new item and answers {"id"}. A request whose
// "Authorization: Key <key>" is not the server's key gets 401.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Microsoft.Net.Http.Headers;

namespace Stubs.NorvetraService;

public sealed class NorvetraServer : IAsyncDisposable
{
    public record Item(Guid Id, string FileName, byte[] Content, JsonObject Payload);

    private readonly List<Item> _items = new();
    private readonly string _key;
    private readonly string _user;
    private readonly WebApplication _app;

    public string BaseUrl { get; private set; } = string.Empty;

    public IReadOnlyList<Item> Items => _items;

    private NorvetraServer(string key, string user)
    {
        _key = key;
        _user = user;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapGet("/api/account", (Func<HttpContext, Task<IResult>>)(c => Answer(c, () =>
            Task.FromResult(Json(new JsonObject { ["id"] = _user, ["name"] = _user, ["email"] = _user + "@127.0.0.1", ["authenticated"] = true })))));
        _app.MapPost("/api/indexing/upload", (Func<HttpContext, Task<IResult>>)(c => Answer(c, async () =>
        {
            var boundary = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(c.Request.ContentType).Boundary).Value;
            var reader = new MultipartReader(boundary!, c.Request.Body);
            JsonObject? payload = null;
            (string Name, byte[] Content)? file = null;
            for (var section = await reader.ReadNextSectionAsync(); section != null; section = await reader.ReadNextSectionAsync())
            {
                var disposition = ContentDispositionHeaderValue.Parse(section.ContentDisposition);
                using var content = new MemoryStream();
                await section.Body.CopyToAsync(content);
                if (disposition.Name.Value == "payload")
                    payload = JsonNode.Parse(content.ToArray()) as JsonObject;
                else if (disposition.Name.Value == "file")
                    file = (HeaderUtilities.RemoveQuotes(disposition.FileName).Value ?? string.Empty, content.ToArray());
            }

            if (payload == null || file == null || payload["target"] is not JsonObject target || target.Count == 0)
                return Json(new JsonObject { ["message"] = "An upload needs its payload, a target and its file" }, StatusCodes.Status400BadRequest);

            var item = new Item(Guid.NewGuid(), file.Value.Name, file.Value.Content, payload);
            lock (_items) _items.Add(item);
            return Json(new JsonObject { ["id"] = item.Id.ToString() });
        })));
    }

    private static IResult Json(JsonObject body, int status_code = StatusCodes.Status200OK) => Results.Text(body.ToJsonString(), "application/json", statusCode: status_code);

    private async Task<IResult> Answer(HttpContext context, Func<Task<IResult>> result)
    {
        if (context.Request.Headers.Authorization.ToString() != "Key " + _key)
            return Json(new JsonObject { ["message"] = "The API key is not valid" }, StatusCodes.Status401Unauthorized);

        return await result();
    }

    public static async Task<NorvetraServer> StartAsync(string key, string user)
    {
        var server = new NorvetraServer(key, user);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First().TrimEnd('/');
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
