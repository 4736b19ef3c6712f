/*
 * Filter criteria for a user search, each of them optional.
 */
using Newtonsoft.Json;

namespace PriraTor.WebApps.Web.API.Models.Users;

public class UserSearchRequestModel
{
    /// <summary>
    /// NullValueHandling.Ignore leaves unset criteria out of the serialised JSON entirely instead
    /// of writing them as null.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Id { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Role { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Term { get; set; }
    
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Email { get; set; }
}
