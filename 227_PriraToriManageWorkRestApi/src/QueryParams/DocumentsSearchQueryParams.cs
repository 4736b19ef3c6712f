using System.Collections.Generic;
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.QueryParams;

/// <summary>
/// Body of a search request: filters, the fields to return for each result, and an optional limit.
/// </summary>
public class DocumentsSearchQueryParams
{
    /// <summary>
    /// The search filters.
    /// </summary>
    [JsonProperty(PropertyName = "filters", NullValueHandling = NullValueHandling.Ignore)]
    public DocumentsQueryParams? Filters { get; set; }

    /// <summary>
    /// The profile fields to return for each result.
    /// </summary>
    [JsonProperty(PropertyName = "profile_fields", NullValueHandling = NullValueHandling.Ignore)]
    public Dictionary<string, List<string>>? ProfileFields { get; set; }

    /// <summary>
    /// The total number of matching results the API should return at a time.
    /// </summary>
    [JsonProperty(PropertyName = "limit", NullValueHandling = NullValueHandling.Ignore)]
    public int? Limit { get; set; }

    /// <summary>
    /// Every new instance asks for a fixed set of document fields; callers can replace or extend
    /// the dictionary, and setting it to null leaves "profile_fields" out of the body.
    /// </summary>
    public DocumentsSearchQueryParams()
    {
        ProfileFields = new Dictionary<string, List<string>>
        {
            { "document", new List<string> { "id", "name", "author", "size", "class", "subclass", "wstype" } }
        };
    }
}
