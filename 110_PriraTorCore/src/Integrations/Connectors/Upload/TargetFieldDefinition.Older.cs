/*
 * Holds an editable target field definition for uploads that can be copied and turned into a
 * read-only snapshot. The copy constructor assigns every member and gives FieldTypes its own
 * array. DeepClone and both explicit interface methods go through that constructor or through
 * ReadOnlyTargetFieldDefinition.
 */
using System.Diagnostics.CodeAnalysis;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Core.Integrations.Connectors.Upload
{
		internal sealed class TargetFieldDefinition : ICoreFieldDefinitionObject, ITargetFieldDefinition
		{
				/// <summary>
				/// Assigns only Name and IsUserCustom; because the other members are required,
				/// callers still have to supply them in an object initializer.
				/// </summary>
				public TargetFieldDefinition(string name, bool is_user_custom)
				{
						Name = name;
						IsUserCustom = is_user_custom;
				}

				[SetsRequiredMembers]
				public TargetFieldDefinition(
						IReadOnlyTargetFieldDefinition item_to_copy)
				{
						StaticValueDefault = item_to_copy.StaticValueDefault;
						DefaultToStaticValue = item_to_copy.DefaultToStaticValue;
						// ToArray gives the copy its own sequence, so later changes to the
						// source's FieldTypes do not show up here.
						FieldTypes = item_to_copy.FieldTypes.ToArray();
						DefaultFieldType = item_to_copy.DefaultFieldType;
						SystemMaxLength = item_to_copy.SystemMaxLength;
						UserMaxLengthDefault = item_to_copy.UserMaxLengthDefault;
						ValueRequired = item_to_copy.ValueRequired;
						ValueRequiredDefault = item_to_copy.ValueRequiredDefault;
						IsCustomLookup = item_to_copy.IsCustomLookup;

						Name = item_to_copy.Name;
						IsUserCustom = item_to_copy.IsUserCustom;
						TemplateName = item_to_copy.TemplateName;
				}

				/// <summary>
				/// ObjectType is always Target.
				/// </summary>
				public FieldDefinitionObjectTypes ObjectType => FieldDefinitionObjectTypes.Target;
				public string Name { get; set; }
				public bool IsUserCustom { get; set; }
				/// <summary>
				/// TemplateName is nullable and init-only, while Name and IsUserCustom stay
				/// settable after construction.
				/// </summary>
				public string? TemplateName { get; init; }

				public required bool DefaultToStaticValue { get; set; }
				public required IEnumerable<string> FieldTypes { get; set; }
				public required bool IsCustomLookup { get; set; }
				public required string DefaultFieldType { get; set; }
				public required string StaticValueDefault { get; set; }
				public required int SystemMaxLength { get; set; }
				public required int UserMaxLengthDefault { get; set; }
				public required ValueRequiredTypes ValueRequired { get; set; }
				public required ValueRequiredTypes ValueRequiredDefault { get; set; }

				public ReadOnlyTargetFieldDefinition AsReadOnly()
				{
						return new ReadOnlyTargetFieldDefinition(this);
				}

				ICoreReadOnlyFieldDefinitionObject ICoreFieldDefinitionObject.AsReadOnly()
				{
						return AsReadOnly();
				}

				/// <summary>
				/// The explicit interface method and the public DeepClone both call the copy
				/// constructor, so they give the same result.
				/// </summary>
				ICoreFieldDefinitionObject ICoreFieldDefinitionObject.DeepClone()
				{
						return new TargetFieldDefinition(this);
				}


				public TargetFieldDefinition DeepClone()
				{
						return new TargetFieldDefinition(this);
				}
		}
}
