/*
 * Tests the external-API endpoint service end to end: an endpoint instance is stored through the
 * repository, and a request is processed through the module that handles that instance's endpoint.
 * The instance helper stores the instance with its API key as a secret setting and builds the
 * service with all three modules. Which module answers therefore depends on the instance and the
 * capability named in the request. The lookup and address tests start local HTTP servers and point
 * the modules at them through process environment variables set before the first request. The last
 * two tests cover a module with no outside service, and the refusal of a capability the endpoint
 * lacks or of an instance that has been deleted.
 */
using PriraTor.WebApps.Administration.ExternalApi;
using PriraTor.WebApps.ExternalApi;
using PriraTor.WebApps.ExternalApi.AbnLookup;
using PriraTor.WebApps.ExternalApi.Geoscape;
using PriraTor.WebApps.ExternalApi.Legacy;
using PriraTor.WebApps.ExternalApi.Modules;
using PriraTor.WebApps.ExternalApi.Operations;
using PriraTor.WebApps.ExternalApi.CalbeTra;
using Stubs.AbnLookupService;
using Stubs.GeoscapeService;

namespace WebApps.Integrations.Tests.ExternalApi;

/// <summary>
/// External APIs (044 ABN lookup, 046 Geoscape) as a form field calls them: an endpoint instance stored with
/// its secret key (047's repository), and the endpoint service running the request through the endpoint's
/// module, which calls its outside service - here the stand-ins in stubs/, pointed at by the
/// ABN_LOOKUP_BASE_URL and GEOSCAPE_BASE_URL settings.
/// </summary>
public class ExternalApiEndpointTests
{
    /// <summary>
    /// Each call creates a new TestSite, so every test has its own settings and encryption. The
    /// caller disposes the returned site.
    /// </summary>
    private static async Task<(ExternalApiEndpointService Service, Guid Instance, TestSite Site)> instance(string endpointId, string apiKey)
    {
        var site = new TestSite();
        var repository = new ExternalApiEndpointInstanceRepository(site.Settings, site.Encryption);
        var id = await repository.Create(new ExternalApiEndpointInstance
        {
            Name = endpointId,
            EndpointId = endpointId,
            Enabled = true,
            Settings = [new EndpointSetting { Id = "apiKey", Value = apiKey, Secret = true }]
        });
        // The key is stored encrypted and handed to the module decrypted.
        Assert.NotEqual(apiKey, site.Settings.Cached.ExternalApis.Instances.Single().Settings.Single().Value);

        // All three modules are registered, yet the last test shows that a capability belonging to
        // another endpoint is still refused.
        IEndpointModule[] modules = [new AbnLookupEndpointModule(), new GeoscapeEndpointModule(), new CalbeTraEndpointModule()];
        return (new ExternalApiEndpointService(modules, repository), id, site);
    }

    private static ExternalApiPayload payload(string json) => new() { RequestObject = json };

    [Fact]
    public async Task An_abn_lookup_searches_the_register_by_name_and_by_number()
    {
        // The server accepts only the guid it is started with. The third entry added below is
        // inactive.
        await using var register = await AbnLookupServer.StartAsync("5f1c0a8e-guid");
        register.Add(new("53004085616", "Harbour Freight Pty Ltd", "NSW", "2000"));
        register.Add(new("11223491505", "Harbour Views Trust", "TAS", "7000", Active: false));
        register.Add(new("98765432109", "Inland Haulage", "VIC", "3000"));
        // The variable is set before any request so that the module's calls reach this local
        // server.
        Environment.SetEnvironmentVariable("ABN_LOOKUP_BASE_URL", register.BaseUrl);
        // The server's guid is stored as the secret apiKey, and the assertion below shows it
        // reaching the service as the guid query parameter.
        var (service, id, site) = await instance("abnLookup", register.Guid);
        using var _ = site;

        var byName = await service.ProcessRequest(id, "abnLookup", [], payload("{\"searchText\":\"harbour\"}"), default);
        Assert.True(byName.IsSuccess);
        // Only active entities are kept.
        var name = Assert.IsType<AbnLookupRecord>(Assert.Single(byName.Data));
        Assert.Equal(("53004085616", "Harbour Freight Pty Ltd", "NSW"), (name.Abn, name.Name, name.State));

        // The spaced text is treated as a number: the details request is made with the digits
        // only, "98765432109", instead of a name search.
        var byNumber = await service.ProcessRequest(id, "abnLookup", [], payload("{\"searchText\":\"98 765 432 109\"}"), default);
        var details = Assert.IsType<AbnLookupRecord>(Assert.Single(byNumber.Data));
        Assert.Equal(("98765432109", "Inland Haulage"), (details.Abn, details.Name));

        Assert.All(register.Requests, r => Assert.Contains("guid=5f1c0a8e-guid", r));
        Assert.Contains(register.Requests, r => r.StartsWith("/json/AbnDetails.aspx?abn=98765432109"));
    }

