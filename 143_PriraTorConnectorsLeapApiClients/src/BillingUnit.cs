/*
 * Wraps a single nullable Seconds count as a JSON object, and omits the key when it is null.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    [DataContract]
    public class BillingUnit 
    {
        [DataMember(Name="Seconds", EmitDefaultValue=false)]
        public int? Seconds { get; set; }
    }
}
