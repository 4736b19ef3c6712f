/*
 * Models expose a string Id that serializes as "id" and is omitted when null.
 */
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models
{
    public interface IModel
    {
        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        string Id { get; set; }
    }
}
