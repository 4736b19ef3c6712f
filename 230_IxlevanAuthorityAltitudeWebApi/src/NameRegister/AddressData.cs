/*
 * Carries a postal address as a Json.NET model. Each property sits under its camel-case JSON key
 * and is left out of the written JSON when null. The nullable warning is turned off because the
 * properties start null and no constructor sets them.
 */
#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.

namespace Ixlevan.AuthorityAltitude.WebApi.NameRegister
{
    /// <summary>
    /// A postal address (written for the build: the generated model was not shipped; PostalAddressFullData.Address holds it).
    /// </summary>
    public class AddressData
    {
        /// <summary>
        /// Being a list, an address can have any number of lines; a null list omits the key, while
        /// an empty list is written as [].
        /// </summary>
        [Newtonsoft.Json.JsonProperty("addressLines", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<string> AddressLines { get; set; }
        [Newtonsoft.Json.JsonProperty("locality", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Locality { get; set; }
        [Newtonsoft.Json.JsonProperty("state", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string State { get; set; }
        [Newtonsoft.Json.JsonProperty("postcode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Postcode { get; set; }
        [Newtonsoft.Json.JsonProperty("country", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Country { get; set; }
    }
}
