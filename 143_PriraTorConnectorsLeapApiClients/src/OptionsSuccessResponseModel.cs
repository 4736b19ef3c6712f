/*
 * Carries a success code, a message and a RowVersion as a data contract. Unlike
 * OptionsErrorResponseModel it does not implement IErrorResponse, and it omits any member left
 * null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class OptionsSuccessResponseModel 
    {
        [DataMember(Name = "Code", EmitDefaultValue = false)]
        public int? Code { get; set; }

        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        [DataMember(Name = "Message", EmitDefaultValue = false)]
        public string Message { get; set; }
    }
}
