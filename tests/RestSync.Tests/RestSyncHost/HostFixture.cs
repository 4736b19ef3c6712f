/*
 * Runs the RestSync service in-process for one test class, on a loopback port picked by the
 * operating system, with a SQLite database in a new temp file. xUnit calls InitializeAsync before
 * the class's tests and DisposeAsync after them. BaseAddress is known only once the server has
 * bound its port, so CreateClient and WatchHubAsync depend on start having finished.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.RestSync.Api;
using PriraTor.RestSync.SignalR;

namespace RestSync.Tests.RestSyncHost;

/// <summary>
/// The service as its start command runs it (009's context on a SQLite file), on 127.0.0.1 at a free
/// port.
/// </summary>
public sealed class HostFixture : IAsyncLifetime
{
    private readonly string _databasePath = Path.Combine(Path.GetTempPath(), $"restsync-{Guid.NewGuid():N}.db");

    public WebApplication App { get; private set; } = default!;

    public Uri BaseAddress { get; private set; } = default!;

    public async Task InitializeAsync()
    {
        // Port 0 asks for any free port. Pooling=false leaves no pooled connection holding the
        // database file open when DisposeAsync deletes it.
        App = PriraTor.RestSync.Api.RestSyncHost.Build(
        [
            "--urls=http://127.0.0.1:0",
            "--RestSync:DatabaseProvider=Sqlite",
            $"--ConnectionStrings:RestSync=Data Source={_databasePath};Pooling=false",
        ]);
        await App.StartAsync();
        var address = App.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        BaseAddress = new Uri(address.TrimEnd('/') + "/");
    }

    public HttpClient CreateClient() => new() { BaseAddress = BaseAddress };

    /// <summary>
    /// The hub's notifications from <paramref name="start"/> on, up to the first whose message holds <paramref name="until"/>.
    /// </summary>
    public async Task<List<Notification>> WatchHubAsync(Func<Task> start, string until)
    {
        await using var connection = new HubConnectionBuilder().WithUrl(new Uri(BaseAddress, NotificationHub.Path.TrimStart('/'))).Build();
        var notifications = new List<Notification>();
        var done = new TaskCompletionSource();
        connection.On<Notification>(NotificationHub.ReceiveNotification, n =>
        {
            notifications.Add(n);
            if (n.Message.Contains(until))
                done.TrySetResult();
        });
        // The connection is started before start runs, so no notification that start triggers is
        // missed.
        await connection.StartAsync();
        await start();
        // If no message containing until arrives within 60 seconds, WaitAsync throws a
        // TimeoutException.
        await done.Task.WaitAsync(TimeSpan.FromSeconds(60));
        return notifications;
    }

    public async Task DisposeAsync()
    {
        // The app is stopped and disposed before the database file is deleted.
        await App.StopAsync();
        await App.DisposeAsync();
        File.Delete(_databasePath);
    }
}
