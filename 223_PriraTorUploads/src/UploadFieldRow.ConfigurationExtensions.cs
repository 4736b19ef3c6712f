/*
 * Merges saved upload field settings into an upload field tree. ApplySettingsToUploadFieldSet
 * sanitises the set, then handles each settings entry in turn. It gets a field from
 * GetOrCreateUploadFieldFromSettings, adds the field if it is new, maps the entry's value source
 * onto IsIgnored, SourceField and StaticValue, and recurses into group children.
 * GetOrCreateUploadFieldFromSettings tries an existing field of the same name first, then a
 * deep-cloned template, then a newly built field. It then applies the mandatory, type and length
 * settings.
 */
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Uploads
{
    public static class UploadFieldMapper
    {
        public static UploadFieldInternal GetOrCreateUploadFieldFromSettings(UploadFieldConfiguration field_settings, UploadFieldInternal upload_field_set, ILogger logger)
        {
            // Matching ignores case under the current culture, so settings for "invoice" update an
            // existing "Invoice" field in place; a null Fields list yields no match.
            var upload_field = upload_field_set.Fields?.FirstOrDefault(field => string.Equals(
                field.FieldName,
                field_settings.FieldName,
                StringComparison.CurrentCultureIgnoreCase));

            // Templates are consulted only when no field of that name exists and the settings name
            // a template; a missing template or an empty template list logs a warning and falls
            // through to building a new field.
            if (upload_field == null && !string.IsNullOrEmpty(field_settings.TemplateName))
            {
                if (upload_field_set.Templates != null && upload_field_set.Templates.Count > 0)
                {
                    var template_upload_field = upload_field_set.Templates.FirstOrDefault(t => string.Equals(
                        t.FieldName,
                        field_settings.TemplateName,
                        StringComparison.CurrentCultureIgnoreCase));

                    if (template_upload_field != null)
                    {
                        // template found, copy and use this - name may not match so use field name in settings & template name from template
                        upload_field = template_upload_field.DeepClone();
                        upload_field.FieldName = field_settings.FieldName;
                        upload_field.TemplateName = template_upload_field.FieldName;
                        upload_field.UserCustom = true;
                    }
                    else
                    {
                        logger.LogWarning($"GetOrCreateUploadFieldFromSettings - Unable to rebuild field '{field_settings.FieldName}' from template '{field_settings.TemplateName}', template is missing");
                    }
                }
                else
                {
                    logger.LogWarning($"GetOrCreateUploadFieldFromSettings - Unable to rebuild field '{field_settings.FieldName}' from template '{field_settings.TemplateName}', parent field has no templates defined");
                }
            }

            if (upload_field == null)
            {
                // template not referenced or couldn't be found, make something up!
                upload_field = new UploadFieldInternal
                {
                    FieldName = field_settings.FieldName,
                    ObjectType = field_settings.ObjectType,
                    AvailableTypes = field_settings.FieldTypes?.ToArray() ?? [],
                    StaticLookup = field_settings.SupportsStaticValueBrowse,
                    UserCustom = true
                };

                // A plain field built with no types inherits the parent set's AvailableTypes, or
                // an empty array when those are null.
                if (upload_field.ObjectType == UploadFieldObjectTypes.Field && (upload_field.AvailableTypes == null || !upload_field.AvailableTypes.Any()))
                {
                    logger.LogWarning($"GetOrCreateUploadFieldFromSettings - Field '{field_settings.FieldName}' has no field types defined, using parent's field types instead");
                    upload_field.AvailableTypes = upload_field_set.AvailableTypes ?? [];
                }
            }

            // Settings always set the mandatory flag, including on an existing field found by
            // name.
            upload_field.UserMandatory = field_settings.Mandatory;

            if (upload_field.ObjectType == UploadFieldObjectTypes.Field)
            {
                upload_field.SelectedType = field_settings.FieldType;
                upload_field.UserMaxLength = field_settings.MaxLength;

                // An empty or null type list accepts any selected type; otherwise an unlisted
                // type, compared ignoring case, is replaced by the first listed one, so "Date"
                // with types [Text, Number] becomes "Text".
                if (upload_field.AvailableTypes != null && upload_field.AvailableTypes.Any() && !upload_field.AvailableTypes.Contains(upload_field.SelectedType, StringComparer.CurrentCultureIgnoreCase))
                {
                    logger.LogWarning($"GetOrCreateUploadFieldFromSettings - Field '{field_settings.FieldName}' selected type '{upload_field.SelectedType}' is invalid, using first available type instead");
                    upload_field.SelectedType = upload_field.AvailableTypes.First();
                }
            }

            return upload_field;
        }

        public static void ApplySettingsToUploadFieldSet(IList<UploadFieldConfiguration> fields_settings, UploadFieldInternal upload_field_set, ILogger logger)
        {
            // link system rows and settings rows
            upload_field_set.SanitiseUploadFieldSet(logger);

            // Sanitising has already run before this return, so an empty settings list still gets
            // it.
            if (fields_settings.Count == 0)
            {
                return;
            }

            foreach (var field in fields_settings)
            {
                var upload_field = GetOrCreateUploadFieldFromSettings(field, upload_field_set, logger);

                // A field found by name is already in the set and is not added again; template
                // clones and newly built fields are appended here.
                if (!upload_field_set.Fields.Contains(upload_field))
                {
                    upload_field_set.Fields.Add(upload_field);
                }

                // SourceField encodes the source. Ignore and StaticValue store their own enum
                // values, and a CSV column stores its index plus 2, so column 0 becomes 2. The XML
                // sources store 2, 3 and 4, with the XML mapping kept in StaticValue. A
                // ValueSource outside these cases leaves all three properties unchanged.
                switch (field.ValueSource)
                {
                    case UploadFieldSources.Ignore:
                        upload_field.IsIgnored = true;
                        upload_field.SourceField = (int)UploadFieldSources.Ignore;
                        upload_field.StaticValue = string.Empty;
                        break;
                    case UploadFieldSources.StaticValue:
                        upload_field.IsIgnored = false;
                        upload_field.SourceField = (int)UploadFieldSources.StaticValue;
                        upload_field.StaticValue = field.StaticValue;
                        break;
                    case UploadFieldSources.CsvColumn:
                        upload_field.IsIgnored = false;
                        upload_field.SourceField = field.CsvColumnIndex + 2;
                        upload_field.StaticValue = string.Empty;
                        break;
                    case UploadFieldSources.AttributeReference:
                        upload_field.IsIgnored = false;
                        upload_field.SourceField = 2;
                        upload_field.StaticValue = field.XmlMapping;
                        break;
                    case UploadFieldSources.NodeValue:
                        upload_field.IsIgnored = false;
                        upload_field.SourceField = 3;
                        upload_field.StaticValue = field.XmlMapping;
                        break;
                    case UploadFieldSources.XPath:
                        upload_field.IsIgnored = false;
                        upload_field.SourceField = 4;
                        upload_field.StaticValue = field.XmlMapping;
                        break;
                }

                // apply child fields (only if group)
                if (upload_field.ObjectType == UploadFieldObjectTypes.Group && field.Fields.Any())
                {
                    // The group's Fields list is created empty if missing, so the recursive call
                    // has a list to look up and add children to.
                    upload_field.Fields ??= [];

                    ApplySettingsToUploadFieldSet(field.Fields, upload_field, logger);
                }
            }
        }
    }
}
