using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// CloudSearchCardDetails
    /// </summary>
    [DataContract]
    public class CloudSearchCardDetails {
        /// <summary>
        /// Gets or Sets CardId
        /// </summary>
        [DataMember(Name="cardid", EmitDefaultValue=false)]
        public string CardId { get; set; }
        /// <summary>
        /// Gets or Sets Firmid
        /// </summary>
        [DataMember(Name="firmid", EmitDefaultValue=false)]
        public string Firmid { get; set; }
        /// <summary>
        /// Gets or Sets Shortname
        /// </summary>
        [DataMember(Name="shortname", EmitDefaultValue=false)]
        public string Shortname { get; set; }
        /// <summary>
        /// Gets or Sets Fullname
        /// </summary>
        [DataMember(Name="fullname", EmitDefaultValue=false)]
        public string Fullname { get; set; }
        /// <summary>
        /// Gets or Sets Address
        /// </summary>
        [DataMember(Name="address", EmitDefaultValue=false)]
        public string Address { get; set; }
        /// <summary>
        /// Gets or Sets Emailaddress
        /// </summary>
        [DataMember(Name="emailaddress", EmitDefaultValue=false)]
        public string Emailaddress { get; set; }
        /// <summary>
        /// Gets or Sets Contactnumbers
        /// </summary>
        [DataMember(Name="contactnumbers", EmitDefaultValue=false)]
        public List<string> Contactnumbers { get; set; }
        /// <summary>
        /// Gets or Sets Deletecode
        /// </summary>
        [DataMember(Name="deletecode", EmitDefaultValue=false)]
        public int? Deletecode { get; set; }
        /// <summary>
        /// Gets or Sets Cardtype
        /// </summary>
        [DataMember(Name="cardtype", EmitDefaultValue=false)]
        public string Cardtype { get; set; }
        /// <summary>
        /// Gets or Sets Cardroles
        /// </summary>
        [DataMember(Name="cardroles", EmitDefaultValue=false)]
        public List<string> Cardroles { get; set; }
    }

}
