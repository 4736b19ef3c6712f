// Stand-in for the FentaZo forms API, which cannot be reached from here. It serves the calls 191's email
// extractor makes (through 203's FentaZoClient), on 127.0.0.1, over the form responses its owner adds (AddResponse):
// GET /responses/{id} answers the response with its answers (a signature answer carries its files),
// GET /responses/{id}/files?page=&pageSize= pages through the response's uploaded files (pages count from 0),
// GET /files/{fileId} returns a file's bytes (the FileLink of each file points there). A request without the
// API key in its X-API-KEY header gets 401 with the API's error model; an unknown response gets 404.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.FentaZoService;

public sealed class FentaZoServer : IAsyncDisposable
{
    public record StoredFile(string Id, string FileName, byte[] Content, bool Signature = false);

    private readonly Dictionary<long, List<StoredFile>> _responses = new();
    private readonly WebApplication _app;

    public string ApiKey { get; }

    public string BaseUrl { get; private set; } = string.Empty;

    public int PageSize { get; set; } = 2;

    public List<string> Requests { get; } = new();

    private FentaZoServer(string api_key)
    {
        ApiKey = api_key;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapGet("/responses/{id:long}", (HttpContext c, long id) => Answer(c, id, files => Results.Json(new
        {
            id,
            answers = files.Where(f => f.Signature).Select(f => new
            {
                fieldId = 1,
                fieldType = "Signature",
                files = new[] { new { fileId = (Guid?)null, fileLink = Link(f), fileName = f.FileName, scanStatus = "Clean" } }
            })
        })));
        _app.MapGet("/responses/{id:long}/files", (HttpContext c, long id) => Answer(c, id, files =>
        {
            var uploaded = files.Where(f => !f.Signature).ToList();
            var size = int.TryParse(c.Request.Query["pageSize"], out var s) && s > 0 ? s : PageSize;
            var page = int.TryParse(c.Request.Query["page"], out var p) ? p : 0;
            return Results.Json(new
            {
                items = uploaded.Skip(page * size).Take(size).Select(f => new
                {
                    fileId = f.Id, fileLink = Link(f), fileName = f.FileName, mimeType = "application/octet-stream",
                    scanStatus = "Clean", size = f.Content.LongLength, uploadDate = "2026-01-01T00:00:00Z"
                }),
                totalItems = uploaded.Count,
                totalPages = (uploaded.Count + size - 1) / size
            });
        }));
        _app.MapGet("/files/{fileId}", (HttpContext c, string fileId) =>
        {
            lock (Requests) Requests.Add(c.Request.Path);
            if (c.Request.Headers["X-API-KEY"].ToString() != ApiKey) return Unauthorised();
            var file = _responses.Values.SelectMany(f => f).FirstOrDefault(f => f.Id == fileId);
            return file is null ? Results.NotFound() : Results.Bytes(file.Content, "application/octet-stream");
        });
    }

    private string Link(StoredFile file) => $"{BaseUrl}/files/{file.Id}";

    private static IResult Unauthorised() =>
        Results.Json(new { statusCode = 401, success = false, error = "Unauthorized", message = "Invalid API key" }, statusCode: StatusCodes.Status401Unauthorized);

    private IResult Answer(HttpContext context, long id, Func<List<StoredFile>, IResult> result)
    {
        lock (Requests) Requests.Add(context.Request.Path + context.Request.QueryString);
        if (context.Request.Headers["X-API-KEY"].ToString() != ApiKey) return Unauthorised();
        return _responses.TryGetValue(id, out var files)
            ? result(files)
            : Results.Json(new { statusCode = 404, success = false, error = "NotFound", message = $"Response {id} not found" }, statusCode: StatusCodes.Status404NotFound);
    }

    public void AddResponse(long id, params StoredFile[] files) => _responses[id] = files.ToList();

    public static async Task<FentaZoServer> StartAsync(string api_key)
    {
        var server = new FentaZoServer(api_key);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First().TrimEnd('/');
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
