/*
 * Flat record of a trust transaction with matter, item, payee, amount, client and external-import
 * fields, all nullable and omitted from the output when null. It holds no nested objects or lists,
 * so it serializes as a single level of fields.
 */
using System;
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class CreateTrustTransactionViewOnly
    {
        [DataMember(Name = "TransactionId", EmitDefaultValue = false)]
        public Guid? TransactionId { get; set; }

        [DataMember(Name = "MatterId", EmitDefaultValue = false)]
        public Guid? MatterId { get; set; }

        [DataMember(Name = "ItemType", EmitDefaultValue = false)]
        public string ItemType { get; set; }

        [DataMember(Name = "ItemRefNum", EmitDefaultValue = false)]
        public string ItemRefNum { get; set; }

        [DataMember(Name = "TransDate", EmitDefaultValue = false)]
        public DateTime? TransDate { get; set; }

        [DataMember(Name = "PayeePayor", EmitDefaultValue = false)]
        public string PayeePayor { get; set; }

        [DataMember(Name = "ItemDescription", EmitDefaultValue = false)]
        public string ItemDescription { get; set; }

        /// <summary>
        /// AmounCrIncGst and AmounDrIncGst are the wire names exactly as spelled, so the attribute
        /// Name must keep that spelling for the fields to match.
        /// </summary>
        [DataMember(Name = "AmounCrIncGst", EmitDefaultValue = false)]
        public double? AmounCrIncGst { get; set; }

        [DataMember(Name = "AmounDrIncGst", EmitDefaultValue = false)]
        public double? AmounDrIncGst { get; set; }

        [DataMember(Name = "ClientName", EmitDefaultValue = false)]
        public string ClientName { get; set; }

        [DataMember(Name = "ExternalFileNum", EmitDefaultValue = false)]
        public string ExternalFileNum { get; set; }

        [DataMember(Name = "ExternalCodeUnique", EmitDefaultValue = false)]
        public string ExternalCodeUnique { get; set; }

        [DataMember(Name = "ImportedFrom", EmitDefaultValue = false)]
        public string ImportedFrom { get; set; }

        /// <summary>
        /// ExternalOrder is an int?, so an order of 0 is still written.
        /// </summary>
        [DataMember(Name = "ExternalOrder", EmitDefaultValue = false)]
        public int? ExternalOrder { get; set; }

        /// <summary>
        /// Reconciled is a bool? here, while CreateTrustBankDeposit and CreateTrustPayment use int?
        /// for a member of the same name.
        /// </summary>
        [DataMember(Name = "Reconciled", EmitDefaultValue = false)]
        public bool? Reconciled { get; set; }

        [DataMember(Name = "AccountId", EmitDefaultValue = false)]
        public Guid? AccountId { get; set; }

        [DataMember(Name = "SystemDate", EmitDefaultValue = false)]
        public DateTime? SystemDate { get; set; }

        [DataMember(Name = "StatDepositMatter", EmitDefaultValue = false)]
        public bool? StatDepositMatter { get; set; }
    }
}
