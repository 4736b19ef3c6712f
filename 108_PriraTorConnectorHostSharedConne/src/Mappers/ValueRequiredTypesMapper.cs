/*
 * Converts between the SDK and Contracts ValueRequiredTypes enums by their numeric value; nothing
 * checks that the value exists in the destination enum.
 */
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers
{
	public static class ValueRequiredTypesMapper
	{
		public static Contracts.ValueRequiredTypes Map(ValueRequiredTypes input)
		{
			return (Contracts.ValueRequiredTypes)input;
		}

		public static ValueRequiredTypes Map(Contracts.ValueRequiredTypes input)
		{
			return (ValueRequiredTypes)input;
		}
	}
}
