/*
 * Display settings for a multi-line text field: a single metadata definition named after the
 * field, and its read-only flag.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.API.Contracts.Metadata.Definitions;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration.Custom;

public class TextAreaDisplayConfiguration : CustomFieldDisplayConfigurationBase
{
    internal TextAreaDisplayConfiguration(CustomField customField)
    {
        Metadata = new SingleMetadataDefinition { Id = customField.FieldName };

        ReadOnly = customField.ReadOnly;
    }

    public long? MaxCharacters { get; }
}
