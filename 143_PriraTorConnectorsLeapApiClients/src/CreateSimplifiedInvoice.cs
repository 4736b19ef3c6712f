/*
 * Carries the fields of a simplified invoice request as a data contract, with each property
 * written under the name given in its DataMember attribute. Every member is nullable and has
 * EmitDefaultValue set to false, so a property left null is left out of the output rather than
 * sent as null.
 */
using System;
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class CreateSimplifiedInvoice
    {
        [DataMember(Name = "MatterGUID", EmitDefaultValue = false)]
        public Guid? MatterGUID { get; set; }

        [DataMember(Name = "InvoiceLayoutId", EmitDefaultValue = false)]
        public Guid? InvoiceLayoutId { get; set; }

        [DataMember(Name = "DebtorAdd", EmitDefaultValue = false)]
        public string DebtorAdd { get; set; }

        [DataMember(Name = "Memo", EmitDefaultValue = false)]
        public string Memo { get; set; }

        /// <summary>
        /// The dates here are plain strings, so whatever text the caller sets is passed through
        /// unchanged; this class applies no date format or check.
        /// </summary>
        [DataMember(Name = "UnbilledAtDate", EmitDefaultValue = false)]
        public string UnbilledAtDate { get; set; }

        [DataMember(Name = "Status", EmitDefaultValue = false)]
        public int? Status { get; set; }

        [DataMember(Name = "MarkInvoiceFinal", EmitDefaultValue = false)]
        public int? MarkInvoiceFinal { get; set; }

        [DataMember(Name = "DueDate", EmitDefaultValue = false)]
        public string DueDate { get; set; }

        /// <summary>
        /// For a bool? the default is null, not false, so setting one of these flags to false still
        /// writes false; only null drops it.
        /// </summary>
        [DataMember(Name = "ExTimeAndFees", EmitDefaultValue = false)]
        public bool? ExTimeAndFees { get; set; }

        [DataMember(Name = "ExCostRecoveries", EmitDefaultValue = false)]
        public bool? ExCostRecoveries { get; set; }

        [DataMember(Name = "ExDisbursementJournals", EmitDefaultValue = false)]
        public bool? ExDisbursementJournals { get; set; }

        [DataMember(Name = "ExOfficePayments", EmitDefaultValue = false)]
        public bool? ExOfficePayments { get; set; }

        [DataMember(Name = "ExAnticipatedPayments", EmitDefaultValue = false)]
        public bool? ExAnticipatedPayments { get; set; }
    }
}
