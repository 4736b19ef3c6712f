/*
 * Holds the single ABN lookup capability, built once through the capability builder and exposed as
 * a shared Instance whose id "abnLookup" is the one ProcessStrategy dispatches on.
 */
using PriraTor.WebApps.ExternalApi.Modules;
using PriraTor.WebApps.ExternalApi.Modules.Capabilities;

namespace PriraTor.WebApps.ExternalApi.AbnLookup;

public class AbnLookupEndpointCapability
{
    internal static class AbnLookup
    {
        private static IEndpointCapability createCapability() =>
            CapabilityBuilder.Create()
                .WithId("abnLookup")
                .WithName("Abn Lookup")
                .WithDescription("Looks up ABNs")
                .Build();

        public static IEndpointCapability Instance { get; } = createCapability();
    }
}
