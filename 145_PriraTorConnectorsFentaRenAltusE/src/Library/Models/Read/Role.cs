/*
 * Maps a role JSON object to its id and description; roleId may be missing.
 */
using Newtonsoft.Json;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

public class Role
{
    [JsonProperty("roleId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string RoleId { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }
}
