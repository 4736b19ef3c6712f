using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Address fields without the Type and IsDefault flags of CardsReadAddress. It is used for an
    /// organisation's registered office. The JSON member names match CardsReadAddress, so the same
    /// text values carry over field by field, but this class has no inheritance link to
    /// CardsReadAddress.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CardsReadBaseAddress
    { 
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Level
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="level", EmitDefaultValue=false)]
        public string Level { get; set; }

        /// <summary>
        /// Gets or Sets Street
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="street", EmitDefaultValue=false)]
        public string Street { get; set; }

        /// <summary>
        /// Gets or Sets Number
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="number", EmitDefaultValue=false)]
        public string Number { get; set; }

        /// <summary>
        /// Gets or Sets Suburb
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="suburb", EmitDefaultValue=false)]
        public string Suburb { get; set; }

        /// <summary>
        /// Gets or Sets State
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="state", EmitDefaultValue=false)]
        public string State { get; set; }

        /// <summary>
        /// Gets or Sets County
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="county", EmitDefaultValue=false)]
        public string County { get; set; }

        /// <summary>
        /// Gets or Sets Postcode
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="postcode", EmitDefaultValue=false)]
        public string Postcode { get; set; }

        /// <summary>
        /// Gets or Sets Country
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="country", EmitDefaultValue=false)]
        public string Country { get; set; }

        /// <summary>
        /// Gets or Sets Instructions
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="instructions", EmitDefaultValue=false)]
        public string Instructions { get; set; }

        /// <summary>
        /// Gets or Sets PoBoxType
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="poBoxType", EmitDefaultValue=false)]
        public string PoBoxType { get; set; }
    }
}
