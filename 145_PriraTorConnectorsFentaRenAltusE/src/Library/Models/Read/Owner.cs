/*
 * Wraps one owner value, read from a JSON object with an owner member.
 */
using Newtonsoft.Json;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

public class Owner
{
    [JsonProperty("owner")]
    public string Value { get; set; }
}
