using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Page of card profiles returned by a list call. Total and LastRowVer are nullable, and with
    /// EmitDefaultValue=false a null value is left out of the JSON, so a missing count and a zero
    /// count must be told apart by HasValue.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CardListJson
    { 
        /// <summary>
        /// Gets or Sets Total
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="total", EmitDefaultValue=false)]
        public int? Total { get; set; }

        /// <summary>
        /// Gets or Sets LastRowVer
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="lastRowVer", EmitDefaultValue=false)]
        public long? LastRowVer { get; set; }

        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="data", EmitDefaultValue=false)]
        public List<CardsReadCardProfile> Data { get; set; }
    }
}
