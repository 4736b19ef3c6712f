/*
 * Builds multi-select display settings from a custom field, with a collection metadata definition
 * whose members have id "value". Options come from the selection values, or else from the
 * semicolon-separated FieldValue, where each value equals its name.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.API.Contracts.Metadata.Definitions;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration.Custom;

public class MultiSelectDisplayConfiguration : CustomFieldDisplayConfigurationBase
{
    internal MultiSelectDisplayConfiguration(CustomField customField)
    {
        Metadata = new CollectionMetadataDefinition { Id = customField.FieldName, Member = new SingleMetadataDefinition { Id = "value" } };
        // Starts empty, so an empty or null FieldValue with no selection values yields an empty
        // Values array rather than null.
        var items = new List<SelectionValue>();

        if (customField.SelectionValues != null && customField.SelectionValues.Any())
        {
            items = customField.SelectionValues.Select(value => new SelectionValue(value.Name, value.Value)).ToList();
        }
        else if (!string.IsNullOrEmpty(customField.FieldValue))
        {
            items = customField.FieldValue.Split(';').Select(s => new SelectionValue(s)).ToList();
        }
        Values = items.ToArray();
        // Several defaults may be preselected: "A;B" gives ["A", "B"], while a null DefaultValue
        // leaves Selected null.
        Selected = customField.DefaultValue?.Split(';');

        ReadOnly = customField.ReadOnly;
    }

    public string[] Selected { get; set; }

    public SelectionValue[] Values { get; set; }
}
