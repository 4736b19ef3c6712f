/*
 * Converts between the SDK and Contracts KfiFieldTypes enums by their numeric value; a value
 * missing from the other enum passes through unchecked.
 */
using PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers
{
	public static class KfiFieldTypesMapper
	{
		public static Contracts.KfiFieldTypes Map(KfiFieldTypes input)
		{
			return (Contracts.KfiFieldTypes)input;
		}

		public static KfiFieldTypes Map(Contracts.KfiFieldTypes input)
		{
			return (KfiFieldTypes)input;
		}
	}
}
