/*
 * Declares the data-contract model for an invoice that a receipt can be applied to, with its date,
 * number, memo, totals, balances, matter link and debtor link; it holds values only.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    using System;

    [DataContract]
    public class OfficeReceiptInvoice
    {
        /// <summary>
        /// A string here but DateTime? in OfficeReceiptItem, so copying between the two needs
        /// parsing or formatting.
        /// </summary>
        [DataMember(Name = "InvoiceDate", EmitDefaultValue = false)]
        public string InvoiceDate { get; set; }

        [DataMember(Name = "InvoiceNumber", EmitDefaultValue = false)]
        public string InvoiceNumber { get; set; }

        [DataMember(Name = "Memo", EmitDefaultValue = false)]
        public string Memo { get; set; }

        [DataMember(Name = "Total", EmitDefaultValue = false)]
        public double? Total { get; set; }

        /// <summary>
        /// BalanceDue, BalanceDueConstant and InvoiceBalanceDue are three independent doubles; no
        /// code here derives one from another or keeps them equal.
        /// </summary>
        [DataMember(Name = "BalanceDue", EmitDefaultValue = false)]
        public double? BalanceDue { get; set; }

        [DataMember(Name = "BalanceDueConstant", EmitDefaultValue = false)]
        public double? BalanceDueConstant { get; set; }

        [DataMember(Name = "InvoiceGUID", EmitDefaultValue = false)]
        public Guid? InvoiceGUID { get; set; }

        /// <summary>
        /// Carried as a long? alongside the invoice; this class does not compare or update it.
        /// </summary>
        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        [DataMember(Name = "MatterGUID", EmitDefaultValue = false)]
        public Guid? MatterGUID { get; set; }

        [DataMember(Name = "MatterNo", EmitDefaultValue = false)]
        public string MatterNo { get; set; }

        [DataMember(Name = "DebtorGUID", EmitDefaultValue = false)]
        public Guid? DebtorGUID { get; set; }

        [DataMember(Name = "InvoiceBalanceGUID", EmitDefaultValue = false)]
        public Guid? InvoiceBalanceGUID { get; set; }

        [DataMember(Name = "InvoiceBalanceDue", EmitDefaultValue = false)]
        public double? InvoiceBalanceDue { get; set; }
    }
}
