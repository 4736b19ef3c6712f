using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.QueryParams;

/// <summary>
/// Paging for the list endpoints, and the base of the query-parameter classes: ToDictionary gives the query string's
/// keys, each subclass adding its own filters in AppendTo before these paging keys.
/// </summary>
public class PaginationOptions
{
    [JsonProperty(PropertyName = "limit", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public int? Limit { get; set; }

    [JsonProperty(PropertyName = "offset", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public int? Offset { get; set; }

    [JsonProperty(PropertyName = "total", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? IncludeTotal { get; set; }

    public Dictionary<string, string> ToDictionary()
    {
        var dictionary = new Dictionary<string, string>();
        AppendTo(dictionary);
        return dictionary;
    }

    protected virtual void AppendTo(Dictionary<string, string> dictionary)
    {
        if (Limit.HasValue)
        {
            dictionary.Add("limit", Limit.Value.ToString(CultureInfo.InvariantCulture));
        }
        if (Offset.HasValue)
        {
            dictionary.Add("offset", Offset.Value.ToString(CultureInfo.InvariantCulture));
        }
        if (IncludeTotal.HasValue)
        {
            dictionary.Add("total", IncludeTotal.Value ? "true" : "false");
        }
    }
}
