/*
 * Starts the authority server once per test class as a child dotnet process and tears it down
 * afterwards. Setup writes a config naming free loopback ports and the API key into a data folder
 * under a fresh working folder. It then sets the Admin password with a one-off run of the same
 * program, starts the serve command and polls health until it answers. AdminAsync gives tests a
 * signed-in client, and DisposeAsync kills the process tree and deletes the folder.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;

namespace WebApps.Integrations.Tests.AuthorityQuery;

/// <summary>
/// The authority server of part 155 (GaldeVel) started as tests/AuthorityServer.Tests starts it: "serve" in a
/// fresh working folder whose Authority.cfg names free 127.0.0.1 ports and an API key, after the Admin
/// password is set with "setuserpassword". The program is the one built in 155's own output folder.
/// </summary>
public sealed class AuthorityServer : IAsyncLifetime
{
    public const string ApiKey = "web-app-key";
    private const string AdminPassword = "Secret-123";

    private Process? _server;
    private readonly string _work = Path.Combine(Path.GetTempPath(), $"authority-webapp-{Guid.NewGuid():N}");
    private readonly int _port = freePort();

    public Uri BaseAddress => new($"http://127.0.0.1:{_port}/");

    /// <summary>
    /// Binding port 0 lets the operating system pick a free loopback port, which is read back and
    /// released for the server to bind.
    /// </summary>
    private static int freePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>155's build output beside this test's: ../../../../155_.../bin/&lt;configuration&gt;/net10.0/GaldeVel.dll.</summary>
    private static string program()
    {
        // The trailing separator is trimmed so that DirectoryInfo names the last folder. For a
        // base directory ending in bin/Debug/net10.0 of a project under tests, configuration is
        // Debug and five parents up is the folder above tests.
        var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        var configuration = output.Parent!.Name;
        var root = output.Parent!.Parent!.Parent!.Parent!.Parent!.FullName;
        return Path.Combine(root, "155_PriraTorAuthorityServer", "bin", configuration, "net10.0", "GaldeVel.dll");
    }

    private ProcessStartInfo console(params string[] args)
    {
        var info = new ProcessStartInfo("dotnet") { WorkingDirectory = _work, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
        // The program path goes first, and ArgumentList quotes each argument itself.
        info.ArgumentList.Add(program());
        foreach (var arg in args) info.ArgumentList.Add(arg);
        return info;
    }

    public async Task InitializeAsync()
    {
        var data = Path.Combine(_work, "var", "lib", "prirator-authority");
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, "Authority.cfg"),
            $"[Server]\nWebServerHostname=localhost\nWebServerPort={_port}\nLicenseServerPort={freePort()}\nApiKey={ApiKey}\n");

        using (var password = Process.Start(console("setuserpassword", "--username", "Admin", "--password", AdminPassword))!)
        {
            // Standard output is read to the end before waiting, so the child cannot stall on a
            // full pipe.
            await password.StandardOutput.ReadToEndAsync();
            await password.WaitForExitAsync();
        }

        _server = Process.Start(console("serve"))!;
        // The server runs for the whole class, so both of its redirected streams are drained in
        // the background for the same reason.
        _server.BeginOutputReadLine();
        _server.BeginErrorReadLine();
        using var client = new HttpClient { BaseAddress = BaseAddress };
        var deadline = DateTime.UtcNow.AddSeconds(60);
        // Polls health every 200 ms for up to 60 seconds. Refused connections throw
        // HttpRequestException while the server starts and are ignored, and an exited process ends
        // the wait at once.
        while (DateTime.UtcNow < deadline && !_server.HasExited)
        {
            try
            {
                if ((await client.GetAsync("health")).IsSuccessStatusCode) return;
            }
            catch (HttpRequestException) { }
            await Task.Delay(200);
        }
        throw new InvalidOperationException("The authority server did not start");
    }

    /// <summary>A client signed in as Admin, for making the tables the web app reads.</summary>
    public async Task<HttpClient> AdminAsync()
    {
        // The cookie container keeps the session set by the login, so later calls on this client
        // are signed in as Admin.
        var client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = BaseAddress };
        (await client.PostAsJsonAsync("api/v1/account/login", new { username = "Admin", password = AdminPassword })).EnsureSuccessStatusCode();
        return client;
    }

    public Task DisposeAsync()
    {
        if (_server is { HasExited: false })
        {
            // The whole process tree is killed and given up to ten seconds to exit. A folder that
            // cannot be deleted is left in place rather than failing disposal.
            _server.Kill(entireProcessTree: true);
            _server.WaitForExit(10000);
        }
        _server?.Dispose();
        try { Directory.Delete(_work, true); } catch (IOException) { }
        return Task.CompletedTask;
    }
}
