using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// DataContract type whose members all use EmitDefaultValue = false, so a property left null is
    /// left out of the serialized payload rather than sent as null.
    /// </summary>
    [DataContract]
    public class TrusteeJson
    {
        
        /// <summary>
        /// The trustee name for the trust.
        /// </summary>
        [DataMember(Name = "trusteeName", EmitDefaultValue = false)]
        public string TrusteeName { get; set; }
        
        /// <summary>
        /// Determines whether the trustee is a company.
        /// </summary>
        [DataMember(Name = "trusteeIsACompany", EmitDefaultValue = false)]
        public bool? TrusteeIsACompany { get; set; }
        
        /// <summary>
        /// The name of the company acting as trustee.
        /// </summary>
        [DataMember(Name = "company", EmitDefaultValue = false)]
        public string Company { get; set; }
        
        /// <summary>
        /// The CRN number for the trustee.
        /// </summary>
        [DataMember(Name = "trusteeCrn", EmitDefaultValue = false)]
        public string TrusteeCrn { get; set; }
        
        /// <summary>
        /// The ACN number for the trustee.
        /// </summary>
        [DataMember(Name = "trusteeAcn", EmitDefaultValue = false)]
        public string TrusteeAcn { get; set; }

    }
}
