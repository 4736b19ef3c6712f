// The external-API endpoint framework that the endpoint parts (044 ABN lookup, 045 CalbeTra, 046 Geoscape)
// implement and 089 registers; no part declares it. Written from its callers, in the form of the payment
// provider framework (075) that it parallels.
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.ExternalApi.Operations;
using PriraTor.WebApps.ExternalApi.Settings;

namespace PriraTor.WebApps.ExternalApi.Modules;

/// <summary>
/// One external web service the forms can call: its descriptor, connection settings and request processing.
/// </summary>
public interface IEndpointModule
{
    IEndpoint Endpoint { get; }

    EndpointSetting[] Connection { get; }

    Task<EndpointResponse> ProcessRequest(ExternalApiContext context, CancellationToken ct);

    JObject GenerateFieldSettings(string capabilityId, IEnumerable<SettingValue> connection, IEnumerable<SettingValue> externalApi);
}

public interface IEndpoint
{
    string Id { get; }
    string Name { get; }
    string Description { get; }
    string Website { get; }
    IEndpointCapability[] Capabilities { get; }
}

public interface IEndpointCapability
{
    string Id { get; }
    string Name { get; }
    string Description { get; }
    IEnumerable<EndpointSetting> GetCapabilitySettings();
}
