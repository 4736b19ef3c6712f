/*
 * Builds a custom field's configuration by choosing a display configuration from the field's type
 * and exposing that display's metadata as its own. The internal constructor passes the field to
 * the base class and then picks the display. The public parameterless constructor leaves Display
 * null, so Metadata stays null until Display is assigned.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.API.Contracts.Metadata.Definitions;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration.Custom {
    public class CustomFieldConfiguration : FieldConfigurationBase {

        internal CustomFieldConfiguration(CustomField customField): base(customField) {
            Display = createDisplay(customField);
        }

        public CustomFieldConfiguration() {
        }

        public CustomFieldDisplayConfigurationBase Display { get; set; }

        /// <summary>
        /// Maps each listed field type to its display class; any other type yields null, which also
        /// makes Metadata null.
        /// </summary>
        private CustomFieldDisplayConfigurationBase createDisplay(CustomField customField) {
            switch (customField.FieldType) {
                case FieldTypes.TextBox:
                    return new TextBoxDisplayConfiguration(customField);
                case FieldTypes.DropDownList:
                    return new DropDownDisplayConfiguration(customField);
                case FieldTypes.Radio:
                    return new RadioDisplayConfiguration(customField);
                case FieldTypes.CheckboxList:
                    return new CheckBoxDisplayConfiguration(customField);
                case FieldTypes.MultiSelectList:
                    return new MultiSelectDisplayConfiguration(customField);
                case FieldTypes.TextArea:
                    return new TextAreaDisplayConfiguration(customField);
                case FieldTypes.DateTime:
                    return new DateDisplayConfiguration(customField);
                default:
                    return null;
            }
        }

        public override MetadataDefinition Metadata => Display?.Metadata;
    }
}
