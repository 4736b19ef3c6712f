/*
 * Abstract base for the per-type display settings of a custom field. The JSON inheritance
 * converter writes and reads a "type" discriminator naming the concrete subclass, such as
 * "checkbox" for CheckBoxDisplayConfiguration.
 */
using PriraTor.WebApps.API.Contracts.Metadata.Definitions;
using Newtonsoft.Json;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration.Custom;

[JsonConverter(typeof(JsonInheritanceConverter), "type")]
[JsonInheritance("text", typeof(TextBoxDisplayConfiguration))]
[JsonInheritance("dropdown", typeof(DropDownDisplayConfiguration))]
[JsonInheritance("radio", typeof(RadioDisplayConfiguration))]
[JsonInheritance("checkbox", typeof(CheckBoxDisplayConfiguration))]
[JsonInheritance("multiselect", typeof(MultiSelectDisplayConfiguration))]
[JsonInheritance("text-area", typeof(TextAreaDisplayConfiguration))]
[JsonInheritance("date", typeof(DateDisplayConfiguration))]
public abstract class CustomFieldDisplayConfigurationBase
{

    public bool Required { get; set; }

    public bool ReadOnly { get; set; }

    /// <summary>
    /// Internal, so Newtonsoft.Json leaves it out of the serialized display, while
    /// CustomFieldConfiguration exposes it through its own Metadata override.
    /// </summary>
    internal MetadataDefinition Metadata { get; set; }
}
