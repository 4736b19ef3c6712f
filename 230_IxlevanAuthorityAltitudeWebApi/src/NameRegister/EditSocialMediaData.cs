/*
 * Carries a change to an existing social media entry of a name as a Json.NET model. It has the
 * same type, details and dates as AddSocialMediaData, but is keyed by the entry's Id and sent with
 * its RowVersion. A null property is left out of the written JSON, so an edit can send only some
 * fields. The nullable warning is off because the strings start null.
 */
#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.

namespace Ixlevan.AuthorityAltitude.WebApi.NameRegister
{
    /// <summary>
    /// A changed social media entry of a name, as SocialMediaData (written for the build: the generated model was not shipped; SocialMediaDataLists.EditList holds it).
    /// </summary>
    public class EditSocialMediaData
    {
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Id { get; set; }
        [Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Type { get; set; }
        [Newtonsoft.Json.JsonProperty("additionalDetails", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AdditionalDetails { get; set; }
        [Newtonsoft.Json.JsonProperty("startDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime? StartDate { get; set; }
        [Newtonsoft.Json.JsonProperty("endDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime? EndDate { get; set; }
        /// <summary>
        /// A long, as in DeleteRequest; when null, no rowVersion key is written.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rowVersion", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? RowVersion { get; set; }
    }
}
