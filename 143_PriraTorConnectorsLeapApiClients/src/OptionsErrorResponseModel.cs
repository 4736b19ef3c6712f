/*
 * Implements IErrorResponse as a data contract. All members start as null and are omitted from the
 * output while unset, so a reader must treat each key as optional.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// code, property, message, header, line item number
    /// </summary>
    [DataContract]
    public class OptionsErrorResponseModel : IErrorResponse
    {
        [DataMember(Name = "Code", EmitDefaultValue = false)]
        public int? Code { get; set; }

        [DataMember(Name = "PropertyName", EmitDefaultValue = false)]
        public string PropertyName { get; set; }

        [DataMember(Name = "Message", EmitDefaultValue = false)]
        public string Message { get; set; }

        [DataMember(Name = "MessageHeader", EmitDefaultValue = false)]
        public string MessageHeader { get; set; }

        /// <summary>
        /// LineItemNumber is int?, so a value of 0 is still written; only null drops the key.
        /// </summary>
        [DataMember(Name = "LineItemNumber", EmitDefaultValue = false)]
        public int? LineItemNumber { get; set; }
    }
}
