// Joined from 222_PriraTorConnectorHost/src/Client/Upload (the connector host's copy of this field model), in the namespace 110's callers name.
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using System;

namespace PriraTor.Core.Integrations.Connectors.Upload
{
	internal static class FieldHelper
	{
		/// <summary>
		/// Makes an editable definition from a read-only one, chosen by ObjectType; the cast fails
		/// if the object's runtime type does not match its ObjectType.
		/// </summary>
		public static ICoreFieldDefinitionObject ConvertToCoreFieldDefinitionObject(ICoreReadOnlyFieldDefinitionObject definition)
		{
			return definition.ObjectType switch
			{
				FieldDefinitionObjectTypes.TargetField => new TargetFieldDefinition((ReadOnlyTargetFieldDefinition) definition),
				FieldDefinitionObjectTypes.FieldSet => new FieldSetDefinition((ReadOnlyFieldSetDefinition) definition),
				_ => throw new Exception($"Field definition object type '{definition.ObjectType}' is invalid"),
			};
		}

		/// <summary>
		/// Builds a definition from a field object's own Definition; only TargetField and FieldSet
		/// are accepted.
		/// </summary>
		public static ICoreFieldDefinitionObject ConvertToCoreFieldDefinitionObject(ICoreFieldObject field)
		{
			return (field) switch
			{
				TargetField item => new TargetFieldDefinition(item.Definition),
				FieldSet item => new FieldSetDefinition(item.Definition),
				_ => throw new ArgumentException($"Field object type '{field.GetType().Name}' is invalid"),
			};
		}
	}
}
