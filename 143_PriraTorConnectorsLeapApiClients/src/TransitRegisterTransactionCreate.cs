/*
 * Describes a transit register transaction to be created for a matter: who it came from, how it
 * was paid, the amount and reason, whether and to whom it was paid on, and three dates. Every
 * property is nullable and omitted when null, so a caller sets only the fields it wants sent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TransitRegisterTransactionCreate {
        [DataMember(Name="TransactionId", EmitDefaultValue=false)]
        public Guid? TransactionId { get; set; }
        [DataMember(Name="MatterId", EmitDefaultValue=false)]
        public Guid? MatterId { get; set; }
        [DataMember(Name="ReceivedFrom", EmitDefaultValue=false)]
        public string ReceivedFrom { get; set; }
        [DataMember(Name="PaymentTypeName", EmitDefaultValue=false)]
        public string PaymentTypeName { get; set; }
        /// <summary>
        /// The payment type can be given by name, by Guid or by int id, and PaymentTypeDetail
        /// carries a further nested object; this class does not check that these agree.
        /// </summary>
        [DataMember(Name="PaymentTypeGuid", EmitDefaultValue=false)]
        public Guid? PaymentTypeGuid { get; set; }
        [DataMember(Name="PaymentTypeId", EmitDefaultValue=false)]
        public int? PaymentTypeId { get; set; }
        [DataMember(Name="Amount", EmitDefaultValue=false)]
        public double? Amount { get; set; }
        [DataMember(Name="Reason", EmitDefaultValue=false)]
        public string Reason { get; set; }
        [DataMember(Name="Paid", EmitDefaultValue=false)]
        public bool? Paid { get; set; }
        [DataMember(Name="PaidTo", EmitDefaultValue=false)]
        public string PaidTo { get; set; }
        [DataMember(Name="TransactionNumber", EmitDefaultValue=false)]
        public string TransactionNumber { get; set; }
        [DataMember(Name="ReceivedDate", EmitDefaultValue=false)]
        public DateTime? ReceivedDate { get; set; }
        [DataMember(Name="PaidToDate", EmitDefaultValue=false)]
        public DateTime? PaidToDate { get; set; }
        [DataMember(Name="EntryDate", EmitDefaultValue=false)]
        public DateTime? EntryDate { get; set; }
        [DataMember(Name="PaymentTypeDetail", EmitDefaultValue=false)]
        public PaymentTypeDetail PaymentTypeDetail { get; set; }
        /// <summary>
        /// This is a list of nullable ints, so a null entry inside it is written as null rather
        /// than dropped; only a null list is omitted as a whole.
        /// </summary>
        [DataMember(Name="WarningAcknowledgments", EmitDefaultValue=false)]
        public List<int?> WarningAcknowledgments { get; set; }
    }
}
