/*
 * Id must be present, or Json.NET throws, while wstype and name may be absent and are skipped when
 * null.
 */
namespace PriraTor.iManageWork.RestApi.Models
{
    using Newtonsoft.Json;

    public interface IShortcut
    {
        [JsonProperty("id", Required = Required.Always)]
        string Id { get; set; }

        [JsonProperty("wstype", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        WsType? WsType { get; set; }

        [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        string Name { get; set; }
    }
}
