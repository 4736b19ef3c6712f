/*
 * Declares the data-contract model for an office bank account offered when creating a receipt. It
 * covers identification, usage and a deleted flag, cheque layout settings, running document
 * numbers and bank reconciliation values. All members are nullable or strings, so unset values are
 * omitted when serialized, and the class has no behaviour.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    using System;

    [DataContract]
    public class OfficeReceiptBankAccount
    {
        [DataMember(Name = "BankAccountGUID", EmitDefaultValue = false)]
        public Guid? BankAccountGUID { get; set; }

        [DataMember(Name = "AccountName", EmitDefaultValue = false)]
        public string AccountName { get; set; }

        [DataMember(Name = "AccountNumber", EmitDefaultValue = false)]
        public string AccountNumber { get; set; }

        /// <summary>
        /// AccountNumber and BSB are strings, so leading zeros are kept, which a numeric type would
        /// lose.
        /// </summary>
        [DataMember(Name = "BSB", EmitDefaultValue = false)]
        public string BSB { get; set; }

        [DataMember(Name = "NameFileAs", EmitDefaultValue = false)]
        public string NameFileAs { get; set; }

        /// <summary>
        /// An int? with no range check here; 0 is written and only null is omitted.
        /// </summary>
        [DataMember(Name = "AccountUsage", EmitDefaultValue = false)]
        public int? AccountUsage { get; set; }

        /// <summary>
        /// A bool?, so false is sent explicitly and only null is omitted; nothing here filters
        /// deleted accounts out of BankAccounts lists.
        /// </summary>
        [DataMember(Name = "Deleted", EmitDefaultValue = false)]
        public bool? Deleted { get; set; }

        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        [DataMember(Name = "Drawer", EmitDefaultValue = false)]
        public string Drawer { get; set; }

        [DataMember(Name = "ChequeSVGLayoutGUID", EmitDefaultValue = false)]
        public Guid? ChequeSVGLayoutGUID { get; set; }

        [DataMember(Name = "ChequeLayoutId", EmitDefaultValue = false)]
        public int? ChequeLayoutId { get; set; }

        /// <summary>
        /// Margins are whole-number int? values; this model enforces no unit or range.
        /// </summary>
        [DataMember(Name = "ChequeMarginV", EmitDefaultValue = false)]
        public int? ChequeMarginV { get; set; }

        [DataMember(Name = "ChequeMarginH", EmitDefaultValue = false)]
        public int? ChequeMarginH { get; set; }

        /// <summary>
        /// Each counter is a plain int? value; nothing in this class increments them or keeps them
        /// in step with one another.
        /// </summary>
        [DataMember(Name = "ChequeNumber", EmitDefaultValue = false)]
        public int? ChequeNumber { get; set; }

        [DataMember(Name = "ReceiptNumber", EmitDefaultValue = false)]
        public int? ReceiptNumber { get; set; }

        [DataMember(Name = "BankDepositNumber", EmitDefaultValue = false)]
        public int? BankDepositNumber { get; set; }

        [DataMember(Name = "JournalNumber", EmitDefaultValue = false)]
        public int? JournalNumber { get; set; }

        [DataMember(Name = "EFTNumber", EmitDefaultValue = false)]
        public int? EFTNumber { get; set; }

        /// <summary>
        /// BankRecStatementDate is DateTime? while BankCurrentDate is a string, so the serializer
        /// handles the two dates differently.
        /// </summary>
        [DataMember(Name = "BankRecStatementDate", EmitDefaultValue = false)]
        public DateTime? BankRecStatementDate { get; set; }

        /// <summary>
        /// A double, so the balance holds decimal fractions such as 0.1 only approximately.
        /// </summary>
        [DataMember(Name = "BankRecStatementBalance", EmitDefaultValue = false)]
        public double? BankRecStatementBalance { get; set; }

        [DataMember(Name = "BankCurrentDate", EmitDefaultValue = false)]
        public string BankCurrentDate { get; set; }

        [DataMember(Name = "RapidPayVerificationStatus", EmitDefaultValue = false)]
        public int? RapidPayVerificationStatus { get; set; }
    }
}
