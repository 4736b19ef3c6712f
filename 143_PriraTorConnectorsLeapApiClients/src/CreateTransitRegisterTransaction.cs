/*
 * Describes a transit register transaction to be created, as a data contract of nullable members
 * that are omitted from the output whenever they are null. The payment type can be given as a
 * name, a GUID, an integer id and a nested PaymentTypeDetail, and the class sets no rule on which
 * of these must be filled.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class CreateTransitRegisterTransaction
    {
        [DataMember(Name = "TransactionId", EmitDefaultValue = false)]
        public Guid? TransactionId { get; set; }

        [DataMember(Name = "MatterId", EmitDefaultValue = false)]
        public Guid? MatterId { get; set; }

        [DataMember(Name = "ReceivedFrom", EmitDefaultValue = false)]
        public string ReceivedFrom { get; set; }

        [DataMember(Name = "PaymentTypeName", EmitDefaultValue = false)]
        public string PaymentTypeName { get; set; }

        [DataMember(Name = "PaymentTypeGuid", EmitDefaultValue = false)]
        public Guid? PaymentTypeGuid { get; set; }

        [DataMember(Name = "PaymentTypeId", EmitDefaultValue = false)]
        public int? PaymentTypeId { get; set; }

        [DataMember(Name = "Amount", EmitDefaultValue = false)]
        public double? Amount { get; set; }

        [DataMember(Name = "Reason", EmitDefaultValue = false)]
        public string Reason { get; set; }

        [DataMember(Name = "Paid", EmitDefaultValue = false)]
        public bool? Paid { get; set; }

        /// <summary>
        /// The wire name is Paid_To, with an underscore, while the C# property is PaidTo; the
        /// attribute Name has to stay as it is if the property is renamed.
        /// </summary>
        [DataMember(Name = "Paid_To", EmitDefaultValue = false)]
        public string PaidTo { get; set; }

        [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
        public string TransactionNumber { get; set; }

        [DataMember(Name = "ReceivedDate", EmitDefaultValue = false)]
        public DateTime? ReceivedDate { get; set; }

        [DataMember(Name = "PaidToDate", EmitDefaultValue = false)]
        public DateTime? PaidToDate { get; set; }

        [DataMember(Name = "EntryDate", EmitDefaultValue = false)]
        public DateTime? EntryDate { get; set; }

        [DataMember(Name = "PaymentTypeDetail", EmitDefaultValue = false)]
        public PaymentTypeDetail PaymentTypeDetail { get; set; }

        /// <summary>
        /// A null list is left out, but an empty list is not null and so is still written as an
        /// empty collection.
        /// </summary>
        [DataMember(Name = "WarningAcknowledgments", EmitDefaultValue = false)]
        public List<int?> WarningAcknowledgments { get; set; }
    }
}
