using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace WebApps.Integrations.Tests;

/// <summary>
/// Azure Storage's blob service as Azurite (npm package "azurite", program azurite-blob) on 127.0.0.1 with its
/// data in a temporary folder; the tests reach it with Azurite's published development account.
/// </summary>
public sealed class Azurite : IDisposable
{
    private const string DevelopmentKey = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";

    private readonly Process _process;
    private readonly string _location = Path.Combine(Path.GetTempPath(), $"azurite-{Guid.NewGuid():N}");

    public int Port { get; }

    public string ConnectionString =>
        $"DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey={DevelopmentKey};BlobEndpoint=http://127.0.0.1:{Port}/devstoreaccount1;";

    public Azurite()
    {
        Directory.CreateDirectory(_location);
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        _process = Process.Start(new ProcessStartInfo("azurite-blob",
            $"--blobHost 127.0.0.1 --blobPort {Port} --location \"{_location}\" --silent --skipApiVersionCheck --loose")
        {
            UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
        }) ?? throw new InvalidOperationException("azurite-blob did not start");

        var deadline = DateTime.UtcNow.AddSeconds(30);
        while (true)
        {
            try
            {
                using var client = new TcpClient();
                client.Connect(IPAddress.Loopback, Port);
                return;
            }
            catch (SocketException) when (DateTime.UtcNow < deadline && !_process.HasExited)
            {
                Thread.Sleep(100);
            }
        }
    }

    public void Dispose()
    {
        try { _process.Kill(true); _process.WaitForExit(5000); } catch (InvalidOperationException) { }
        _process.Dispose();
        try { Directory.Delete(_location, true); } catch (IOException) { }
    }
}
