/*
 * Converts field-set definitions between the SDK upload interfaces and the Contracts types, in
 * both directions. The two Map overloads build a Contracts.FieldSetDefinition tree recursively and
 * hand fields, templates, object types and required flags to the sibling mappers. MapTo and the
 * AppendTo extensions go the other way. They copy a few scalar settings onto an existing SDK
 * definition, then rebuild each child field and nested set depth-first through the target's
 * AddField and AddFieldSet calls. Template children follow the same path but are added to an
 * IFieldTemplates collection.
 */
using System;
using System.Linq;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using IFieldSetDefinition = PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldSetDefinition;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers
{
	public static class FieldSetDefinitionMapper
	{
		/// <summary>
		/// The definition enumerates its children as one mixed sequence, so fields and nested sets
		/// are picked out by interface type. Each nested set recurses through this overload. A null
		/// AvailableFieldTypes becomes an empty array.
		/// </summary>
		public static Contracts.FieldSetDefinition Map(IFieldSetDefinition input)
		{
			return new Contracts.FieldSetDefinition
			{
				AllowArbitraryFieldNameEntry = input.AllowArbitraryFieldNameEntry,
				AvailableFieldTypes = input.AvailableFieldTypes?.ToArray() ?? Array.Empty<string>(),
				Fields = input.OfType<ITargetFieldDefinition>().Select(TargetFieldDefinitionMapper.Map).ToArray(),
				FieldSets = input.OfType<IFieldSetDefinition>().Select(Map).ToArray(),
				IsUserCustom = input.IsUserCustom,
				Templates = FieldTemplatesMapper.Map(input.Templates),
				Name = input.Name,
				ObjectType = FieldDefinitionObjectTypesMapper.Map(input.ObjectType),
				TemplateName = input.TemplateName,
				ValueRequired = ValueRequiredTypesMapper.Map(input.ValueRequired),
				ValueRequiredDefault = ValueRequiredTypesMapper.Map(input.ValueRequiredDefault)
			};
		}

		/// <summary>
		/// Builds the same result as the overload above, but the read-only view exposes Fields and
		/// FieldSets as separate collections, so no filtering by type is needed.
		/// </summary>
		public static Contracts.FieldSetDefinition Map(IReadOnlyFieldSetDefinition input)
		{
			return new Contracts.FieldSetDefinition
			{
				AllowArbitraryFieldNameEntry = input.AllowArbitraryFieldNameEntry,
				AvailableFieldTypes = input.AvailableFieldTypes?.ToArray() ?? Array.Empty<string>(),
				Fields = input.Fields.Select(TargetFieldDefinitionMapper.Map).ToArray(),
				FieldSets = input.FieldSets.Select(Map).ToArray(),
				IsUserCustom = input.IsUserCustom,
				Templates = FieldTemplatesMapper.Map(input.Templates),
				Name = input.Name,
				ObjectType = FieldDefinitionObjectTypesMapper.Map(input.ObjectType),
				TemplateName = input.TemplateName,
				ValueRequired = ValueRequiredTypesMapper.Map(input.ValueRequired),
				ValueRequiredDefault = ValueRequiredTypesMapper.Map(input.ValueRequiredDefault)
			};
		}

		/// <summary>
		/// Copies only the arbitrary-entry flag, the available types and the two required settings
		/// onto the existing target. The target's name, object type, template name and custom flag
		/// are left unchanged. Fields and nested sets are not assigned; they are appended through
		/// the target's Add calls, and a null array in source counts as empty.
		/// </summary>
		public static void MapTo(Contracts.FieldSetDefinition source, IFieldSetDefinition target)
		{
			target.AllowArbitraryFieldNameEntry = source.AllowArbitraryFieldNameEntry;
			target.AvailableFieldTypes = source.AvailableFieldTypes;
			target.ValueRequired = ValueRequiredTypesMapper.Map(source.ValueRequired);
			target.ValueRequiredDefault = ValueRequiredTypesMapper.Map(source.ValueRequiredDefault);
			foreach (var field in source.Fields ?? Array.Empty<Contracts.TargetFieldDefinition>())
			{
				// This unqualified call resolves to this class's private overload, which passes
				// ValueRequiredDefault as the required argument to AddField.
				AppendTo(field, target);
			}
			foreach (var fieldSet in source.FieldSets ?? Array.Empty<Contracts.FieldSetDefinition>())
			{
				fieldSet.AppendTo(target);
			}

			// Templates are mapped last, into the template collection the target already holds.
			MapTo(source.Templates, target.Templates);
		}

		/// <summary>
		/// AddFieldSet accepts only the default requirement, so ValueRequired is set on the
		/// returned child afterwards. Each nested set recurses with the new child as its target.
		/// For example, a source holding one field and one subset yields a child with one field and
		/// one grandchild set.
		/// </summary>
		public static void AppendTo(this Contracts.FieldSetDefinition source, IFieldSetDefinition target)
		{
			var defaultRequired = ValueRequiredTypesMapper.Map(source.ValueRequiredDefault);
			var subSet = target.AddFieldSet(source.Name,
				source.AvailableFieldTypes ?? Array.Empty<string>(),
				source.AllowArbitraryFieldNameEntry, defaultRequired);
			subSet.ValueRequired = ValueRequiredTypesMapper.Map(source.ValueRequired);
			foreach (var field in source.Fields ?? Array.Empty<Contracts.TargetFieldDefinition>())
			{
				AppendTo(field, subSet);
			}
			foreach (var fieldSet in source.FieldSets ?? Array.Empty<Contracts.FieldSetDefinition>())
			{
				fieldSet.AppendTo(subSet);
			}

			// Templates are added to the collection of the new child set.
			MapTo(source.Templates, subSet.Templates);
		}

		/// <summary>
		/// Adds the field to a set definition and uses ValueRequiredDefault as its required
		/// argument.
		/// </summary>
		private static void AppendTo(this Contracts.TargetFieldDefinition source, IFieldSetDefinition target)
		{
			var required = ValueRequiredTypesMapper.Map(source.ValueRequiredDefault);
			target.AddField(source.Name, source.StaticValueDefault, source.DefaultToStaticValue, source.FieldTypes,
				source.DefaultFieldType, source.SystemMaxLength, source.UserMaxLengthDefault, required, source.IsCustomLookup);
		}

		/// <summary>
		/// Appends each template field and then each template set into the collection; a null array
		/// in source is skipped as empty.
		/// </summary>
		private static void MapTo(Contracts.FieldTemplates source, IFieldTemplates target)
		{
			foreach (var field in source.Fields ?? Array.Empty<Contracts.TargetFieldDefinition>())
			{
				field.AppendTo(target);
			}
			foreach (var fieldSet in source.FieldSets ?? Array.Empty<Contracts.FieldSetDefinition>())
			{
				fieldSet.AppendTo(target);
			}
		}

		/// <summary>
		/// Creates the child set inside a template collection and fills it in the same order as the
		/// set-definition overload. Unlike that overload, it copies no templates for the child.
		/// </summary>
		private static void AppendTo(this Contracts.FieldSetDefinition source, IFieldTemplates target)
		{
			var defaultRequired = ValueRequiredTypesMapper.Map(source.ValueRequiredDefault);
			var subSet = target.AddFieldSet(source.Name,
				source.AvailableFieldTypes ?? Array.Empty<string>(),
				source.AllowArbitraryFieldNameEntry, defaultRequired);
			subSet.ValueRequired = ValueRequiredTypesMapper.Map(source.ValueRequired);
			foreach (var field in source.Fields ?? Array.Empty<Contracts.TargetFieldDefinition>())
			{
				AppendTo(field, subSet);
			}
			foreach (var fieldSet in source.FieldSets ?? Array.Empty<Contracts.FieldSetDefinition>())
			{
				fieldSet.AppendTo(subSet);
			}
		}

		/// <summary>
		/// Adds the field to a template collection and uses ValueRequiredDefault as its required
		/// argument.
		/// </summary>
		private static void AppendTo(this Contracts.TargetFieldDefinition source, IFieldTemplates target)
		{
			var required = ValueRequiredTypesMapper.Map(source.ValueRequiredDefault);
			target.AddField(source.Name, source.StaticValueDefault, source.DefaultToStaticValue, source.FieldTypes,
				source.DefaultFieldType, source.SystemMaxLength, source.UserMaxLengthDefault, required, source.IsCustomLookup);
		}
	}
}
