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
    /// CardsReadTrustee
    /// </summary>
    [DataContract]
    public class CardsReadTrustee {
        /// <summary>
        /// Gets or Sets Company
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum CompanyEnum
        {
            /// <summary>
            /// Enum Company for "company"
            /// </summary>
            [EnumMember(Value = "company")]
            Company = 1,
            /// <summary>
            /// Enum Individual for "individual"
            /// </summary>
            [EnumMember(Value = "individual")]
            Individual = 2        }
        /// <summary>
        /// Gets or Sets Company
        /// </summary>
        [DataMember(Name="company", EmitDefaultValue=false)]
        public CompanyEnum? Company { get; set; }
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }
        /// <summary>
        /// Gets or Sets Abn
        /// </summary>
        [DataMember(Name="abn", EmitDefaultValue=false)]
        public string Abn { get; set; }
        /// <summary>
        /// Gets or Sets Acn
        /// </summary>
        [DataMember(Name="acn", EmitDefaultValue=false)]
        public string Acn { get; set; }
    }

}
