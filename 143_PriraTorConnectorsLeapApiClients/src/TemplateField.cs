/*
 * Holds one named field value of a template, keyed by table and field identifiers, with Order as
 * an optional position.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TemplateField {
        /// <summary>
        /// Only ElementName uses a capitalized wire name, while the other keys are lowercase or
        /// camelCase, and output uses each key exactly as given.
        /// </summary>
        [DataMember(Name="ElementName", EmitDefaultValue=false)]
        public string ElementName { get; set; }
        [DataMember(Name="tableId", EmitDefaultValue=false)]
        public string TableId { get; set; }
        [DataMember(Name="order", EmitDefaultValue=false)]
        public int? Order { get; set; }
        [DataMember(Name="fieldId", EmitDefaultValue=false)]
        public string FieldId { get; set; }
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }
        [DataMember(Name="value", EmitDefaultValue=false)]
        public string Value { get; set; }
    }
}
