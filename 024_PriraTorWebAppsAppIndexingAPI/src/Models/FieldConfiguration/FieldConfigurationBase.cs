/*
 * Abstract base for field configurations. A "type" discriminator in JSON selects the "custom" or
 * "unknown" subclass. The field constructor takes Id from FieldName and Name from DisplayName, and
 * Description is not set here.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.API.Contracts.Metadata.Definitions;
using Newtonsoft.Json;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration;

[JsonConverter(typeof(JsonInheritanceConverter), "type")]
[JsonInheritance("unknown", typeof(UnknownFieldConfiguration))]
[JsonInheritance("custom", typeof(CustomFieldConfiguration))]
public abstract class FieldConfigurationBase
{
    protected FieldConfigurationBase()
    {
    }

    protected FieldConfigurationBase(Field field)
    {
        Id = field.FieldName;
        Name = field.DisplayName;
    }

    public string Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    /// <summary>
    /// Null unless a subclass overrides it, as CustomFieldConfiguration does.
    /// </summary>
    public virtual MetadataDefinition Metadata { get; }
}
