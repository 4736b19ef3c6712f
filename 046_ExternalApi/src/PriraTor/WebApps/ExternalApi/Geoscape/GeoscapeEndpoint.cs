/*
 * Describes the endpoint to the module host: its identity, its display text and its capability
 * list, which holds only the address-search capability. The list is built once into a static array
 * that every instance returns.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.ExternalApi.Modules;
using static PriraTor.WebApps.ExternalApi.Geoscape.GeoscapeAddressSearchCapability;
namespace PriraTor.WebApps.ExternalApi.Geoscape
{
	public class GeoscapeEndpoint: IEndpoint
	{
		public string Id { get; } = "geoscape";
		public string Name { get; } = "Geoscape Address API";
		public string Description { get; } = "Search for Australian addresses with Geoscape";
		public string Website { get; } = "https://geoscape.com.au/";

		private static IEnumerable<IEndpointCapability> getCapabilities()
		{
			return new IEndpointCapability[]
			{
				GeoscapeAddressSearchEndpoint.Instance,
			};
		}
		/// <summary>
		/// Returns the shared static array, so changing an element through one instance changes it
		/// for all.
		/// </summary>
		public IEndpointCapability[] Capabilities => StaticCapabilities;

		// Static capabilities which can be accessed without an instance of the endpoint
		public static IEndpointCapability[] StaticCapabilities = getCapabilities().ToArray();
	}
}
