/*
 * Builds radio-button display settings from a custom field, with a collection metadata definition
 * whose members have id "value", option values, one preselected default, and the read-only flag.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.API.Contracts.Metadata.Definitions;
using System.Linq;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration.Custom;

internal class RadioDisplayConfiguration : CustomFieldDisplayConfigurationBase
{
    public RadioDisplayConfiguration(CustomField customField)
    {
        Metadata = new CollectionMetadataDefinition { Id = customField.FieldName, Member = new SingleMetadataDefinition { Id = "value" } };

        if (customField.SelectionValues != null && customField.SelectionValues.Any())
        {
            Values = customField.SelectionValues.Select(value => new SelectionValue(value.Name, value.Value))
                .ToArray();
        }
        else
        {
            // The fallback splits FieldValue on ';' with each value equal to its name, and a null
            // FieldValue leaves Values null.
            Values = customField.FieldValue?.Split(';').Select(s => new SelectionValue(s)).ToArray();
        }
        // A single choice taken from DefaultValue as is, without splitting.
        Selected = customField.DefaultValue;
        ReadOnly = customField.ReadOnly;
    }

    public string Selected { get; set; }
    
    public SelectionValue[] Values { get; set; }
}
