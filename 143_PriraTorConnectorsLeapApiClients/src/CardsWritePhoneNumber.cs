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
    /// CardsWritePhoneNumber
    /// </summary>
    [DataContract]
    public class CardsWritePhoneNumber {
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum TypeEnum
        {
            /// <summary>
            /// Enum Phone for "phone"
            /// </summary>
            [EnumMember(Value = "phone")]
            Phone = 1,
            /// <summary>
            /// Enum Fax for "fax"
            /// </summary>
            [EnumMember(Value = "fax")]
            Fax = 2,
            /// <summary>
            /// Enum Mobile for "mobile"
            /// </summary>
            [EnumMember(Value = "mobile")]
            Mobile = 3,
            /// <summary>
            /// Enum Home for "home"
            /// </summary>
            [EnumMember(Value = "home")]
            Home = 4,
            /// <summary>
            /// Enum Work for "work"
            /// </summary>
            [EnumMember(Value = "work")]
            Work = 5,
            /// <summary>
            /// Enum Mobile2 for "mobile2"
            /// </summary>
            [EnumMember(Value = "mobile2")]
            Mobile2 = 6,
            /// <summary>
            /// Enum Mobile3 for "mobile3"
            /// </summary>
            [EnumMember(Value = "mobile3")]
            Mobile3 = 7        }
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
