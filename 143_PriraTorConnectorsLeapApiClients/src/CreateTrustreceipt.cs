/*
 * One receipt entry inside CreateTrustBankDeposit.Receipts, with an id, a RowVersion and two
 * dates. Each member is nullable and omitted from the output when null, so a receipt with only its
 * GUID set sends just that one field.
 */
using System;
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class CreateTrustreceipt
    {
        [DataMember(Name = "TrustreceiptGuid", EmitDefaultValue = false)]
        public Guid? TrustreceiptGuid { get; set; }

        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        [DataMember(Name = "EntryDate", EmitDefaultValue = false)]
        public DateTime? EntryDate { get; set; }
    }
}
