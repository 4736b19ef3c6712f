/*
 * Request and response shapes for the Authority API, mapped to and from JSON by Newtonsoft
 * attributes. ClientBase.SendAsync serializes a request model as the body and deserializes the
 * reply text into one of the ApiResponseOf envelopes. Each envelope wraps the call's model in
 * Result beside a Status and an Errors list. Model properties marked NullValueHandling.Ignore are
 * left out of the JSON when null, and a field missing from a reply leaves its property null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Ixlevan.Authority.WebApi.Models
{
    /// <summary>
    /// The body of IdentityLoginAsync. Because both fields ignore nulls, a null password is dropped
    /// from the JSON rather than sent as "password": null.
    /// </summary>
    public class LoginRequest
    {
        [JsonProperty("userName", NullValueHandling = NullValueHandling.Ignore)]
        public string UserName { get; set; }

        [JsonProperty("password", NullValueHandling = NullValueHandling.Ignore)]
        public string Password { get; set; }
    }

    /// <summary>
    /// The sign-in envelope's Result. Every member is a reference or nullable type, so any field
    /// the reply omits reads as null rather than as 0 or a default date.
    /// </summary>
    public class TokenResponse
    {
        [JsonProperty("accessToken", NullValueHandling = NullValueHandling.Ignore)]
        public string AccessToken { get; set; }

        [JsonProperty("tokenType", NullValueHandling = NullValueHandling.Ignore)]
        public string TokenType { get; set; }

        [JsonProperty("expiresIn", NullValueHandling = NullValueHandling.Ignore)]
        public int? ExpiresIn { get; set; }

        [JsonProperty("expiryDateUtc", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? ExpiryDateUtc { get; set; }
    }

    /// <summary>
    /// A Name Register entry: a person or a company, with the id of its postal address.
    /// </summary>
    public class NameData
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int? Id { get; set; }

        [JsonProperty("title", NullValueHandling = NullValueHandling.Ignore)]
        public string Title { get; set; }

        [JsonProperty("familyName", NullValueHandling = NullValueHandling.Ignore)]
        public string FamilyName { get; set; }

        [JsonProperty("formatName2", NullValueHandling = NullValueHandling.Ignore)]
        public string FormatName2 { get; set; }

        [JsonProperty("givenName1", NullValueHandling = NullValueHandling.Ignore)]
        public string GivenName1 { get; set; }

        [JsonProperty("givenName2", NullValueHandling = NullValueHandling.Ignore)]
        public string GivenName2 { get; set; }

        [JsonProperty("initials", NullValueHandling = NullValueHandling.Ignore)]
        public string Initials { get; set; }

        [JsonProperty("addressId", NullValueHandling = NullValueHandling.Ignore)]
        public int? AddressId { get; set; }

        /// <summary>
        /// Indented output; any property left null is omitted because of its
        /// NullValueHandling.Ignore attribute.
        /// </summary>
        public string ToJson() => JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    public class AddressData
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int? Id { get; set; }

        [JsonProperty("addressLines", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> AddressLines { get; set; }

        [JsonProperty("locality", NullValueHandling = NullValueHandling.Ignore)]
        public string Locality { get; set; }

        [JsonProperty("state", NullValueHandling = NullValueHandling.Ignore)]
        public string State { get; set; }

        [JsonProperty("postcode", NullValueHandling = NullValueHandling.Ignore)]
        public string Postcode { get; set; }

        [JsonProperty("country", NullValueHandling = NullValueHandling.Ignore)]
        public string Country { get; set; }

        public string ToJson() => JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// StringEnumConverter reads and writes the member name, such as "Ok", instead of the number,
    /// so renaming a member changes the text expected on the wire. This envelope's success member
    /// is Ok, while the other two use Success.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ApiResponseOfTokenResponseStatus
    {
        Ok = 0,
        Error = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ApiResponseOfNameDataStatus
    {
        Success = 0,
        Error = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ApiResponseOfAddressDataStatus
    {
        Success = 0,
        Error = 1,
    }

    /// <summary>
    /// The envelope properties set no NullValueHandling, so a null member is written as an explicit
    /// null. SendAsync returns any body that parses to a non-null envelope, even with a failing
    /// HTTP status, so callers must check Status and Errors rather than rely on success.
    /// </summary>
    public class ApiResponseOfTokenResponse
    {
        [JsonProperty("result")] public TokenResponse Result { get; set; }
        /// <summary>
        /// Nullable, so a reply with no "status" field leaves null instead of Ok, the enum's 0
        /// value.
        /// </summary>
        [JsonProperty("status")] public ApiResponseOfTokenResponseStatus? Status { get; set; }
        [JsonProperty("errors")] public List<string> Errors { get; set; }
    }

    public class ApiResponseOfNameData
    {
        [JsonProperty("result")] public NameData Result { get; set; }
        [JsonProperty("status")] public ApiResponseOfNameDataStatus? Status { get; set; }
        [JsonProperty("errors")] public List<string> Errors { get; set; }
    }

    public class ApiResponseOfAddressData
    {
        [JsonProperty("result")] public AddressData Result { get; set; }
        [JsonProperty("status")] public ApiResponseOfAddressDataStatus? Status { get; set; }
        [JsonProperty("errors")] public List<string> Errors { get; set; }
    }
}
