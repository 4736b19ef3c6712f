using PriraTor.WebApps.ExternalApi.Modules;
using PriraTor.WebApps.ExternalApi.Modules.Capabilities;

namespace PriraTor.WebApps.ExternalApi.Geoscape
{
	public class GeoscapeGetAddressCapability
	{
		/// <summary>
		/// Represents an endpoint capability to get an address from the Geoscape API.
		/// </summary>
		internal static class GeoscapeGetAddressEndpoint
		{
			/// <summary>
			/// No settings are attached, unlike address search.
			/// </summary>
			private static IEndpointCapability createCapability()
			{
				return CapabilityBuilder.Create()
					.WithId("getAddress")
					.WithName("Get Address")
					.WithDescription("Gets an address based on the id")
					.Build();
			}

			// Singleton capability - only instance with default constructor
			public static IEndpointCapability Instance { get; } = createCapability();
		}

	}
}
