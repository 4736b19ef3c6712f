/*
 * Builds Contracts.TargetFieldDefinition values from either SDK field-definition interface and
 * appends contract fields back onto an SDK set definition. Object types and required flags go
 * through their own mappers. FieldTypes is copied with ToArray and has no null fallback, so a null
 * collection makes LINQ throw ArgumentNullException.
 */
using System.Linq;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers
{
	public static class TargetFieldDefinitionMapper
	{
		/// <summary>
		/// Copies every property one to one. This overload and the read-only one produce identical
		/// results.
		/// </summary>
		public static Contracts.TargetFieldDefinition Map(ITargetFieldDefinition input)
		{
			return new Contracts.TargetFieldDefinition
			{
				DefaultFieldType = input.DefaultFieldType,
				DefaultToStaticValue = input.DefaultToStaticValue,
				FieldTypes = input.FieldTypes.ToArray(),
				IsCustomLookup = input.IsCustomLookup,
				IsUserCustom = input.IsUserCustom,
				Name = input.Name,
				ObjectType = FieldDefinitionObjectTypesMapper.Map(input.ObjectType),
				StaticValueDefault = input.StaticValueDefault,
				SystemMaxLength = input.SystemMaxLength,
				TemplateName = input.TemplateName,
				UserMaxLengthDefault = input.UserMaxLengthDefault,
				ValueRequired = ValueRequiredTypesMapper.Map(input.ValueRequired),
				ValueRequiredDefault = ValueRequiredTypesMapper.Map(input.ValueRequiredDefault)
			};
		}

		public static Contracts.TargetFieldDefinition Map(IReadOnlyTargetFieldDefinition input)
		{
			return new Contracts.TargetFieldDefinition
			{
				DefaultFieldType = input.DefaultFieldType,
				DefaultToStaticValue = input.DefaultToStaticValue,
				FieldTypes = input.FieldTypes.ToArray(),
				IsCustomLookup = input.IsCustomLookup,
				IsUserCustom = input.IsUserCustom,
				Name = input.Name,
				ObjectType = FieldDefinitionObjectTypesMapper.Map(input.ObjectType),
				StaticValueDefault = input.StaticValueDefault,
				SystemMaxLength = input.SystemMaxLength,
				TemplateName = input.TemplateName,
				UserMaxLengthDefault = input.UserMaxLengthDefault,
				ValueRequired = ValueRequiredTypesMapper.Map(input.ValueRequired),
				ValueRequiredDefault = ValueRequiredTypesMapper.Map(input.ValueRequiredDefault)
			};
		}

		/// <summary>
		/// This is a public extension and sits apart from the private field helpers in
		/// FieldSetDefinitionMapper. AddField receives ValueRequiredDefault as its required
		/// argument, and the returned field then gets ValueRequired assigned. For example, a source
		/// with default Optional and value Required ends up created as Optional and then set to
		/// Required.
		/// </summary>
		public static void AppendTo(this Contracts.TargetFieldDefinition source, IFieldSetDefinition target)
		{
			var required = ValueRequiredTypesMapper.Map(source.ValueRequiredDefault);
			var subField = target.AddField(source.Name, source.StaticValueDefault, source.DefaultToStaticValue, source.FieldTypes,
				source.DefaultFieldType, source.SystemMaxLength, source.UserMaxLengthDefault, required, source.IsCustomLookup);
			subField.ValueRequired = ValueRequiredTypesMapper.Map(source.ValueRequired);
		}
	}
}
