/*
 * Converts upload metadata items between the integration types and the API models, in both
 * directions. Each Map overload checks the runtime type and passes the item to MapField or
 * MapFieldSet. Field sets convert their children through Map again, so nested sets are converted
 * depth first. Members the configuration models do not supply are filled with fixed defaults.
 */
using System.Diagnostics;
using System.Linq;
using PriraTor.WebApps.Administration.API.Models.Integrations.Facade;
using PriraTor.WebApps.Integrations.Upload;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade.Handlers;

internal static class UploadMetadataItemMapper
{
    public static UploadMetadataTemplateModel Map(IUploadMetadataItem item)
    {
        if (item is UploadMetadataField field)
            return MapField(field);
        
        if (item is UploadMetadataFieldSet fieldSet)
            return MapFieldSet(fieldSet);
        
        // Only the two known subtypes are handled, so a null item or any other implementation ends
        // here and throws.
        throw new UnreachableException();
    }

    /// <summary>
    /// IsIgnored, Mandatory, MaxLength and Value are not copied into the template.
    /// </summary>
    public static UploadFieldTemplateModel MapField(UploadMetadataField field) =>
        new()
        {
            DefaultToStaticValue = field.DefaultToStaticValue,
            Name = field.Name,
            FieldTypes = field.FieldTypes,
            IsBrowsable = field.IsBrowsable,
            IsUserCustom = field.IsUserCustom,
            SelectedType = field.SelectedType,
            StaticValueDefault = field.StaticValueDefault,
            SystemMandatory = field.SystemMandatory,
            SystemMaxLength = field.SystemMaxLength,
            TemplateName = field.TemplateName,
            UserMandatoryDefault = field.UserMandatoryDefault,
            UserMaxLengthDefault = field.UserMaxLengthDefault,
        };

    public static UploadFieldSetTemplateModel MapFieldSet(UploadMetadataFieldSet fieldSet) =>
        new()
        {
            AllowUserDefinedFields = fieldSet.AllowUserDefinedFields,
            FieldTypes = fieldSet.FieldTypes,
            IsUserCustom = fieldSet.IsUserCustom,
            Items = fieldSet.Items?.Select(Map).ToArray() ?? [],
            Name = fieldSet.Name,
            TemplateName = fieldSet.TemplateName,
            Templates = fieldSet.Templates?.Select(Map).ToArray() ?? [],
        };

    public static IUploadMetadataItem Map(UploadMetadataConfigurationModel item)
    {
        if (item is UploadFieldConfigurationModel field)
            return MapField(field);
        
        if (item is UploadFieldSetConfigurationModel fieldSet)
            return MapFieldSet(fieldSet);

        // A null model or an unknown subtype throws here, as in the other overload.
        throw new UnreachableException();
    }

    /// <summary>
    /// Only Mandatory, MaxLength, IsIgnored and Value come from the configuration. The system and
    /// default members are set to false, zero or an empty string.
    /// </summary>
    public static UploadMetadataField MapField(UploadFieldConfigurationModel field) =>
        new()
        {
            DefaultToStaticValue = false,
            Name = field.Name,
            FieldTypes = field.FieldTypes,
            IsBrowsable = field.IsBrowsable,
            IsIgnored = field.IsIgnored,
            IsUserCustom = field.IsUserCustom,
            Mandatory = field.Mandatory,
            MaxLength = field.MaxLength,
            SelectedType = field.SelectedType,
            StaticValueDefault = string.Empty,
            SystemMandatory = false,
            SystemMaxLength = 0,
            TemplateName = field.TemplateName,
            UserMandatoryDefault = false,
            UserMaxLengthDefault = 0,
            Value = field.Value,
        };

    /// <summary>
    /// AllowUserDefinedFields is always true and Templates is always empty here, whatever the
    /// configuration holds.
    /// </summary>
    public static UploadMetadataFieldSet MapFieldSet(UploadFieldSetConfigurationModel fieldSet) =>
        new()
        {
            AllowUserDefinedFields = true,
            FieldTypes = fieldSet.FieldTypes,
            IsIgnored = fieldSet.IsIgnored,
            IsUserCustom = fieldSet.IsUserCustom,
            Items = fieldSet.Items?.Select(Map).ToList() ?? [],
            Name = fieldSet.Name,
            TemplateName = fieldSet.TemplateName,
            Templates = [],
        };
}
