/*
 * Maps a record template JSON object. recId may be absent, and sort, status and the created and
 * modified fields are all strings, so sorting on Sort compares text, not numbers.
 */
using Newtonsoft.Json;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

public class RecordTemplate
{
    [JsonProperty("recId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string RecId { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("sort")]
    public string Sort { get; set; }

    [JsonProperty("category")]
    public string Category { get; set; }

    [JsonProperty("createdOn")]
    public string CreatedOn { get; set; }

    [JsonProperty("createdBy")]
    public string CreatedBy { get; set; }

    [JsonProperty("modifiedOn")]
    public string ModifiedOn { get; set; }

    [JsonProperty("modifiedBy")]
    public string ModifiedBy { get; set; }

    [JsonProperty("status")]
    public string Status { get; set; }
}
