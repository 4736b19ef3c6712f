/*
 * Wraps one manager value, read from a JSON object with a manager member.
 */
using Newtonsoft.Json;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

public class Manager
{
    [JsonProperty("manager")]
    public string Value { get; set; }
}
