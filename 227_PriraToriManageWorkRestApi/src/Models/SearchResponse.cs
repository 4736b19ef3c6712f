/*
 * Generic search reply; reading fails if the results key is absent, though null is accepted.
 */
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

public class SearchResponse<TData>
{
    [JsonProperty("results", Required = Required.AllowNull)]
    public IList<TData> Results { get; set; } = null!;
}
