/*
 * Converts field-definition trees, in read-only and editable forms, into upload metadata fields
 * and field sets. Each of the two dispatchers picks a mapper by the input's runtime type. Set
 * mappers call back into a dispatcher for every child item, so nested sets are mapped depth-first.
 * Templates in both set forms are filtered to ICoreFieldDefinitionObject and always go through the
 * editable dispatcher.
 */
using System.Diagnostics;
using System.Linq;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using PriraTor.WebApps.Connectors.Upload;
using PriraTor.WebApps.Integrations.Upload;

namespace PriraTor.WebApps.Connectors;

internal static class UploadFieldMapper
{
    /// <summary>
    /// Any input that is not one of the two read-only types, including null, falls to the discard
    /// arm and throws UnreachableException.
    /// </summary>
    public static IUploadMetadataItem MapReadOnlyFieldDefinitionObject(IReadOnlyFieldDefinitionObject input) => input switch
    {
        ReadOnlyTargetFieldDefinition target => MapReadOnlyTargetFieldDefinition(target),
        ReadOnlyFieldSetDefinition set => MapReadOnlyFieldSetDefinition(set),
        _ => throw new UnreachableException(),
    };
    /// <summary>
    /// IsIgnored is the inverse of DefaultToStaticValue, and Value is filled only when the static
    /// default applies. One requirement value drives three flags: UserMandatory gives Mandatory and
    /// UserMandatoryDefault true but SystemMandatory false, while NotRequired clears all three.
    /// IsUserCustom is fixed to false here. A null FieldTypes becomes an empty array.
    /// </summary>
    public static UploadMetadataField MapReadOnlyTargetFieldDefinition(ReadOnlyTargetFieldDefinition input)
    {
        return new UploadMetadataField
        {
            Name = input.Name,
            DefaultToStaticValue = input.DefaultToStaticValue,
            FieldTypes = input.FieldTypes?.ToArray() ?? [],
            IsIgnored = !input.DefaultToStaticValue,
            IsUserCustom = false,
            IsBrowsable = input.IsBrowsable,
            Mandatory = input.ValueRequiredDefault != ValueRequiredTypes.NotRequired,
            MaxLength = input.UserMaxLengthDefault,
            SelectedType = input.DefaultFieldType,
            StaticValueDefault = input.StaticValueDefault,
            SystemMandatory = input.ValueRequiredDefault == ValueRequiredTypes.SystemMandatory,
            SystemMaxLength = input.SystemMaxLength,
            TemplateName = input.TemplateName,
            UserMandatoryDefault = input.ValueRequiredDefault == ValueRequiredTypes.UserMandatory,
            UserMaxLengthDefault = input.UserMaxLengthDefault,
            Value = input.DefaultToStaticValue ? input.StaticValueDefault : null,
        };
    }
    /// <summary>
    /// For sets, IsIgnored comes from the requirement level, not from a static default. Child items
    /// are mapped through the read-only dispatcher, but templates are mapped through the editable
    /// one.
    /// </summary>
    public static UploadMetadataFieldSet MapReadOnlyFieldSetDefinition(ReadOnlyFieldSetDefinition input)
    {
        return new UploadMetadataFieldSet
        {
            Name = input.Name,
            FieldTypes = input.AvailableFieldTypes?.ToArray() ?? [],
            IsIgnored = input.ValueRequiredDefault == ValueRequiredTypes.NotRequired,
            IsUserCustom = input.IsUserCustom,
            AllowUserDefinedFields = input.AllowArbitraryFieldNameEntry,
            Items = [..input.Items.Select(MapReadOnlyFieldDefinitionObject)],
            TemplateName = input.TemplateName,
            Templates = [..input.Templates.OfType<ICoreFieldDefinitionObject>().Select(MapFieldDefinitionObject)],
        };
    }

    /// <summary>
    /// The editable counterpart of the read-only dispatcher, with the same throw for null or other
    /// types.
    /// </summary>
    public static IUploadMetadataItem MapFieldDefinitionObject(IFieldDefinitionObject input) => input switch
    {
        TargetFieldDefinition target => MapTargetFieldDefinition(target),
        FieldSetDefinition set => MapFieldSetDefinition(set),
        _ => throw new UnreachableException(),
    };
    /// <summary>
    /// Same mapping as the read-only target, except that IsUserCustom is copied from the input.
    /// </summary>
    public static UploadMetadataField MapTargetFieldDefinition(TargetFieldDefinition input)
    {
        return new UploadMetadataField
        {
            Name = input.Name,
            DefaultToStaticValue = input.DefaultToStaticValue,
            FieldTypes = input.FieldTypes?.ToArray() ?? [],
            IsIgnored = !input.DefaultToStaticValue,
            IsUserCustom = input.IsUserCustom,
            IsBrowsable = input.IsBrowsable,
            Mandatory = input.ValueRequiredDefault != ValueRequiredTypes.NotRequired,
            MaxLength = input.UserMaxLengthDefault,
            SelectedType = input.DefaultFieldType,
            StaticValueDefault = input.StaticValueDefault,
            SystemMandatory = input.ValueRequiredDefault == ValueRequiredTypes.SystemMandatory,
            SystemMaxLength = input.SystemMaxLength,
            TemplateName = input.TemplateName,
            UserMandatoryDefault = input.ValueRequiredDefault == ValueRequiredTypes.UserMandatory,
            UserMaxLengthDefault = input.UserMaxLengthDefault,
            Value = input.DefaultToStaticValue ? input.StaticValueDefault : null,
        };
    }

    /// <summary>
    /// Mirrors the read-only set mapping, but child items recurse through the editable dispatcher.
    /// </summary>
    public static UploadMetadataFieldSet MapFieldSetDefinition(FieldSetDefinition input)
    {
        return new UploadMetadataFieldSet
        {
            Name = input.Name,
            FieldTypes = input.AvailableFieldTypes?.ToArray() ?? [],
            IsIgnored = input.ValueRequiredDefault == ValueRequiredTypes.NotRequired,
            IsUserCustom = input.IsUserCustom,
            AllowUserDefinedFields = input.AllowArbitraryFieldNameEntry,
            Items = [..input.Items.Select(MapFieldDefinitionObject)],
            TemplateName = input.TemplateName,
            Templates = [..input.Templates.OfType<ICoreFieldDefinitionObject>().Select(MapFieldDefinitionObject)],
        };
    }
}
