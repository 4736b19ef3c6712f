/*
 * Maps one parameter entry. All six members, sortIndex included, are strings, so ordering by
 * SortIndex compares text, where "10" comes before "9".
 */
using Newtonsoft.Json;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

public class Parameter
{
    [JsonProperty("paramType")]
    public string ParamType { get; set; }

    [JsonProperty("paramGroup")]
    public string ParamGroup { get; set; }

    [JsonProperty("paramCode")]
    public string ParamCode { get; set; }

    [JsonProperty("paramValue")]
    public string ParamValue { get; set; }

    [JsonProperty("paramDesc")]
    public string ParamDesc { get; set; }

    [JsonProperty("sortIndex")]
    public string SortIndex { get; set; }
}
