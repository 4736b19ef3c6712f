/*
 * Declares the data-contract model for an office receipt: who it was received from, the bank
 * account, transaction numbering and date, payment type, reversal links and bank deposit links. It
 * is a flat record with no nested objects. Every member is nullable or a reference type, so any
 * unset value is omitted on serialization.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    using System;

    [DataContract]
    public class OfficeReceipt
    {
        [DataMember(Name = "OfficeReceiptGUID", EmitDefaultValue = false)]
        public Guid? OfficeReceiptGUID { get; set; }

        [DataMember(Name = "ReceivedFrom", EmitDefaultValue = false)]
        public string ReceivedFrom { get; set; }

        [DataMember(Name = "MailTo", EmitDefaultValue = false)]
        public string MailTo { get; set; }

        [DataMember(Name = "BankAccountGUID", EmitDefaultValue = false)]
        public Guid? BankAccountGUID { get; set; }

        [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
        public string TransactionNumber { get; set; }

        /// <summary>
        /// Declared int? here but bool? in OfficePaymentReverse; a value of 0 is still written
        /// because only null counts as the default.
        /// </summary>
        [DataMember(Name = "AutoNumber", EmitDefaultValue = false)]
        public int? AutoNumber { get; set; }

        /// <summary>
        /// Held as a string rather than DateTime?, so no date parsing or validation takes place in
        /// this model.
        /// </summary>
        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public string TransactionDate { get; set; }

        [DataMember(Name = "PaymentTypeName", EmitDefaultValue = false)]
        public string PaymentTypeName { get; set; }

        [DataMember(Name = "PaymentTypeGUID", EmitDefaultValue = false)]
        public Guid? PaymentTypeGUID { get; set; }

        [DataMember(Name = "PaymentTypeId", EmitDefaultValue = false)]
        public int? PaymentTypeId { get; set; }

        [DataMember(Name = "PaymentSubTypeId", EmitDefaultValue = false)]
        public int? PaymentSubTypeId { get; set; }

        [DataMember(Name = "PaymentTypeDetailsGUID", EmitDefaultValue = false)]
        public Guid? PaymentTypeDetailsGUID { get; set; }

        /// <summary>
        /// Declared int? rather than bool?, so the field can carry values other than 0 and 1, and
        /// nothing here limits its range.
        /// </summary>
        [DataMember(Name = "ReversedOrReversal", EmitDefaultValue = false)]
        public int? ReversedOrReversal { get; set; }

        [DataMember(Name = "Memo", EmitDefaultValue = false)]
        public string Memo { get; set; }

        /// <summary>
        /// Also int?, so a 0 is emitted and only null is dropped.
        /// </summary>
        [DataMember(Name = "NeedsBanking", EmitDefaultValue = false)]
        public int? NeedsBanking { get; set; }

        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        [DataMember(Name = "AccountFileAs", EmitDefaultValue = false)]
        public string AccountFileAs { get; set; }

        /// <summary>
        /// ReversalGUID and ReversalInfo are independent members; nothing in this class keeps them
        /// consistent with ReversedOrReversal.
        /// </summary>
        [DataMember(Name = "ReversalGUID", EmitDefaultValue = false)]
        public Guid? ReversalGUID { get; set; }

        [DataMember(Name = "ReversalInfo", EmitDefaultValue = false)]
        public string ReversalInfo { get; set; }

        [DataMember(Name = "TrustToOfficeTrustpayGUID", EmitDefaultValue = false)]
        public Guid? TrustToOfficeTrustpayGUID { get; set; }

        [DataMember(Name = "BankDepositGUID", EmitDefaultValue = false)]
        public Guid? BankDepositGUID { get; set; }

        /// <summary>
        /// BankDepositAccountGUID and BankDepositAccountFileAs are separate values; this class does
        /// not check that the name belongs to the id.
        /// </summary>
        [DataMember(Name = "BankDepositAccountGUID", EmitDefaultValue = false)]
        public Guid? BankDepositAccountGUID { get; set; }

        [DataMember(Name = "BankDepositAccountFileAs", EmitDefaultValue = false)]
        public string BankDepositAccountFileAs { get; set; }
    }
}
