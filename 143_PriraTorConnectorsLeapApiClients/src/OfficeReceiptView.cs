/*
 * Groups a receipt, its item list and its payment type details into one data contract. Each part
 * is a reference type and is left out of the serialized output when null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class OfficeReceiptView
    {
        [DataMember(Name = "OfficeReceipt", EmitDefaultValue = false)]
        public OfficeReceipt OfficeReceipt { get; set; }

        [DataMember(Name = "OfficeReceiptItems", EmitDefaultValue = false)]
        public List<OfficeReceiptItem> OfficeReceiptItems { get; set; }

        [DataMember(Name = "PaymentTypeDetails", EmitDefaultValue = false)]
        public InitialisationPaymentTypeDetail PaymentTypeDetails { get; set; }

       }
}
