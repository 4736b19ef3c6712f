/*
 * Display settings for a single-line text field: a single metadata definition named after the
 * field, the field's custom CSS passed through, and its read-only flag.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.API.Contracts.Metadata.Definitions;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration.Custom;

public class TextBoxDisplayConfiguration : CustomFieldDisplayConfigurationBase
{
    internal TextBoxDisplayConfiguration(CustomField customField)
    {
        Metadata = new SingleMetadataDefinition { Id = customField.FieldName };

        CustomCss = customField.CustomCss;
        ReadOnly = customField.ReadOnly;
    }

    public string CustomCss { get; set; }
}
