/*
 * Builds checkbox display settings from a custom field. The metadata is a collection definition
 * whose members are single definitions with id "value". Options come from the field's selection
 * values or from its FieldValue, and the default selections come from DefaultValue.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.API.Contracts.Metadata.Definitions;
using System.Linq;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration.Custom;

internal class CheckBoxDisplayConfiguration : CustomFieldDisplayConfigurationBase
{
    public CheckBoxDisplayConfiguration(CustomField customField)
    {
        Metadata = new CollectionMetadataDefinition {Id = customField.FieldName, Member = new SingleMetadataDefinition {Id = "value"}};

        if (customField.SelectionValues != null && customField.SelectionValues.Any())
        {
            Values = customField.SelectionValues.Select(value => new SelectionValue(value.Name, value.Value))
                .ToArray();
        }
        else
        {
            // With no explicit selection values, options come from the semicolon-separated
            // FieldValue, and each option's value equals its name: "A;B" yields two options. A
            // null FieldValue leaves Values null.
            Values = customField.FieldValue?.Split(';')
                .Select(s => new SelectionValue(s))
                .ToArray();
        }

        // A DefaultValue of "A;B" preselects both A and B, and a null DefaultValue leaves Selected
        // null.
        Selected = customField.DefaultValue?.Split(';');

        ReadOnly = customField.ReadOnly;
    }

    public string[] Selected { get; set; }

    public SelectionValue[] Values { get; set; }
}
