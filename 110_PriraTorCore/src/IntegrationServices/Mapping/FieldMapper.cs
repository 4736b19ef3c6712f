/*
 * Converts upload field definitions between the internal UploadFieldInternal model and the API
 * UploadField model in both directions, and adjusts existing lists in place. When building
 * internal fields and when copying state onto them, an ignored field gets source Ignored with an
 * empty value, and a non-ignored field gets source StaticValue with its value. Fields in two lists
 * are matched by name, ignoring case under the current culture. Null lists produce empty sequences
 * or leave the targets unchanged.
 */
using PriraTor.IntegrationServices.Contracts.V1.Models;
using PriraTor.Uploads;
using UploadFieldSource = PriraTor.Configuration.Models.UploadFieldSource;

namespace PriraTor.Core.IntegrationServices.Mapping;

internal static class FieldMapper
{
    /// <summary>
    /// Convert a field from internal to API model.
    /// </summary>
    internal static UploadField ToFieldModel(UploadFieldInternal source_field)
    {
        // IsIgnored is derived from SourceField, not from the internal IsIgnored flag. The
        // default-related properties get fixed values (false, empty, 0) instead of being read from
        // the source, and a null type list becomes an empty list.
        UploadField target_field = new()
                                   {
                                           FieldName = source_field.FieldName,
                                           FieldTypes = source_field.AvailableTypes?.ToList() ?? new List<string>(),
                                           SelectedType = source_field.SelectedType,
                                           IsIgnored = source_field.SourceField == UploadFieldSource.Ignored,
                                           SystemMaxLength = source_field.SystemMaxLength,
                                           SystemMandatory = source_field.SystemMandatory,
                                           Mandatory = source_field.UserMandatory,
                                           MaxLength = source_field.UserMaxLength,
                                           Value = source_field.StaticValue,
                                           DefaultToStaticValue = false,
                                           IsUserCustom = false,
                                           StaticValueDefault = string.Empty,
                                           UserMandatoryDefault = false,
                                           UserMaxLengthDefault = 0
                                   };

        return target_field;
    }

    /// <summary>
    /// Convert an internal list of fields to API model.
    /// </summary>
    internal static IEnumerable<UploadField> ToFieldModels(IEnumerable<UploadFieldInternal>? source_fields)
    {
        // A null input yields an empty sequence. The mapping is lazy, so each enumeration creates
        // new UploadField objects.
        return source_fields?.Select(ToFieldModel) ?? Array.Empty<UploadField>();
    }

    /// <summary>
    /// Convert a field from API to internal model.
    /// </summary>
    internal static UploadFieldInternal ToField(UploadField source_field, bool is_user_custom)
    {
        // StaticValue is taken from the API StaticValueDefault, while Value is set from the API
        // Value below. is_user_custom applies to every field built in one call.
        var target_field = new UploadFieldInternal
                           {
                                   FieldName = source_field.FieldName,
                                   AvailableTypes = source_field.FieldTypes?.ToArray(),
                                   SelectedType = source_field.SelectedType,
                                   SystemMandatory = source_field.SystemMandatory,
                                   SystemMaxLength = source_field.SystemMaxLength,
                                   UserMandatory = source_field.Mandatory,
                                   UserMaxLength = source_field.MaxLength,
                                   UserCustom = is_user_custom,
                                   IsIgnored = source_field.IsIgnored,
                                   StaticValue = source_field.StaticValueDefault ?? string.Empty
                           };

        // Example: an API field with IsIgnored true and Value "abc" becomes SourceField Ignored
        // with an empty Value. With IsIgnored false it becomes StaticValue with Value "abc", and a
        // null Value becomes empty.
        if (source_field.IsIgnored)
        {
            target_field.SourceField = UploadFieldSource.Ignored;
            target_field.Value = string.Empty;
        }
        else
        {
            target_field.SourceField = UploadFieldSource.StaticValue;
            target_field.Value = source_field.Value ?? string.Empty;
        }

        return target_field;
    }

    /// <summary>
    /// Convert an API list of fields to internal model.
    /// </summary>
    internal static IEnumerable<UploadFieldInternal> ToFields(IEnumerable<UploadField> source_fields, bool is_user_custom)
    {
        // A null input yields an empty sequence, and like ToFieldModels the result is lazy.
        return source_fields?.Select(field => ToField(field, is_user_custom)) ?? Enumerable.Empty<UploadFieldInternal>();
    }

    /// <summary>
    /// Copy state from api model list to internal model list.
    /// </summary>
    /// <param name="source_fields">Source fields api model list</param>
    /// <param name="target_fields">Target fields internal model list</param>
    internal static void CopyStatesTo(IEnumerable<UploadField>? source_fields, IEnumerable<UploadFieldInternal>? target_fields)
    {
        // Does nothing if either list is null. Each API field updates only the first internal
        // field whose name matches ignoring case; for example "Title" updates "TITLE". API fields
        // with no match are skipped, and unmatched internal fields keep their state. Name, type
        // list, static value and system limits are never touched.
        if (source_fields != null && target_fields != null)
        {
            foreach (UploadField source_field in source_fields)
            {
                var target_field = target_fields.FirstOrDefault(field => string.Equals(field.FieldName, source_field.FieldName, StringComparison.CurrentCultureIgnoreCase));

                if (target_field != null)
                {
                    target_field.SelectedType = source_field.SelectedType;
                    target_field.UserMandatory = source_field.Mandatory;
                    target_field.UserMaxLength = source_field.MaxLength;
                    target_field.IsIgnored = source_field.IsIgnored;

                    if (source_field.IsIgnored)
                    {
                        target_field.SourceField = UploadFieldSource.Ignored;
                        target_field.Value = string.Empty;
                    }
                    else
                    {
                        target_field.SourceField = UploadFieldSource.StaticValue;
                        target_field.Value = source_field.Value ?? string.Empty;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears StaticValue on each field whose source is not StaticValue, so only static-value
    /// fields keep a stored static value. A null list is ignored.
    /// </summary>
    internal static void ApplyDefaultValues(IEnumerable<UploadFieldInternal>? upload_fields)
    {
        if (upload_fields != null)
        {
            foreach (var field in upload_fields)
            {
                field.StaticValue = field.SourceField == UploadFieldSource.StaticValue ? field.StaticValue : string.Empty;
            }
        }
    }

    /// <summary>
    /// Fills and checks field types on API fields in place; a null list is ignored. A field with no
    /// types gets the shared field_types list, or an empty array when that is null. Then, if the
    /// field has any types and its SelectedType is not among them ignoring case, the first type is
    /// selected. Example: types empty, field_types ["Text","Date"], SelectedType "number" gives
    /// types ["Text","Date"] and SelectedType "Text"; a SelectedType of "text" would be kept.
    /// </summary>
    internal static void ApplyFieldTypes(IEnumerable<UploadField>? source_fields, IEnumerable<string>? field_types)
    {
        if (source_fields != null)
        {
            foreach (UploadField field in source_fields)
            {
                if (field.FieldTypes == null || field.FieldTypes!.Count() == 0)
                {
                    // Every field without types receives the same sequence instance, not a copy.
                    field.FieldTypes = field_types ?? Array.Empty<string>();
                }

                if (field.FieldTypes != null && field.FieldTypes.Any() && !field.FieldTypes.Contains(field.SelectedType, StringComparer.CurrentCultureIgnoreCase))
                {
                    field.SelectedType = field.FieldTypes.First();
                }
            }
        }
    }
}
