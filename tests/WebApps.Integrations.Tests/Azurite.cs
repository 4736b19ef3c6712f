using System.Diagnostics;
using System.Text.RegularExpressions;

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
        _process = Process.Start(new ProcessStartInfo("azurite-blob",
            $"--blobHost 127.0.0.1 --blobPort 0 --location \"{_location}\" --silent --skipApiVersionCheck --loose")
        {
            UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
        }) ?? throw new InvalidOperationException("azurite-blob did not start");

        // Azurite binds a free port itself and names it: "Azurite Blob service successfully listens on http://127.0.0.1:NNNNN"
        var listening = Task.Run(() =>
        {
            for (string? line; (line = _process.StandardOutput.ReadLine()) != null;)
                if (Regex.Match(line, @"successfully listens on http://[^:]+:(\d+)") is { Success: true } match)
                    return int.Parse(match.Groups[1].Value);
            return 0;
        });
        if (listening.Wait(TimeSpan.FromSeconds(30)) && listening.Result > 0)
        {
            Port = listening.Result;
            return;
        }
        _process.Kill(true);
        throw new InvalidOperationException($"azurite-blob did not listen: {_process.StandardError.ReadToEnd()}");
    }

    public void Dispose()
    {
        try { _process.Kill(true); _process.WaitForExit(5000); } catch (InvalidOperationException) { }
        _process.Dispose();
        try { Directory.Delete(_location, true); } catch (IOException) { }
    }
}
