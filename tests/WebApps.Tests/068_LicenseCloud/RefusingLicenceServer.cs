using System.Net;
using System.Net.Sockets;
using System.Text;

namespace WebApps.Tests.LicenseCloud;

/// <summary>
/// The cloud licence server as these tests see it: a listener on 127.0.0.1 that refuses every sync (a licence
/// server is not rebuilt; it always refuses). It keeps what each request carried so a test can read it.
/// </summary>
public sealed class RefusingLicenceServer : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly Task _serving;

    public RefusingLicenceServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        Url = $"http://127.0.0.1:{port}/api/NorvetraLicense/v1/sync/";
        _listener.Prefixes.Add(Url);
        _listener.Start();
        _serving = Task.Run(serve);
    }

    public string Url { get; }

    public List<(string? Token, string Body)> Requests { get; } = new();

    private async Task serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception) when (!_listener.IsListening)
            {
                return;
            }

            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                var body = await reader.ReadToEndAsync();
                lock (Requests)
                {
                    Requests.Add((context.Request.Headers["X-CLOUD-NORVETRA-LICENSE-SERVICE"], body));
                }
            }

            var refusal = Encoding.UTF8.GetBytes("{\"Success\":false,\"Message\":\"Licence refused\",\"State\":403}");
            context.Response.StatusCode = 403;
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(refusal);
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        _listener.Stop();
        _listener.Close();
    }
}
