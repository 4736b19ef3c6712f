/*
 * Hosts a small Kestrel app on a free loopback port that imitates the queue routes, then points
 * the real client at it. InitializeAsync builds the app, maps the routes and starts it, and only
 * then creates the client. DisposeAsync stops the app. All route state lives in _queues: each
 * queue id maps to a name and its items, and each item id maps to a subject and its files by id.
 * The test checks that error responses become HttpRequestException carrying the server's status
 * and message, and that a failed download writes nothing.
 */
using System.Collections.Concurrent;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json.Linq;
using PriraTor.Server.Api.Client;
using PriraTor.Server.Api.Contracts.Requests;
using Server.Tests.Common;

namespace Server.Tests.ServerApiClient;

/// <summary>
/// The document-queue client against a listener on 127.0.0.1 that answers the server's api/queues routes
/// with the contracts' wire names, keeping queues, items and files in memory.
/// </summary>
public sealed class DocumentQueuesClientTests : IAsyncLifetime
{
    private WebApplication? _app;
    private DocumentQueuesClient? _client;
    /// <summary>
    /// Concurrent at the two outer levels because Kestrel may run handlers in parallel. The inner
    /// file map is filled completely before it is stored and is not changed afterwards.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, (string Name, ConcurrentDictionary<Guid, (string Subject, Dictionary<Guid, (string Name, byte[] Content)> Files)> Items)> _queues = new();

    public async Task InitializeAsync()
    {
        var port = Programs.FreePort();
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        // The app listens on loopback only, on the port that also goes into the client's base
        // address.
        builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));
        _app = builder.Build();
        MapQueues(_app);
        await _app.StartAsync();
        // The client gets its own handler and no API key, and these routes ask for none.
        _client = new DocumentQueuesClient(new Uri($"http://127.0.0.1:{port}/"), new SocketsHttpHandler(), NullLogger.Instance);
    }

    public async Task DisposeAsync()
    {
        if (_app is not null)
        {
            await _app.DisposeAsync();
        }
    }

    [Fact]
    public async Task A_failed_request_throws_with_the_servers_error_message_and_status()
    {
        // A fresh Guid never names a queue, so the delete route answers 404. The assertion
        // requires the exception message to be the server's own text, not a generic status
        // message.
        var error = await Assert.ThrowsAsync<HttpRequestException>(() => _client!.DeleteQueueAsync(Guid.NewGuid()));
        Assert.Equal(HttpStatusCode.NotFound, error.StatusCode);
        Assert.Equal("Queue not found", error.Message);

        var downloaded = new MemoryStream();
        await Assert.ThrowsAsync<HttpRequestException>(() => _client!.DownloadFileByIdAsync(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), downloaded));
        // Length zero shows the error was raised before any bytes were copied into the target
        // stream.
        Assert.Equal(0, downloaded.Length);
    }

    private void MapQueues(WebApplication app)
    {
        // One timestamp is captured when the routes are mapped and used for every created and
        // modified time, so all responses carry the same value.
        var now = DateTimeOffset.UtcNow;
        // Builds the queue's wire shape with camelCase names. itemCount is read live from the
        // queue's items.
        object QueueJson(Guid id) => new { id, name = _queues[id].Name, createdTime = now, modifiedTime = now, itemCount = _queues[id].Items.Count };
        // Every error uses the same body, an object with a single message property and status 404.
        IResult NotFound(string message) => Results.Json(new { message }, statusCode: 404);

        app.MapPost("api/queues", async (HttpRequest request) =>
        {
            // The body is read as JSON, and the queue name comes from its name property.
            var body = JObject.Parse(await new StreamReader(request.Body).ReadToEndAsync());
            var id = Guid.NewGuid();
            _queues[id] = ((string)body["name"]!, new());
            return Results.Json(QueueJson(id), statusCode: 201);
        });
        // The list is wrapped in a value property, not returned as a bare array.
        app.MapGet("api/queues", () => Results.Json(new { value = _queues.Keys.Select(QueueJson).ToArray() }));
        app.MapDelete("api/queues/{queue_id:guid}", (Guid queue_id) =>
            _queues.TryRemove(queue_id, out _) ? Results.NoContent() : NotFound("Queue not found"));
        app.MapPost("api/queues/{queue_id:guid}/items", async (Guid queue_id, HttpRequest request) =>
        {
            if (!_queues.TryGetValue(queue_id, out var queue))
            {
                return NotFound("Queue not found");
            }
            // The item arrives as a multipart form: an item field holding JSON with subject, plus
            // zero or more parts named file. Parts with any other name are ignored.
            var form = await request.ReadFormAsync();
            var subject = (string)JObject.Parse(form["item"].ToString())["subject"]!;
            var files = new Dictionary<Guid, (string Name, byte[] Content)>();
            foreach (var part in form.Files.Where(f => f.Name == "file"))
            {
                var bytes = new MemoryStream();
                await part.CopyToAsync(bytes);
                // Each file gets a new id and keeps the client's file name. For example, a 16-byte
                // part named a.pdf is stored as a.pdf with 16 bytes.
                files[Guid.NewGuid()] = (part.FileName, bytes.ToArray());
            }
            var item_id = Guid.NewGuid();
            queue.Items[item_id] = (subject, files);
            return Results.Json(new
            {
                id = item_id, queueId = queue_id, createdTime = now, modifiedTime = now, subject, itemCount = files.Count,
                files = files.Select(f => new { id = f.Key, queueItemId = item_id, createdTime = now, modifiedTime = now, name = f.Value.Name, size = f.Value.Content.LongLength }),
            }, statusCode: 201);
        });
        // A missing queue, item or file all give the same 404 with "File not found".
        app.MapGet("api/queues/{queue_id:guid}/items/{item_id:guid}/files/{file_id:guid}", (Guid queue_id, Guid item_id, Guid file_id) =>
            _queues.TryGetValue(queue_id, out var queue) && queue.Items.TryGetValue(item_id, out var item) && item.Files.TryGetValue(file_id, out var file)
                ? Results.Bytes(file.Content, "application/octet-stream")
                : NotFound("File not found"));
    }
}
