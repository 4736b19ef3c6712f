/*
 * Holds one field as a pair of text values, fieldId and value; CardsReadCard and
 * CardsReadCardProfile carry lists of these under "fields".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Both members are strings, so each value stays raw text whatever kind of field it is.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CardsReadField
    { 
        /// <summary>
        /// Gets or Sets FieldId
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="fieldId", EmitDefaultValue=false)]
        public string FieldId { get; set; }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="value", EmitDefaultValue=false)]
        public string Value { get; set; }
    }
}
