using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace AuthorityServer.Tests;

/// <summary>
/// Runs the console the way the README starts it: "GaldeVel serve" in a fresh working folder, so
/// its data folder (var/lib/prirator-authority, with Authority.cfg and the SQLite files) is made for
/// the run. The settings file gets free 127.0.0.1 ports; the Admin password is set first with the
/// "setuserpassword" command.
/// </summary>
public sealed class AuthorityServerFixture : IAsyncLifetime
{
    public const string ADMIN_PASSWORD = "Secret-123";
    public const string API_KEY = "test-api-key";

    private Process? _server;
    private readonly StringBuilder _serverOutput = new StringBuilder();

    public string WorkFolder { get; } = Path.Combine(Path.GetTempPath(), "authority-tests-" + Guid.NewGuid().ToString("N"));
    public int WebPort { get; } = FreePort();
    public int LicensePort { get; } = FreePort();
    public Uri BaseAddress => new Uri($"http://127.0.0.1:{WebPort}/");
    public string DataFolder => DataFolderOf(WorkFolder);

    public static string DataFolderOf(string work_folder) => Path.Combine(work_folder, "var", "lib", "prirator-authority");

    /// <summary>
    /// A port that is free now, taken below Linux's ephemeral range (32768 and up): a port that bind(0) hands out
    /// there can be taken by the outgoing connections of the tests running beside these before the started program
    /// binds it ("address already in use").
    /// </summary>
    public static int FreePort()
    {
        for (var port = Random.Shared.Next(20000, 32000); ; port++)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
                listener.Stop();
                return port;
            }
            catch (SocketException)
            {
            }
        }
    }

    /// <summary>
    /// A working folder whose Authority.cfg listens on 127.0.0.1 at the given ports.
    /// </summary>
    public static string NewWorkFolder(int web_port, int license_port)
    {
        var folder = Path.Combine(Path.GetTempPath(), "authority-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataFolderOf(folder));
        File.WriteAllText(Path.Combine(DataFolderOf(folder), "Authority.cfg"),
            $"[Server]\nWebServerHostname=localhost\nWebServerPort={web_port}\nLicenseServerPort={license_port}\n");
        return folder;
    }

    private static ProcessStartInfo Console(string work_folder, params string[] args)
    {
        var info = new ProcessStartInfo("dotnet")
        {
            WorkingDirectory = work_folder,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "GaldeVel.dll"));
        foreach (var arg in args) info.ArgumentList.Add(arg);
        return info;
    }

    /// <summary>
    /// Runs one console command to its end and returns its exit code and output.
    /// </summary>
    public static async Task<(int ExitCode, string Output)> RunCommandInAsync(string work_folder, params string[] args)
    {
        using var process = Process.Start(Console(work_folder, args))!;
        var output = process.StandardOutput.ReadToEndAsync();
        var error = process.StandardError.ReadToEndAsync();
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(90));
        await process.WaitForExitAsync(timeout.Token);
        return (process.ExitCode, await output + await error);
    }

    public Task<(int ExitCode, string Output)> RunCommandAsync(params string[] args) => RunCommandInAsync(WorkFolder, args);

    public async Task InitializeAsync()
    {
        Directory.CreateDirectory(DataFolder);
        File.WriteAllText(Path.Combine(DataFolder, "Authority.cfg"),
            $"[Server]\nWebServerHostname=localhost\nWebServerPort={WebPort}\nLicenseServerPort={LicensePort}\nApiKey={API_KEY}\n");

        var password = await RunCommandAsync("setuserpassword", "--username", "Admin", "--password", ADMIN_PASSWORD);
        if (password.ExitCode != 0)
        {
            throw new InvalidOperationException("setuserpassword failed:\n" + password.Output);
        }

        _server = Process.Start(Console(WorkFolder, "serve"))!;
        _server.OutputDataReceived += (_, e) => { lock (_serverOutput) _serverOutput.AppendLine(e.Data); };
        _server.ErrorDataReceived += (_, e) => { lock (_serverOutput) _serverOutput.AppendLine(e.Data); };
        _server.BeginOutputReadLine();
        _server.BeginErrorReadLine();

        using var client = new HttpClient { BaseAddress = BaseAddress };
        var deadline = DateTime.UtcNow.AddSeconds(60);
        while (DateTime.UtcNow < deadline)
        {
            if (_server.HasExited)
            {
                break;
            }
            try
            {
                if ((await client.GetAsync("health")).IsSuccessStatusCode)
                {
                    return;
                }
            }
            catch (HttpRequestException)
            {
            }
            await Task.Delay(200);
        }
        throw new InvalidOperationException("The server did not start:\n" + ServerOutput);
    }

    public string ServerOutput
    {
        get { lock (_serverOutput) return _serverOutput.ToString(); }
    }

    /// <summary>
    /// A client with its own cookies, signed in as Admin.
    /// </summary>
    public async Task<HttpClient> AdminClientAsync()
    {
        var client = NewClient();
        var response = await client.PostAsync("api/v1/account/login", Json.Body(new { username = "Admin", password = ADMIN_PASSWORD }));
        response.EnsureSuccessStatusCode();
        return client;
    }

    public HttpClient NewClient() => new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = BaseAddress };

    public Task DisposeAsync()
    {
        if (_server != null && !_server.HasExited)
        {
            _server.Kill(entireProcessTree: true);
            _server.WaitForExit(10000);
        }
        _server?.Dispose();
        try
        {
            Directory.Delete(WorkFolder, recursive: true);
        }
        catch (IOException)
        {
        }
        return Task.CompletedTask;
    }
}

[CollectionDefinition(Name)]
public class AuthorityServerCollection : ICollectionFixture<AuthorityServerFixture>
{
    public const string Name = "Authority server";
}
