/*
 * Security reply that adds an optional default_security value to the base response; it is omitted
 * when null.
 */
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

public class SecurityResponse : ApiResponse<SecurityUserSetting[]>
{
    [JsonProperty("default_security", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public DefaultSecurity? DefaultSecurity { get; set; }
}
