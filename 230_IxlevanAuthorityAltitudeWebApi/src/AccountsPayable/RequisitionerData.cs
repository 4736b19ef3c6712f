// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
using System = global::System;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// A single requisitioner record. Every field is optional and is left out of serialized JSON
    /// when null.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.16.0.0 (NJsonSchema v10.7.1.0 (Newtonsoft.Json v12.0.0.0))")]
    public class RequisitionerData 
    {
        /// <summary>
        /// Nullable, so a record without an id deserializes to null rather than failing or becoming
        /// zero.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("requisitionerId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? RequisitionerId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("requisitionerName", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RequisitionerName { get; set; }

        [global::Newtonsoft.Json.JsonProperty("requisitionerPosition", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RequisitionerPosition { get; set; }

        [global::Newtonsoft.Json.JsonProperty("positionName", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PositionName { get; set; }

        /// <summary>
        /// The name fields are separate strings and nothing here keeps them in step, so a reader
        /// must not assume FullName or FirstAndLastName is built from GivenName1, GivenName2 and
        /// FamilyName.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("givenName1", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GivenName1 { get; set; }

        [global::Newtonsoft.Json.JsonProperty("givenName2", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GivenName2 { get; set; }

        [global::Newtonsoft.Json.JsonProperty("familyName", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FamilyName { get; set; }

        [global::Newtonsoft.Json.JsonProperty("firstAndLastName", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FirstAndLastName { get; set; }

        [global::Newtonsoft.Json.JsonProperty("fullName", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FullName { get; set; }

        /// <summary>
        /// Read as a DateTime; its Kind depends on the offset text in the JSON and on the
        /// serializer's date settings.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("modifiedDateTime", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.DateTime? ModifiedDateTime { get; set; }
    }
}
