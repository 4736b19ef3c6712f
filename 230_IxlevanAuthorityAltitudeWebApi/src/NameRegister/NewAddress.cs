#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.

namespace Ixlevan.AuthorityAltitude.WebApi.NameRegister
{
    /// <summary>
    /// An address that replaces the old one of a related name (written for the build: the generated model was not shipped; RelatedAddressEditData.NewAddresses holds it).
    /// </summary>
    public class NewAddress
    {
        [Newtonsoft.Json.JsonProperty("addressId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? AddressId { get; set; }
        [Newtonsoft.Json.JsonProperty("addressDisplay", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AddressDisplay { get; set; }
    }
}
