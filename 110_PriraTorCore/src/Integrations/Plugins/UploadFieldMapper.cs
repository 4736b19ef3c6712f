/*
 * Converts upload field descriptions in both directions between the plugin-facing
 * UploadTargetField and the internal UploadFieldInternal. Each public overload projects a sequence
 * through the private overload that takes the opposite element type. Mapping a plugin field to the
 * internal form sets defaults and a source, and the return mapping turns that source into an
 * ignored flag and a value.
 */
using System.Linq;
using PriraTor.Interfaces;
using PriraTor.Uploads;

namespace PriraTor.Core.Integrations.Plugins
{
    internal static class UploadFieldMapper
    {
        /// <summary>
        /// Turns internal fields into plugin fields. Method group resolution picks the private Map
        /// taking UploadFieldInternal.
        /// </summary>
        public static UploadTargetField[] Map(UploadFieldInternal[] upload_fields)
        {
            return upload_fields.Select(Map).ToArray();
        }

        /// <summary>
        /// ObjectType is always String. The static value and the user max length and mandatory
        /// settings start from the plugin's defaults.
        /// </summary>
        private static UploadFieldInternal Map(UploadTargetField plugin_field)
        {
            var field = new UploadFieldInternal
            {
                FieldName = plugin_field.FieldName,
                ObjectType = PriraTor.Configuration.Models.UploadFieldObjectTypes.String,
                AvailableTypes = plugin_field.FieldTypes,
                SelectedType = plugin_field.SelectedType,
                StaticValue = plugin_field.StaticValueDefault
            };

            // DefaultToStaticValue selects StaticText, with the static default as the value.
            // Otherwise the field starts as DoNotUse with an empty value.
            if (plugin_field.DefaultToStaticValue)
            {
                field.SourceField = PriraTor.Configuration.Models.UploadFieldSource.StaticText;
                field.Value = plugin_field.StaticValueDefault;
            }
            else
            {
                field.SourceField = PriraTor.Configuration.Models.UploadFieldSource.DoNotUse;
                field.Value = string.Empty;
            }

            field.StaticLookup = plugin_field.isCustomLookup;
            field.SystemMaxLength = plugin_field.SystemMaxLength;
            field.UserMaxLength = plugin_field.UserMaxLengthDefault;
            field.SystemMandatory = plugin_field.isSystemMandatory; 
            field.UserMandatory = plugin_field.UserMandatoryDefault;
            field.UserCustom = plugin_field.isUserCustom;

            return field;
        }

        /// <summary>
        /// Turns plugin fields into internal fields and materialises them into an array.
        /// </summary>
        public static IEnumerable<UploadFieldInternal> Map(IEnumerable<UploadTargetField> plugin_fields)
        {
            return plugin_fields.Select(Map).ToArray();
        }

        /// <summary>
        /// Static value, user max length and user mandatory are not copied back. A plugin field
        /// that started as DoNotUse therefore returns with isIgnored true and an empty Value.
        /// </summary>
        private static UploadTargetField Map(UploadFieldInternal field)
        {
            var plugin_field = new UploadTargetField
            {
                FieldName = field.FieldName,
                FieldTypes = field.AvailableTypes,
                SelectedType = field.SelectedType,

                SystemMaxLength = field.SystemMaxLength,
                isSystemMandatory = field.SystemMandatory,
                isCustomLookup = field.StaticLookup,
                isUserCustom = field.UserCustom
            };

            if (field.SourceField == PriraTor.Configuration.Models.UploadFieldSource.DoNotUse)
            {
                plugin_field.isIgnored = true;
                plugin_field.Value = string.Empty;
            }
            else
            {
                plugin_field.isIgnored = false;
                plugin_field.Value = field.Value;
            }

            return plugin_field;
        }
    }
}
