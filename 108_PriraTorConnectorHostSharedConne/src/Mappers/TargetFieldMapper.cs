/*
 * Turns an SDK target-field instance into its Contracts form, copying its name, value, selected
 * type and ignored flag.
 */
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers
{
	public static class TargetFieldMapper
	{
		public static Contracts.TargetField Map(ITargetField input)
		{
			return new Contracts.TargetField
			{
				Definition = input.Definition == null ? null : TargetFieldDefinitionMapper.Map(input.Definition),
				IsIgnored = input.IsIgnored,
				Name = input.Name,
				SelectedType = input.SelectedType,
				Value = input.Value
			};
		}

	}
}
