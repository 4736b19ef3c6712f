/*
 * Stands in for the web app on a free loopback port. It answers two JSON routes and keeps every
 * request it receives. The constructor picks the port, starts the HttpListener and launches
 * ServeAsync in the background. ServeAsync takes one request at a time, records it in Requests,
 * then writes the answer that Answer chooses. Dispose closes the listener, which makes the pending
 * accept throw and ends the loop.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace OutlookAddIn.Tests;

/// <summary>
/// The web app's routes that the add-in's clients call, on 127.0.0.1, until the web app's host (089)
/// can be started for the tests: GET api/indexing/pages (one page with a personal and a shared queue)
/// and POST api/indexing/upload (answers a new id). Both want "Authorization: Key {key}". It records
/// every request it gets.
/// </summary>
public sealed class WebAppUploadListener : IDisposable
{
    /// <summary>
    /// The same id appears in the pages JSON, so tests can match it against what the clients send.
    /// </summary>
    public const string PageId = "mail-page";
    /// <summary>
    /// Id of the queue whose type is personal in the pages JSON; the shared queue's id appears only
    /// inside the JSON.
    /// </summary>
    public static readonly Guid PersonalQueueId = Guid.Parse("6f1c43a4-37a3-4a7e-9a34-0b7f6c2d9a01");

    private readonly HttpListener _listener = new();
    private readonly string _key;

    public WebAppUploadListener(string key)
    {
        _key = key;
        // Binding port 0 lets the OS choose a free port. The probe is stopped at once so
        // HttpListener can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(Url);
        _listener.Start();
        _ = Task.Run(ServeAsync);
    }

    public string Url { get; }

    public List<Received> Requests { get; } = new();

    public record Received(string Method, string Path, string Authorization, string ContentType, byte[] Body);

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            // Once Dispose closes the listener, GetContextAsync throws, and the loop returns
            // instead of leaving the task faulted.
            try { context = await _listener.GetContextAsync(); }
            catch (Exception) { return; }

            var request = context.Request;
            using var body = new MemoryStream();
            // The body is read in full before the answer is chosen. Requests are recorded even
            // when they are then refused with 401.
            await request.InputStream.CopyToAsync(body);
            // Requests is filled from the background loop, so each addition locks on the list
            // itself.
            lock (Requests)
                Requests.Add(new Received(request.HttpMethod, request.Url.AbsolutePath, request.Headers["Authorization"], request.ContentType, body.ToArray()));

            var (status, json) = Answer(request);
            var bytes = Encoding.UTF8.GetBytes(json);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    private (int, string) Answer(HttpListenerRequest request)
    {
        // The key is compared before the route, so a wrong or missing header gets 401 even on an
        // unknown path.
        if (request.Headers["Authorization"] != "Key " + _key)
            return (401, "{}");
        // With three dollar signs, only {{{...}}} interpolates and single braces stay literal
        // JSON. Each upload answers a freshly generated id, so no two uploads get the same one.
        return (request.HttpMethod, request.Url.AbsolutePath) switch
        {
            ("GET", "/api/indexing/pages") => (200, $$$"""
                [{"id":"{{{PageId}}}","name":"Mail","queues":[
                  {"id":"2b0c8f0e-8f63-4d55-b7f3-1f5e8a6c3d10","name":"Shared","count":0,"status":"Open",
                   "type":{"id":"0d7f7a61-0c53-4d1e-9f0b-5a8e0d5f6e11","name":"Shared","type":"shared","default":true}},
                  {"id":"{{{PersonalQueueId}}}","name":"Mine","count":0,"status":"Open",
                   "type":{"id":"7a1d9c33-5b8e-4f21-8d6c-2e9f4b0a7c12","name":"Personal","type":"personal","default":false}}]}]
                """),
            ("POST", "/api/indexing/upload") => (200, $$"""{"id":"{{Guid.NewGuid()}}"}"""),
            _ => (404, "{}"),
        };
    }

    public void Dispose() => _listener.Close();
}
