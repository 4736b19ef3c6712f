/*
 * Configuration for a custom field. The base constructor copies Id and Name, and createDisplay
 * picks a display subclass by field type. This class exposes that display's internal metadata
 * definition as its own Metadata.
 */
using PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration.Custom;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.API.Contracts.Metadata.Definitions;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration;

public class CustomFieldConfiguration : FieldConfigurationBase
{
    /// <summary>
    /// Builds an instance without a field, for example during deserialization, which leaves Display
    /// to be assigned afterwards.
    /// </summary>
    public CustomFieldConfiguration()
    {
    }

    internal CustomFieldConfiguration(CustomField customField) : base(customField)
    {
        // The display is chosen once at construction, and Metadata depends on it.
        Display = createDisplay(customField);
    }

    public CustomFieldDisplayConfigurationBase Display { get; set; }

    /// <summary>
    /// Each handled FieldTypes value maps to exactly one display subclass, whose constructor reads
    /// the options, defaults and read-only flag from the field.
    /// </summary>
    private CustomFieldDisplayConfigurationBase createDisplay(CustomField customField)
    {
        switch (customField.FieldType)
        {
            case FieldTypes.TextBox:
                {
                    return new TextBoxDisplayConfiguration(customField);
                }
            case FieldTypes.DropDown:
                {
                    return new DropDownDisplayConfiguration(customField);
                }
            case FieldTypes.Radio:
                {
                    return new RadioDisplayConfiguration(customField);
                }
            case FieldTypes.CheckBox:
                {
                    return new CheckBoxDisplayConfiguration(customField);
                }
            case FieldTypes.MultiSelect:
                {
                    return new MultiSelectDisplayConfiguration(customField);
                }
            case FieldTypes.TextArea:
                {
                    return new TextAreaDisplayConfiguration(customField);
                }
            case FieldTypes.Date:
                {
                    return new DateDisplayConfiguration(customField);
                }
        }

        // A field type not listed above leaves Display null, which makes Metadata null as well.
        return null;
    }

    /// <summary>
    /// Yields null when Display is null.
    /// </summary>
    public override MetadataDefinition Metadata => Display?.Metadata;
    
}
