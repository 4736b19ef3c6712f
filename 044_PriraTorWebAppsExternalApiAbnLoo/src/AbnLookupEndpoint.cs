/*
 * Describes the ABN lookup endpoint with fixed identifying text and a single capability.
 */
using PriraTor.WebApps.ExternalApi.Modules;

namespace PriraTor.WebApps.ExternalApi.AbnLookup;

public class AbnLookupEndpoint : IEndpoint
{
    /// <summary>
    /// Built once when the type initialises and returned by every instance through Capabilities, so
    /// all instances share this one array.
    /// </summary>
    public static IEndpointCapability[] StaticCapabilities = getCapabilities().ToArray();

    private static IEnumerable<IEndpointCapability> getCapabilities() => [
        AbnLookupEndpointCapability.AbnLookup.Instance
    ];
   
    public IEndpointCapability[] Capabilities => StaticCapabilities;
    public string Id { get; } = "abnLookup";
    public string Name { get; } = "Abn Lookup API";
    public string Description { get; } = "Search for Australian abns";
    public string Website { get; } = "https://abr.business.gov.au/Tools/WebServices";
}
