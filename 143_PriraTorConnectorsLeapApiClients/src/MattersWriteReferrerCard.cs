using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Identifies the source of a referral by card and by person. Either member may be null, in
    /// which case it is omitted from the JSON.
    /// </summary>
    [DataContract]
    public class MattersWriteReferrerCard {
        /// <summary>
        /// System item identifier of the card where the lead came from.
        /// </summary>
        /// <value>System item identifier of the card where the lead came from.</value>
        [DataMember(Name="cardId", EmitDefaultValue=false)]
        public Guid? CardId { get; set; }

        /// <summary>
        /// System item identifier of the person where the lead came from.
        /// </summary>
        /// <value>System item identifier of the person where the lead came from.</value>
        [DataMember(Name="personId", EmitDefaultValue=false)]
        public Guid? PersonId { get; set; }
    }
}
