/*
 * Data contract pairing a numeric code and a message with a row version, a transaction number and
 * an office payment GUID. Each member is nullable and omitted when null.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class TrustReceiptResponseModel
    {
        /// <summary>
        /// A nullable int, like IErrorResponse.Code, though this class does not implement that
        /// interface.
        /// </summary>
        [DataMember(Name = "Code", EmitDefaultValue = false)]
        public int? Code { get; set; }
        
        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }
        
        [DataMember(Name = "Message", EmitDefaultValue = false)]
        public string Message { get; set; }
        
        [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
        public string TransactionNumber { get; set; }
        
        [DataMember(Name = "OfficePaymentId", EmitDefaultValue = false)]
        public Guid? OfficePaymentId { get; set; }
    }
}
