using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// CardsReadWebAddress
    /// </summary>
    [DataContract]
    public class CardsReadWebAddress {
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum TypeEnum
        {
            /// <summary>
            /// Enum Email for "email"
            /// </summary>
            [EnumMember(Value = "email")]
            Email = 1,
            /// <summary>
            /// Enum Web for "web"
            /// </summary>
            [EnumMember(Value = "web")]
            Web = 2,
            /// <summary>
            /// Enum Email2 for "email2"
            /// </summary>
            [EnumMember(Value = "email2")]
            Email2 = 3,
            /// <summary>
            /// Enum Web2 for "web2"
            /// </summary>
            [EnumMember(Value = "web2")]
            Web2 = 4        }
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name="type", EmitDefaultValue=false)]
        public TypeEnum? Type { get; set; }
        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name="value", EmitDefaultValue=false)]
        public string Value { get; set; }
    }

}
