/*
 * Defines a test endpoint with one capability that carries two settings: a required text box and a
 * required, concealed yes/no select. The capability is built once through a builder chain and held
 * in TestEndpoint.Instance. StaticCapabilities is filled from the iterator when the type is first
 * initialized, and every CalbeTraEndpoint instance returns that same array from Capabilities.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.ExternalApi.Modules;
using PriraTor.WebApps.ExternalApi.Modules.Capabilities;
using PriraTor.WebApps.ExternalApi.Settings;

namespace PriraTor.WebApps.ExternalApi.CalbeTra
{
    public class CalbeTraEndpoint : IEndpoint
    {
        /// <summary>
        /// ToArray runs the iterator once, so all instances share this single-element array.
        /// </summary>
        public static IEndpointCapability[] StaticCapabilities = getCapabilities().ToArray();
        private static IEnumerable<IEndpointCapability> getCapabilities()
        {
            // Yields the cached capability, so the array holds the very object exposed as
            // TestEndpoint.Instance.
            yield return CalbeTraEndpointCapability.TestEndpoint.Instance;
        }
        
        public IEndpointCapability[] Capabilities => StaticCapabilities;
        public string Id { get; } = "prirator";
        public string Name { get; } = "PriraTor Test Endpoint";
        public string Description { get; } = "For testing of external api fields and configuration";
        public string Website { get; } = "https://scanvendor.example";
    }
    
    public class CalbeTraEndpointCapability
    {
        internal static class TestEndpoint
        {
            /// <summary>
            /// The id "prirator" must match the check in ProcessStrategy.Process. Any other id
            /// makes every request throw there.
            /// </summary>
            private static IEndpointCapability createCapability() =>
                CapabilityBuilder.Create()
                    .WithId("prirator")
                    .WithName("Test Request")
                    .WithDescription("Test Request Capability for PriraTor Test Endpoint")
                    .WithSettings(builder =>
                    {
                        // ProcessStrategy reads "requestSucceed" from the context settings. The
                        // value "no" makes the response fail.
                        builder
                            .AddSetting(new TextEndpointSetting
                            {
                                Id = "text",
                                Name = "Text",
                                Description = "Text Box",
                                Required = true
                            })
                            .AddSetting(new SelectEndpointSetting
                            {
                                Id = "requestSucceed",
                                Name = "Request Succeed",
                                Description = "Should the api request succeed?",
                                Options = new Dictionary<string, string>
                                {
                                    { "yes", "yes" },
                                    { "no", "no" }
                                },
                                Type = SelectEndpointSettingType.Concealed,
                                Required = true
                            });
                    })
                    .Build();

            /// <summary>
            /// Built on first access to TestEndpoint, then reused for the life of the process.
            /// </summary>
            public static IEndpointCapability Instance { get; } = createCapability();
        }
    }
}
