/*
 * Carries a single table identifier, read from and written to the JSON key "__tableId", and left
 * out when null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [System.Runtime.Serialization.DataContract]
    public class CardLayoutJson
    { 
        [System.Runtime.Serialization.DataMember(Name="__tableId", EmitDefaultValue=false)]
        public string TableId { get; set; }
    }
}
