using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Integrations;

/// <summary>
/// Adds a third group of settings, specific to upload functions.
/// </summary>
public class UploadFunctionSettings : IntegrationFunctionSettings
{
    /// <summary>
    /// The configured upload metadata (fields and field sets), stored as a field set stores its items.
    /// </summary>
    [XmlArray("Fields")]
    [XmlArrayItem(ElementName = "Field", Type = typeof(UploadFieldConfiguration))]
    [XmlArrayItem(ElementName = "FieldSet", Type = typeof(UploadFieldSetConfiguration))]
    public UploadMetadataConfiguration[] Fields { get; set; } = [];

    public IntegrationSetting[] Upload { get; set; } = [];
}
