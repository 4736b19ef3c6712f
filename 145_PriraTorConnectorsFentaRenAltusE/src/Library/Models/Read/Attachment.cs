/*
 * Maps an attachment JSON object to string properties.
 */
using Newtonsoft.Json;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

public class Attachment
{
    [JsonProperty("recId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string RecId { get; set; }

    /// <summary>
    /// Has no JsonProperty attribute, so it binds to a JSON member named after the property itself.
    /// </summary>
    public string ParentRecId { get; set; }

    [JsonProperty("attType")]
    public string AttType { get; set; }

    [JsonProperty("mimeType")]
    public string MimeType { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("serverPath")]
    public string ServerPath { get; set; }
}
