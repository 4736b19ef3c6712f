using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// One address on a card. Type selects street, PO box or DX. The wire strings "pOBox" and "dX"
    /// have a lowercase first letter and uppercase after it, so renaming an EnumMember value breaks
    /// the match with the service. Newtonsoft's StringEnumConverter reads these EnumMember names,
    /// so an unknown string fails deserialization instead of falling back to a default. Every
    /// member is optional and is left out of the JSON when null.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CardsReadAddress
    { 
        /// <summary>
        /// Defines Type
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum TypeEnum
        {
            /// <summary>
            /// Enum Street for value: street
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = ("street"))]
            Street = 1,

            /// <summary>
            /// Enum POBox for value: pOBox
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = ("pOBox"))]
            POBox = 2,

            /// <summary>
            /// Enum DX for value: dX
            /// </summary>
            [System.Runtime.Serialization.EnumMember(Value = ("dX"))]
            DX = 3        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="type", EmitDefaultValue=false)]
        public TypeEnum? Type { get; set; }

        /// <summary>
        /// Defines if the address is default or not
        /// </summary>
        /// <value>Defines if the address is default or not</value>
        [System.Runtime.Serialization.DataMember(Name="isDefault", EmitDefaultValue=false)]
        public bool? IsDefault { get; set; }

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
