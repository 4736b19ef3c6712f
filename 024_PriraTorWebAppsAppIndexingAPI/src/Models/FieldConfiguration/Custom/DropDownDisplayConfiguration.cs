/*
 * Builds drop-down display settings from a custom field, using a collection metadata definition
 * whose members have id "value". Options come from the selection values, or else from the
 * semicolon-separated FieldValue with each value equal to its name. Unlike the checkbox and radio
 * variants, it yields an empty array rather than null when no options exist.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.API.Contracts.Metadata.Definitions;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration.Custom;

internal class DropDownDisplayConfiguration : CustomFieldDisplayConfigurationBase
{
    public DropDownDisplayConfiguration(CustomField customField)
    {
        Metadata = new CollectionMetadataDefinition { Id = customField.FieldName, Member = new SingleMetadataDefinition { Id = "value" } };
        // Starts empty, so Values becomes an empty array when neither the selection values nor a
        // non-empty FieldValue supply options.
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
        // A single preselected value, kept as the unsplit DefaultValue.
        Selected = customField.DefaultValue;
        ReadOnly = customField.ReadOnly;
    }

    public string Selected { get; set; }

    public SelectionValue[] Values { get; set; }
}
