/*
 * One page of a list response: items under "data" and an optional "total_count" that paging
 * compares with the records received so far.
 */
namespace PriraTor.iManageWork.RestApi;

[Serializable]
public sealed class CollectionResponse<TRecord>
{
    [Newtonsoft.Json.JsonProperty("data", Required = Newtonsoft.Json.Required.AllowNull)]
    public required IReadOnlyList<TRecord> Items { get; set; }

    [Newtonsoft.Json.JsonProperty(
        "total_count",
        Required = Newtonsoft.Json.Required.Default,
        NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
    )]
    public int? TotalCount { get; set; }
}
