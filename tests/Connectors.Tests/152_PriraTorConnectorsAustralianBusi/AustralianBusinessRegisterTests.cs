using Connectors.Tests.Shared;
using PriraTor.Connectors.Sdk.Service;
using ILookup = PriraTor.Connectors.Sdk.Service.Actions.ILookup;

namespace Connectors.Tests.AustralianBusinessRegister;

/// <summary>
/// The Australian Business Register connector, loaded through its manifest. Its SOAP client is built for the fixed
/// https://abr.business.gov.au endpoint (no setting names another), so no test reaches the search itself: the lookup
/// answers before any call when the connection has no authentication GUID.
/// </summary>
public sealed class AustralianBusinessRegisterTests
{
    [Fact]
    public async Task Abn_lookup_without_an_authentication_guid_answers_a_failed_connection_without_calling_the_service()
    {
        using var service = new ServiceConnector(typeof(PriraTor.Connectors.AustralianBusinessRegister.Service.Connector), "AustralianBusinessRegister");
        var lookup = service.Action<ILookup>("AbnDetailsLookup");

        var result = await lookup.LookupValuesAsync(service.Context, service.ConnectionSettings(("AuthenticationGuid", "")), null!,
            service.ActionSettings(lookup), CancellationToken.None);

        Assert.Equal(StatusCodes.ServiceUnavailable, result.Status);
        Assert.Equal("A valid Authentication GUID is required", Assert.Single(result.Errors!));
    }
}
