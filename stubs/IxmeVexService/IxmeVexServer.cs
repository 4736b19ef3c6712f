// Stand-in for the IxmeVex practice-management Web API, which cannot be reached from here. It serves the calls 206's
// connector makes (through 150's IxmeVexClient), on 127.0.0.1, over the matters and documents it holds:
// POST /api/v1/documents/data stores the multipart upload (its "data" part, the document's JSON, and its "file" part)
// and answers the new document with its id ("newDocument"); GET /api/v1/matters answers the matters its owner added
// (Add) whose number, title or client name contain the keywords (a blank keyword matches all), cut to pageSize
// ("matters": totalCount and rows); GET /api/v1/workitems answers the work items it holds whose employeeID and matterID
// match the ones given ("workitems"). Every answer is the API's wrapper {"success", ...}, with the member names 150's
// reply types read. A request without the registration's client, vendor and user keys gets 401.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.IxmeVexService;

public sealed class IxmeVexServer : IAsyncDisposable
{
    public record Matter(Guid Id, string MatterNumber, string Title, string ClientName);

    public record StoredDocument(Guid Id, string FileName, byte[] Content, JsonObject Data);

    public record Workitem(Guid Id, Guid EmployeeId, Guid MatterId, string Title);

    private readonly List<Matter> _matters = new();
    private readonly List<StoredDocument> _documents = new();
    private readonly List<Workitem> _workitems = new();
    private readonly (string Client, string Vendor, string User) _keys;
    private readonly WebApplication _app;

    public string BaseUrl { get; private set; } = string.Empty;

    public IReadOnlyList<StoredDocument> Documents => _documents;

    public List<string> Requests { get; } = new();

    private IxmeVexServer(string client_key, string vendor_key, string user_key)
    {
        _keys = (client_key, vendor_key, user_key);
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        // Typed as a Func so the answer is written (a plain HttpContext -> Task lambda would bind as a RequestDelegate).
        _app.MapPost("/api/v1/documents/data", (Func<HttpContext, Task<IResult>>)(c => Answer(c, async () =>
        {
            var form = await c.Request.ReadFormAsync();
            var file = form.Files["file"];
            if (file == null || JsonNode.Parse(form["data"].ToString()) is not JsonObject data)
                return Json(new JsonObject { ["success"] = false, ["error"] = new JsonObject { ["displayMessage"] = "A document needs its data and its file" } }, StatusCodes.Status400BadRequest);

            using var content = new MemoryStream();
            await file.CopyToAsync(content);
            var document = new StoredDocument(Guid.NewGuid(), file.FileName, content.ToArray(), data);
            lock (_documents) _documents.Add(document);

            var answer = (JsonObject)data.DeepClone();
            answer["id"] = document.Id.ToString();
            return Json(new JsonObject { ["success"] = true, ["newDocument"] = answer });
        })));
        _app.MapGet("/api/v1/matters", (Func<HttpContext, Task<IResult>>)(c => Answer(c, () =>
        {
            var keywords = c.Request.Query["keywords"].ToString().Trim();
            var page_size = int.TryParse(c.Request.Query["pageSize"], out var size) && size > 0 ? size : int.MaxValue;
            List<Matter> found;
            lock (_matters)
                found = _matters.Where(m => keywords.Length == 0 || new[] { m.MatterNumber, m.Title, m.ClientName }.Any(v => v.Contains(keywords, StringComparison.OrdinalIgnoreCase))).ToList();

            var rows = new JsonArray(found.Take(page_size).Select(m => (JsonNode)new JsonObject
            {
                ["id"] = m.Id.ToString(), ["matterNumber"] = m.MatterNumber, ["title"] = m.Title, ["clientName"] = m.ClientName
            }).ToArray());
            return Task.FromResult(Json(new JsonObject { ["success"] = true, ["matters"] = new JsonObject { ["totalCount"] = found.Count, ["rows"] = rows } }));
        })));
        _app.MapGet("/api/v1/workitems", (Func<HttpContext, Task<IResult>>)(c => Answer(c, () =>
        {
            bool Matches(string key, Guid id) => c.Request.Query[key].ToString() is var value && (value.Length == 0 || Guid.Parse(value) == id);
            List<Workitem> found;
            lock (_workitems)
                found = _workitems.Where(w => Matches("employeeID", w.EmployeeId) && Matches("matterID", w.MatterId)).ToList();

            var rows = new JsonArray(found.Select(w => (JsonNode)new JsonObject
            {
                ["id"] = w.Id.ToString(), ["employeeID"] = w.EmployeeId.ToString(), ["matterID"] = w.MatterId.ToString(), ["title"] = w.Title
            }).ToArray());
            return Task.FromResult(Json(new JsonObject { ["success"] = true, ["workitems"] = new JsonObject { ["totalCount"] = found.Count, ["rows"] = rows } }));
        })));
    }

    private static IResult Json(JsonObject body, int status_code = StatusCodes.Status200OK) => Results.Text(body.ToJsonString(), "application/json", statusCode: status_code);

    public void Add(Matter matter)
    {
        lock (_matters) _matters.Add(matter);
    }

    public void Add(Workitem workitem)
    {
        lock (_workitems) _workitems.Add(workitem);
    }

    private async Task<IResult> Answer(HttpContext context, Func<Task<IResult>> result)
    {
        lock (Requests) Requests.Add(context.Request.Path + context.Request.QueryString);
        var headers = context.Request.Headers;
        if (headers["client-key"] != _keys.Client || headers["vendor-key"] != _keys.Vendor || headers["user-key"] != _keys.User)
            return Json(new JsonObject { ["success"] = false, ["error"] = new JsonObject { ["displayMessage"] = "The registration keys are not valid" } }, StatusCodes.Status401Unauthorized);

        return await result();
    }

    public static async Task<IxmeVexServer> StartAsync(string client_key, string vendor_key, string user_key)
    {
        var server = new IxmeVexServer(client_key, vendor_key, user_key);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First().TrimEnd('/');
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
