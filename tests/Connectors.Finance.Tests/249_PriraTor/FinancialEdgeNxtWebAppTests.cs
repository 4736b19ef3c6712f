using System.IO.Abstractions;
using Connectors.Finance.Tests.FinancialEdgeNxt;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Authentication;
using PriraTor.WebApps.Integrations.Authentication.OAuth;
using Stubs.FinancialEdgeNxtService;

namespace Connectors.Finance.Tests.FinancialEdgeNxtWebApp;

/// <summary>
/// The Financial Edge NXT web-app connector, found by the web app (038) in its connectors folder and loaded into its
/// own load context, looking up vendors at the SKY API stand-in with the user's token. (This connector holds lookups and
/// searches only; invoices are posted by the desktop/service connector, 174.)
/// </summary>
[Collection(SkyApiCollection.NAME)]
// The temporary folder is not deleted: the plug-in assemblies loaded from it stay in the process, and code that reads
// the loaded assemblies' files (153's scripting) runs after this class.
public sealed class FinancialEdgeNxtWebAppTests : IAsyncLifetime
{
    private const string PLUGIN = "PriraTor.WebApps.Connectors.FinancialEdgeNxt";
    // The subscription key the connector sends (its SkyApiSubscription) and the token the web app obtained for the user.
    private const string SUBSCRIPTION_KEY = "<sky-api-primary-subscription-key>";
    private const string ACCESS_TOKEN = "fe-web-token";

    private readonly string _root = Directory.CreateTempSubdirectory("fenxt249-").FullName;
    private FinancialEdgeNxtServer _server = null!;

    public async Task InitializeAsync()
    {
        _server = await FinancialEdgeNxtServer.StartAsync(ACCESS_TOKEN, SUBSCRIPTION_KEY);
        Environment.SetEnvironmentVariable(Blackbaud.AccountsPayableApis.HttpClientFactory.BaseAddressSetting, _server.BaseUrl);
        _server.Vendors.Add(new(501, "Harbour Timber Ltd", "HARB01", "C-77"));
        _server.Vendors.Add(new(502, "Hillside Stationery", "HILL02", "C-78"));
    }

    public async Task DisposeAsync()
    {
        Environment.SetEnvironmentVariable(Blackbaud.AccountsPayableApis.HttpClientFactory.BaseAddressSetting, null);
        await _server.DisposeAsync();
    }

    private static IntegrationOptions User(string token) =>
        new(clientAuthorisation: new ClientAuthorisation { Type = InteractiveAuthenticationTypes.OAuth2, OAuth = new OAuth2ClientAuthorisation { AccessToken = token, ExpiresAt = DateTime.UtcNow.AddHours(1), AdditionalProperties = new Dictionary<string, object?>() } });

    [Fact]
    public async Task Vendors_are_looked_up_through_the_loaded_connector_and_a_refused_token_gets_its_error()
    {
        // The connectors folder holds one folder per plug-in, named as its assembly, with the assemblies it brings.
        var plugin = Directory.CreateDirectory(Path.Combine(_root, "connectors", PLUGIN)).FullName;
        foreach (var name in new[] { PLUGIN, "Blackbaud.SkyApi", "PriraTor.WebApps.Connectors.Common" })
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, name + ".dll"), Path.Combine(plugin, name + ".dll"));
        }
        var catalogue = new CatalogueFile(Path.Combine(_root, "catalogue.json"), NullLogger.Instance);
        catalogue.Refresh(Path.Combine(_root, "connectors"));
        using var manager = new ConnectorsManager(NullLoggerFactory.Instance, TimeSpan.FromMinutes(10));
        Assert.True(manager.LoadFromCatalogue(catalogue.Assemblies));
        var connector = Assert.Single(manager);
        Assert.Equal("Blackbaud.FinancialEdge.Nxt", connector.Id);
        Assert.True(connector.SupportsLookup && connector.SupportsSearch);

        var fileSystem = new FileSystem();
        var instances = new ConnectorInstancesRepository(new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), fileSystem, null));
        var instanceId = instances.Add(new ConnectorInstance
        {
            Id = Guid.Empty,
            ConnectorId = connector.Id,
            Name = "Financial Edge",
            Description = "",
            ConnectionSettings = [new ConnectorInstanceSetting { Id = "ClientId", Value = "app-1" }, new ConnectorInstanceSetting { Id = "RedirectUri", Value = "http://localhost/" }]
        });
        var factory = new IntegrationProviderFactory(NullLoggerFactory.Instance, instances, new ConnectorsService(NullLoggerFactory.Instance, manager),
            new LegacyEncryptionHelper(fileSystem, Path.Combine(_root, "key")));
        var provider = await factory.CreateAsync(instanceId, CancellationToken.None);

        var lookup = provider.LookupActions.CreateActionProvider("Vendor", User(ACCESS_TOKEN))!;
        var found = await lookup.ExecuteLookup(new Dictionary<string, string> { ["DisplayValueFormat"] = "{VendorName} - {CustomerNumber}", ["MaxResults"] = "10" },
            CancellationToken.None);
        Assert.True(found.Errors.Count() == 0, string.Join("; ", found.Errors));
        Assert.Equal([("Harbour Timber Ltd - C-77", "501"), ("Hillside Stationery - C-78", "502")], found.Values!.Select(value => (value.Name, value.Value)).ToArray());
        Assert.Contains("GET /accountspayable/v1/vendors?offset=0&limit=10", _server.Requests);

        // A vendor search with Max Results left at its default asks for up to 200 vendors.
        var search = provider.SearchActions.CreateActionProvider("Vendor", User(ACCESS_TOKEN))!;
        var hits = await search.ExecuteSearch(new Dictionary<string, string>(),
            [new SearchConstraint { FieldId = "Name", Operator = PriraTor.IntegrationServices.Client.FilterOperators.CONTAINS, Value = "Harbour" }],
            PriraTor.IntegrationServices.Client.LogicalOperators.AND, "Vendor", null!, CancellationToken.None);
        Assert.True(hits.Errors.Count() == 0, string.Join("; ", hits.Errors));
        Assert.Contains("GET /accountspayable/v1/vendors?offset=0&limit=200&search_text=Harbour", _server.Requests);

        // A token the service refuses: the lookup fails with the connector's own message.
        var refused = provider.LookupActions.CreateActionProvider("Vendor", User("expired-token"))!;
        var error = await Assert.ThrowsAnyAsync<Exception>(() => refused.ExecuteLookup(new Dictionary<string, string>(), CancellationToken.None));
        Assert.Equal("Could not lookup values (look in the Event Log for more details)", error.Message);
    }
}
