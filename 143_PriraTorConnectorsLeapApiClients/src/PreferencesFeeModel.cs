/*
 * Carries fee-related preference values as a data contract; each of its four nullable members is
 * written under its own name and left out of the output when null.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;
using Newtonsoft.Json;
using Type = System.Type;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class PreferencesFeeModel
    {
        /// <summary>
        /// A null count is omitted on write, but 0 is still sent, because EmitDefaultValue skips
        /// only the nullable default, null, not zero.
        /// </summary>
        [DataMember(Name = "FeeSecondsPerUnit", EmitDefaultValue = false)]
        public int? FeeSecondsPerUnit { get; set; }

        [DataMember(Name = "MatterTaxFree", EmitDefaultValue = false)]
        public bool? MatterTaxFree { get; set; }

        [DataMember(Name = "GSTTaxCodeId", EmitDefaultValue = false)]
        public Guid? GSTTaxCodeId { get; set; }

        [DataMember(Name = "FRETaxCodeId", EmitDefaultValue = false)]
        public Guid? FRETaxCodeId { get; set; }

    }
}
