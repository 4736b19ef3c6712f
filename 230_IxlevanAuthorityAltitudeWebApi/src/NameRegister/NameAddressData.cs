namespace Ixlevan.AuthorityAltitude.WebApi.NameRegister
{
    using Newtonsoft.Json;

    /// <summary>
    /// A name of the name register with its primary address, as the names search (api/v2/nameregister/names/search)
    /// answers it (written for the build: the generated model was not shipped; its members are those the connector (202)
    /// shows and formats: the id, whether it is an organisation, the name parts and the contact details).
    /// </summary>
    public class NameAddressData
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int? Id { get; set; }

        [JsonProperty("isOrganisation", NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsOrganisation { get; set; }

        [JsonProperty("organisationName", NullValueHandling = NullValueHandling.Ignore)]
        public string? OrganisationName { get; set; }

        [JsonProperty("familyName", NullValueHandling = NullValueHandling.Ignore)]
        public string? FamilyName { get; set; }

        [JsonProperty("formatName2", NullValueHandling = NullValueHandling.Ignore)]
        public string? FormatName2 { get; set; }

        [JsonProperty("givenName1", NullValueHandling = NullValueHandling.Ignore)]
        public string? GivenName1 { get; set; }

        [JsonProperty("givenName2", NullValueHandling = NullValueHandling.Ignore)]
        public string? GivenName2 { get; set; }

        [JsonProperty("initials", NullValueHandling = NullValueHandling.Ignore)]
        public string? Initials { get; set; }

        [JsonProperty("fullName", NullValueHandling = NullValueHandling.Ignore)]
        public NameAddressFullNameData? FullName { get; set; }

        [JsonProperty("primaryAddress", NullValueHandling = NullValueHandling.Ignore)]
        public NameAddressPrimaryAddressData? PrimaryAddress { get; set; }

        [JsonProperty("mobilePhone", NullValueHandling = NullValueHandling.Ignore)]
        public string? MobilePhone { get; set; }

        [JsonProperty("emailAddress", NullValueHandling = NullValueHandling.Ignore)]
        public string? EmailAddress { get; set; }
    }

    /// <summary>The formatted full name of a NameAddressData (written for the build).</summary>
    public class NameAddressFullNameData
    {
        [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
        public string? Name { get; set; }
    }

    /// <summary>The primary address of a NameAddressData, formatted (written for the build).</summary>
    public class NameAddressPrimaryAddressData
    {
        [JsonProperty("fullFormattedAddress", NullValueHandling = NullValueHandling.Ignore)]
        public string? FullFormattedAddress { get; set; }
    }
}
