/*
 * Turns an SDK field-set instance into its Contracts form: its definition goes through
 * FieldSetDefinitionMapper, and its fields and nested sets are mapped recursively.
 */
using System.Linq;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers
{
	public static class FieldSetMapper
	{
		public static Contracts.FieldSet Map(IFieldSet input)
		{
			return new Contracts.FieldSet
			{
				Definition = FieldSetDefinitionMapper.Map(input.Definition),
				Fields = input.Fields.Select(TargetFieldMapper.Map).ToArray(),
				FieldSets = input.FieldSets.Select(Map).ToArray(),
				IsIgnored = input.IsIgnored,
				Name = input.Name
			};
		}

	}
}
