using Connectors.Tests.Shared;
using PriraTor.Connectors.Sdk.Client;
using Stubs.NorvetraService;

namespace Connectors.LineOfBusiness.Tests.Norvetra;

/// <summary>
/// The NORVETRA connector, loaded through its manifest, testing its connection against the stand-in server. (Its
/// upload and routing-output jobs first read the browse window's position setting, a WPF Rect from WindowsBase,
/// which the Linux runtime does not hold, so they are not run here.)
/// </summary>
public sealed class NorvetraTests : IAsyncLifetime, IDisposable
{
    private readonly ManifestConnector _connector = new(Type.GetType("PriraTor.Connectors.Norvetra.Client.Connector, PriraTor.Connectors.Norvetra", throwOnError: true)!, "PriraTor.WebApps");
    private NorvetraServer _server = null!;

    public async Task InitializeAsync() => _server = await NorvetraServer.StartAsync("k-140", "scanner");

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose() => _connector.Dispose();

    private Task<(bool, string)> TestConnection(string key)
    {
        var context = new ApplicationContext();
        var connection = Settings.Of(_connector.Instance.SettingDefinitions, context, ("ServerUrl", _server.BaseUrl), ("ApiKey", key));
        return ((IConnectionTestFeature)_connector.Instance).TestConnection(context, connection, CancellationToken.None);
    }

    [Fact]
    public async Task Connection_test_answers_with_the_keys_user()
    {
        var (connected, message) = await TestConnection("k-140");

        Assert.True(connected, message);
    }

    [Fact]
    public async Task Wrong_api_key_is_refused_with_the_connectors_message()
    {
        var (connected, message) = await TestConnection("wrong");

        Assert.False(connected);
        Assert.Equal("Unauthorized", message); // the connector's HTTP handler raises the response's reason phrase
    }
}