    [Fact]
    public async Task A_geoscape_search_is_restricted_to_the_fields_states_and_an_address_is_read_by_id()
    {
        await using var geoscape = await GeoscapeServer.StartAsync("geo-key-1");
        // Two addresses share a street name and differ only in state, so the state restriction
        // decides which one is returned.
        geoscape.Add(new("GANSW1", "1 George St", "SYDNEY", "NSW", "2000", "Sydney"));
        geoscape.Add(new("GAVIC2", "1 George St", "FITZROY", "VIC", "3065", "Yarra"));
        Environment.SetEnvironmentVariable("GEOSCAPE_BASE_URL", geoscape.BaseUrl);
        var (service, id, site) = await instance("geoscape", geoscape.ApiKey);
        using var _ = site;
        // Settings on the form field travel with each request. Here the "state" value restricts
        // the search to one state.
        EndpointSetting[] field = [new EndpointSetting { Id = "state", Value = "VIC" }];

        var found = await service.ProcessRequest(id, "addressSearch", field, payload("{\"searchText\":\"george st\"}"), default);
        var suggestion = Assert.IsType<GeoscapeEndpointRecord>(Assert.Single(found.Data));
        // The suggestion's address is composed as "street, LOCALITY STATE postcode".
        Assert.Equal(("GAVIC2", "1 George St, FITZROY VIC 3065"), (suggestion.Id, suggestion.Address));

        // The same capability with an addressId instead of searchText reads a single full address.
        var address = await service.ProcessRequest(id, "addressSearch", field, payload("{\"addressId\":\"GAVIC2\"}"), default);
        var record = Assert.IsType<GeoscapeAddressRecord>(Assert.Single(address.Data));
        Assert.Equal(("1 George St", "FITZROY", "VIC", "3065", "Yarra"),
            (record.Street, record.LocalityName, record.StateTerritory, record.Postcode, record.LocalGovernmentArea));
    }

    [Fact]
    public async Task The_calbetra_test_endpoint_answers_the_number_of_records_its_connection_asks_for()
    {
        // This endpoint needs no key, so the instance is created without the helper, with a
        // recordCount of 3.
        var site = new TestSite();
        using var _ = site;
        var repository = new ExternalApiEndpointInstanceRepository(site.Settings, site.Encryption);
        var id = await repository.Create(new ExternalApiEndpointInstance
        {
            Name = "test", EndpointId = new CalbeTraEndpoint().Id, Enabled = true,
            Settings = [new EndpointSetting { Id = "recordCount", Value = "3" }]
        });
        var service = new ExternalApiEndpointService([new CalbeTraEndpointModule()], repository);

        // The field's capability settings say whether the request succeeds.
        EndpointSetting[] field = [new EndpointSetting { Id = "requestSucceed", Values = ["no"] }];
        // The instance's "recordCount" sets how many records come back, and "reply" is echoed into
        // the message.
        var response = await service.ProcessRequest(id, "prirator", field, payload("{\"reply\":\"pong\"}"), default);

        Assert.False(response.IsSuccess);
        // The count text and the reply are joined with no separator between them.
        Assert.Equal("Returning 3 records.Reply from server: pong", response.Message);
        // Records are numbered from 0, so a count of 3 gives "Record 0" to "Record 2".
        Assert.Equal(new[] { "Record 0", "Record 1", "Record 2" }, response.Data.Cast<CalbeTraEndpointRecord>().Select(r => r.Value));
        // With no field settings, the same request succeeds, so failure comes only from
        // requestSucceed being "no".
        Assert.True((await service.ProcessRequest(id, "prirator", [], payload("{}"), default)).IsSuccess);
    }

    [Fact]
    public async Task A_request_for_a_capability_the_endpoint_lacks_or_to_a_deleted_instance_is_refused()
    {
        var (service, id, site) = await instance("geoscape", "k");
        using var _ = site;
        // An address-service instance asked for the lookup capability throws
        // InvalidOperationException.
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.ProcessRequest(id, "abnLookup", [], payload("{}"), default));

        // A second repository over the same site settings deletes the instance, and the service's
        // own repository sees the deletion.
        await new ExternalApiEndpointInstanceRepository(site.Settings, site.Encryption).Delete(id);
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.ProcessRequest(id, "addressSearch", [], payload("{}"), default));
    }
}
