/*
 * Copies the template fields and sets of either template interface into a
 * Contracts.FieldTemplates. Each element is cast to its read-only interface before mapping, so an
 * element that lacks that interface makes Cast throw InvalidCastException while the arrays are
 * being built.
 */
using System.Linq;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers
{
	internal static class FieldTemplatesMapper
	{
		public static Contracts.FieldTemplates Map(IFieldTemplates input)
		{
			return new Contracts.FieldTemplates
			{
				FieldSets = input.FieldSets.Cast<IReadOnlyFieldSetDefinition>().Select(FieldSetDefinitionMapper.Map).ToArray(),
				Fields = input.Fields.Cast<IReadOnlyTargetFieldDefinition>().Select(TargetFieldDefinitionMapper.Map).ToArray()
			};
		}

		public static Contracts.FieldTemplates Map(IReadOnlyFieldTemplates input)
		{
			return new Contracts.FieldTemplates
			{
				FieldSets = input.FieldSets.Cast<IReadOnlyFieldSetDefinition>().Select(FieldSetDefinitionMapper.Map).ToArray(),
				Fields = input.Fields.Cast<IReadOnlyTargetFieldDefinition>().Select(TargetFieldDefinitionMapper.Map).ToArray()
			};
		}

	}
}
