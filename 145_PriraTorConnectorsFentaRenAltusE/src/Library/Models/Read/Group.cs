/*
 * Maps a group JSON object to its id and description; groupId may be missing.
 */
using Newtonsoft.Json;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

public class Group
{
    [JsonProperty("groupId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string GroupId { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }
}
