using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// A field id and value pair. Value is always text, so numbers and dates must be formatted by
    /// the caller before they are set here.
    /// </summary>
    [DataContract]
    public class MattersWriteField {
        /// <summary>
        /// The field identifier.
        /// </summary>
        /// <value>The field identifier.</value>
        [DataMember(Name="fieldId", EmitDefaultValue=false)]
        public string FieldId { get; set; }

        /// <summary>
        /// The text based value of the field.
        /// </summary>
        /// <value>The text based value of the field.</value>
        [DataMember(Name="value", EmitDefaultValue=false)]
        public string Value { get; set; }
    }
}
