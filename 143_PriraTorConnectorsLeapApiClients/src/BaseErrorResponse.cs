/*
 * Carries one error entry, with a code, property name, message, header and line item number, as a
 * data contract that also implements IErrorResponse.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    [DataContract]
    public class BaseErrorResponse : IErrorResponse
    {
        /// <summary>
        /// All five members are nullable, so an error may arrive with only some of them set.
        /// </summary>
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public int? Code { get; set; }

        [DataMember(Name="PropertyName", EmitDefaultValue=false)]
        public string PropertyName { get; set; }

        [DataMember(Name="Message", EmitDefaultValue=false)]
        public string Message { get; set; }

        [DataMember(Name="MessageHeader", EmitDefaultValue=false)]
        public string MessageHeader { get; set; }

        [DataMember(Name="LineItemNumber", EmitDefaultValue=false)]
        public int? LineItemNumber { get; set; }
    }
}
