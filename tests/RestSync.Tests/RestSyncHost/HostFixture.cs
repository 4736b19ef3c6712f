using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.RestSync.Api;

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

    public async Task DisposeAsync()
    {
        await App.StopAsync();
        await App.DisposeAsync();
        File.Delete(_databasePath);
    }
}
