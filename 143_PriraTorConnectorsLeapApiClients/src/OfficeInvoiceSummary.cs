using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// Summary record for one invoice as the service returns it, usually inside
    /// OfficeInvoiceSummaryResponse.OfficeInvoices. Every member is nullable and marked
    /// EmitDefaultValue=false, so any field the caller never set is simply absent when the object
    /// is serialised, not written as zero, false or an empty GUID. A client that reads these
    /// summaries must therefore handle null for every amount, date and identifier, including
    /// TotalIncTax and BalanceDue. The class keeps no rule tying the amounts together: nothing here
    /// checks that TotalApplied plus BalanceDue equals TotalIncTax, or that the ExTax and Tax parts
    /// add up to the IncTax total, so a caller that needs those figures to agree has to check them
    /// itself. ReversedOrReversal is a bool? here while OfficeInvoiceReverseInvoice sends the same
    /// name as an int?, so values copied between the two types need converting.
    /// </summary>
    [DataContract]
    public class OfficeInvoiceSummary {
        /// <summary>
        /// Gets or Sets InvoiceStatus
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum InvoiceStatusEnum {

            /// <summary>
            /// The EnumMember values, not the C# member names, are the text used on the wire.
            /// StringEnumConverter writes and reads "Draft_Unapproved" for DraftUnapproved, so
            /// renaming the member alone does not change the JSON, but changing this Value string
            /// does, and a payload that still uses the old string would no longer match. The
            /// numbers 1 to 3 only matter where the status is handled as an int. Since no member
            /// has the value 0, default(InvoiceStatusEnum) is not a named status, which is one
            /// reason the InvoiceStatus property below is nullable.
            /// </summary>
            [EnumMember(Value = "Draft_Unapproved")]
            DraftUnapproved = 1,

            /// <summary>
            /// Draft_Approved maps to 2. The underscore exists only in the wire text; the C# name
            /// drops it. Keep the string exactly as the service sends it, because a text value that
            /// matches no EnumMember Value and no member name cannot be read into this enum.
            /// </summary>
            [EnumMember(Value = "Draft_Approved")]
            DraftApproved = 2,

            /// <summary>
            /// Finalised is the last status, with the value 3. Its wire text is the same as its
            /// member name, so renaming this member without adding an EnumMember value would change
            /// the JSON it produces. A status string the service adds later will not deserialise
            /// until a matching member is added here.
            /// </summary>
            [EnumMember(Value = "Finalised")]
            Finalised = 3
        }

        /// <summary>
        /// invoice status
        /// </summary>
        /// <value>invoice status</value>
        [DataMember(Name = "InvoiceStatus", EmitDefaultValue = false)]
        public InvoiceStatusEnum? InvoiceStatus { get; set; }

        /// <summary>
        /// invoice ID
        /// </summary>
        /// <value>invoice ID</value>
        [DataMember(Name = "InvoiceId", EmitDefaultValue = false)]
        public Guid? InvoiceId { get; set; }

        /// <summary>
        /// the date of the invoice
        /// </summary>
        /// <value>the date of the invoice</value>
        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        /// <summary>
        /// invoice number
        /// </summary>
        /// <value>invoice number</value>
        [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
        public string TransactionNumber { get; set; }

        /// <summary>
        /// matter number
        /// </summary>
        /// <value>matter number</value>
        [DataMember(Name = "MatterNumber", EmitDefaultValue = false)]
        public string MatterNumber { get; set; }

        /// <summary>
        /// description of represented debtor
        /// </summary>
        /// <value>description of represented debtor</value>
        [DataMember(Name = "CardDescription", EmitDefaultValue = false)]
        public string CardDescription { get; set; }

        /// <summary>
        /// the total amount of the invoice
        /// </summary>
        /// <value>the total amount of the invoice</value>
        [DataMember(Name = "TotalIncTax", EmitDefaultValue = false)]
        public double? TotalIncTax { get; set; }

        /// <summary>
        /// the balance remaining unpaid on an invoice
        /// </summary>
        /// <value>the balance remaining unpaid on an invoice</value>
        [DataMember(Name = "BalanceDue", EmitDefaultValue = false)]
        public double? BalanceDue { get; set; }

        /// <summary>
        /// the amount of the invoice that has already been paid or allocated
        /// </summary>
        /// <value>the amount of the invoice that has already been paid or allocated</value>
        [DataMember(Name = "TotalApplied", EmitDefaultValue = false)]
        public double? TotalApplied { get; set; }

        /// <summary>
        /// the sum of all adjustments in the invoice including tax
        /// </summary>
        /// <value>the sum of all adjustments in the invoice including tax</value>
        [DataMember(Name = "AdjustmentsIncTax", EmitDefaultValue = false)]
        public double? AdjustmentsIncTax { get; set; }

        /// <summary>
        /// the sum of fees including tax
        /// </summary>
        /// <value>the sum of fees including tax</value>
        [DataMember(Name = "FeesAmountIncTax", EmitDefaultValue = false)]
        public double? FeesAmountIncTax { get; set; }

        /// <summary>
        /// the sum of fees excluding tax
        /// </summary>
        /// <value>the sum of fees excluding tax</value>
        [DataMember(Name = "FeesAmountExTax", EmitDefaultValue = false)]
        public double? FeesAmountExTax { get; set; }

        /// <summary>
        /// the sum of fee tax
        /// </summary>
        /// <value>the sum of fee tax</value>
        [DataMember(Name = "FeesAmountTax", EmitDefaultValue = false)]
        public double? FeesAmountTax { get; set; }

        /// <summary>
        /// the sum of disbursements including tax
        /// </summary>
        /// <value>the sum of disbursements including tax</value>
        [DataMember(Name = "DisbAmountIncTax", EmitDefaultValue = false)]
        public double? DisbAmountIncTax { get; set; }

        /// <summary>
        /// the sum of disbursements excluding tax
        /// </summary>
        /// <value>the sum of disbursements excluding tax</value>
        [DataMember(Name = "DisbAmountExTax", EmitDefaultValue = false)]
        public double? DisbAmountExTax { get; set; }

        /// <summary>
        /// the sum of disbursement tax
        /// </summary>
        /// <value>the sum of disbursement tax</value>
        [DataMember(Name = "DisbAmountTax", EmitDefaultValue = false)]
        public double? DisbAmountTax { get; set; }

        /// <summary>
        /// Identification of a matter
        /// </summary>
        /// <value>Identification of a matter</value>
        [DataMember(Name = "MatterId", EmitDefaultValue = false)]
        public Guid? MatterId { get; set; }

        /// <summary>
        /// Date the Invoice was deleted
        /// </summary>
        /// <value>Date the Invoice was deleted</value>
        [DataMember(Name = "DeletedDate", EmitDefaultValue = false)]
        public DateTime? DeletedDate { get; set; }

        /// <summary>
        /// TRUE if Reversed or Reversal
        /// </summary>
        /// <value>TRUE if Reversed or Reversal</value>
        [DataMember(Name = "ReversedOrReversal", EmitDefaultValue = false)]
        public bool? ReversedOrReversal { get; set; }

        /// <summary>
        /// Date the Invoice was reversed
        /// </summary>
        /// <value>Date the Invoice was reversed</value>
        [DataMember(Name = "ReversedDate", EmitDefaultValue = false)]
        public DateTime? ReversedDate { get; set; }

        /// <summary>
        /// Identification of acting staff member on matter
        /// </summary>
        /// <value>Identification of acting staff member on matter</value>
        [DataMember(Name = "StaffActingId", EmitDefaultValue = false)]
        public Guid? StaffActingId { get; set; }

        /// <summary>
        /// Name of acting staff member on matter
        /// </summary>
        /// <value>Name of acting staff member on matter</value>
        [DataMember(Name = "StaffActingName", EmitDefaultValue = false)]
        public string StaffActingName { get; set; }

        /// <summary>
        /// Initials of acting staff member on matter
        /// </summary>
        /// <value>Initials of acting staff member on matter</value>
        [DataMember(Name = "StaffActingInitials", EmitDefaultValue = false)]
        public string StaffActingInitials { get; set; }

        /// <summary>
        /// Identification of staff member on matter responsible for the file
        /// </summary>
        /// <value>Identification of staff member on matter responsible for the file</value>
        [DataMember(Name = "StaffResponsibleId", EmitDefaultValue = false)]
        public Guid? StaffResponsibleId { get; set; }

        /// <summary>
        /// Name of staff member on matter responsible for the file
        /// </summary>
        /// <value>Name of staff member on matter responsible for the file</value>
        [DataMember(Name = "StaffResponsibleName", EmitDefaultValue = false)]
        public string StaffResponsibleName { get; set; }

        /// <summary>
        /// Initials of staff member on matter responsible for the file
        /// </summary>
        /// <value>Initials of staff member on matter responsible for the file</value>
        [DataMember(Name = "StaffResponsibleInitials", EmitDefaultValue = false)]
        public string StaffResponsibleInitials { get; set; }

        /// <summary>
        /// Identification of staff member on matter who is attributed with credit for the file
        /// </summary>
        /// <value>Identification of staff member on matter who is attributed with credit for the file</value>
        [DataMember(Name = "StaffCreditId", EmitDefaultValue = false)]
        public Guid? StaffCreditId { get; set; }

        /// <summary>
        /// Name of staff member on matter who is attributed with credit for the file
        /// </summary>
        /// <value>Name of staff member on matter who is attributed with credit for the file</value>
        [DataMember(Name = "StaffCreditName", EmitDefaultValue = false)]
        public string StaffCreditName { get; set; }

        /// <summary>
        /// Initials of staff member on matter who is attributed with credit for the file
        /// </summary>
        /// <value>Initials of staff member on matter who is attributed with credit for the file</value>
        [DataMember(Name = "StaffCreditInitials", EmitDefaultValue = false)]
        public string StaffCreditInitials { get; set; }

        /// <summary>
        /// Identification of matter type
        /// </summary>
        /// <value>Identification of matter type</value>
        [DataMember(Name = "MatterTypeId", EmitDefaultValue = false)]
        public string MatterTypeId { get; set; }

        /// <summary>
        /// Description of matter type
        /// </summary>
        /// <value>Description of matter type</value>
        [DataMember(Name = "MatterType", EmitDefaultValue = false)]
        public string MatterType { get; set; }

        /// <summary>
        /// Auto number
        /// </summary>
        /// <value>Auto number</value>
        [DataMember(Name = "AbsSeqNumber", EmitDefaultValue = false)]
        public int? AbsSeqNumber { get; set; }
    }
}
