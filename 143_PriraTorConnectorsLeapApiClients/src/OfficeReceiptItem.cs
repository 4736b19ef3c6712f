/*
 * Declares the data-contract model for one receipt line, linking an amount to an invoice and a
 * matter and carrying invoice details and a reversal link; null members are left out of output.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    using System;

    [DataContract]
    public class OfficeReceiptItem
    {
        [DataMember(Name = "OfficeReceiptItemGUID", EmitDefaultValue = false)]
        public Guid? OfficeReceiptItemGUID { get; set; }

        /// <summary>
        /// A double?, so 0 is written while null is omitted, and a value such as 0.1 is held only
        /// approximately.
        /// </summary>
        [DataMember(Name = "Amount", EmitDefaultValue = false)]
        public double? Amount { get; set; }

        [DataMember(Name = "InvoiceGUID", EmitDefaultValue = false)]
        public Guid? InvoiceGUID { get; set; }

        [DataMember(Name = "MatterGUID", EmitDefaultValue = false)]
        public Guid? MatterGUID { get; set; }

        [DataMember(Name = "MatterNo", EmitDefaultValue = false)]
        public string MatterNo { get; set; }

        [DataMember(Name = "CreditMemo", EmitDefaultValue = false)]
        public string CreditMemo { get; set; }

        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        /// <summary>
        /// DateTime? here, whereas OfficeReceiptInvoice keeps InvoiceDate as a string.
        /// </summary>
        [DataMember(Name = "InvoiceDate", EmitDefaultValue = false)]
        public DateTime? InvoiceDate { get; set; }

        [DataMember(Name = "InvoiceNumber", EmitDefaultValue = false)]
        public string InvoiceNumber { get; set; }

        [DataMember(Name = "InvoiceMemo", EmitDefaultValue = false)]
        public string InvoiceMemo { get; set; }

        /// <summary>
        /// Two row versions are kept, RowVersion for the item and InvoiceRowVersion for its
        /// invoice, and this class does not relate them.
        /// </summary>
        [DataMember(Name = "InvoiceRowVersion", EmitDefaultValue = false)]
        public long? InvoiceRowVersion { get; set; }

        [DataMember(Name = "ReversalGUID", EmitDefaultValue = false)]
        public Guid? ReversalGUID { get; set; }
    }
}
