/*
 * Request body naming one setting and the new value for it, both required when the object is
 * created.
 */
using Newtonsoft.Json;

namespace PriraTor.AuthorityServer.Users.Contracts;

public class UpdateCurrentUserSettingRequest
{
    [JsonProperty(PropertyName = "name")]
    public required string Name { get; init; }

    [JsonProperty(PropertyName = "value")] 
    public required string Value { get; init; }
}
