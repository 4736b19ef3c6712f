/*
 * Converts upload fields between the client's UploadMetadataField and the integration's
 * UploadField in both directions, copying each property across. The interface overload lets LINQ
 * Select map lists of metadata items, but only plain fields are accepted.
 */
using System.Diagnostics;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations.Upload;

namespace PriraTor.WebApps.Integrations.BRILELIN.Actions;

internal static class UploadFieldMapper
{
    /// <summary>
    /// Field sets throw NotSupportedException and any other implementation throws
    /// UnreachableException, so a single set in a list makes the whole mapping fail.
    /// </summary>
    public static UploadField Map(IUploadMetadataItem item)
    {
        return item switch
        {
            UploadMetadataField field => Map(field),
            UploadMetadataFieldSet => throw new NotSupportedException("Upload field sets are not supported"),
            _ => throw new UnreachableException(),
        };
    }

    /// <summary>
    /// Name becomes FieldName; every other property copies under the same name.
    /// </summary>
    public static UploadField Map(UploadMetadataField field)
    {
        return new UploadField
        {
            DefaultToStaticValue = field.DefaultToStaticValue,
            FieldName = field.Name,
            FieldTypes = field.FieldTypes,
            IsIgnored = field.IsIgnored,
            IsUserCustom = field.IsUserCustom,
            Mandatory = field.Mandatory,
            MaxLength = field.MaxLength,
            SelectedType = field.SelectedType,
            StaticValueDefault = field.StaticValueDefault,
            SystemMandatory = field.SystemMandatory,
            SystemMaxLength = field.SystemMaxLength,
            UserMandatoryDefault = field.UserMandatoryDefault,
            UserMaxLengthDefault = field.UserMaxLengthDefault,
            Value = field.Value,
        };
    }


    /// <summary>
    /// The reverse direction always sets IsBrowsable to false and turns a null FieldTypes into an
    /// empty array, so the client model never receives null there.
    /// </summary>
    public static UploadMetadataField Map(UploadField field)
    {
        return new UploadMetadataField
        {
            DefaultToStaticValue = field.DefaultToStaticValue,
            Name = field.FieldName,
            FieldTypes = field.FieldTypes?.ToArray() ?? [],
            IsBrowsable = false,
            IsIgnored = field.IsIgnored,
            IsUserCustom = field.IsUserCustom,
            Mandatory = field.Mandatory,
            MaxLength = field.MaxLength,
            SelectedType = field.SelectedType,
            StaticValueDefault = field.StaticValueDefault,
            SystemMandatory = field.SystemMandatory,
            SystemMaxLength = field.SystemMaxLength,
            UserMandatoryDefault = field.UserMandatoryDefault,
            UserMaxLengthDefault = field.UserMaxLengthDefault,
            Value = field.Value,
        };
    }
}
