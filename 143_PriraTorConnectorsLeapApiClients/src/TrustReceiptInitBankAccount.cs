/*
 * Data contract for one bank account in TrustReceiptInitData.BankAccounts. It holds the GUID,
 * account name, number and BSB, a file-as name and a usage code, plus deletion and row-version
 * data. It also has drawer and cheque layout settings, the cheque, receipt, bank deposit, journal
 * and EFT numbers, and bank reconciliation details. Each member is nullable and omitted when null.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class TrustReceiptInitBankAccount
    {
        [DataMember(Name = "BankAccountGUID", EmitDefaultValue = false)]
        public Guid? BankAccountGUID { get; set; }
        
        [DataMember(Name = "AccountName", EmitDefaultValue = false)]
        public string AccountName { get; set; }
        
        /// <summary>
        /// AccountNumber and BSB are strings, so leading zeros survive exactly as given; converting
        /// them to a number would turn 012 into 12.
        /// </summary>
        [DataMember(Name = "AccountNumber", EmitDefaultValue = false)]
        public string AccountNumber { get; set; }
        
        [DataMember(Name = "BSB", EmitDefaultValue = false)]
        public string BSB { get; set; }
        
        [DataMember(Name = "NameFileAs", EmitDefaultValue = false)]
        public string NameFileAs { get; set; }
        
        [DataMember(Name = "AccountUsage", EmitDefaultValue = false)]
        public int? AccountUsage { get; set; }
        
        /// <summary>
        /// Null is omitted, while an explicit false is written, so the two stay distinguishable on
        /// output.
        /// </summary>
        [DataMember(Name = "Deleted", EmitDefaultValue = false)]
        public bool? Deleted { get; set; }
        
        /// <summary>
        /// Held as a 64-bit integer; no code here changes or compares it.
        /// </summary>
        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }
        
        [DataMember(Name = "Drawer", EmitDefaultValue = false)]
        public string Drawer { get; set; }
        
        [DataMember(Name = "ChequeSVGLayoutGUID", EmitDefaultValue = false)]
        public Guid? ChequeSVGLayoutGUID { get; set; }
        
        [DataMember(Name = "ChequeLayoutId", EmitDefaultValue = false)]
        public int? ChequeLayoutId { get; set; }
        
        [DataMember(Name = "ChequeMarginV", EmitDefaultValue = false)]
        public int? ChequeMarginV { get; set; }
        
        [DataMember(Name = "ChequeMarginH", EmitDefaultValue = false)]
        public int? ChequeMarginH { get; set; }
        
        /// <summary>
        /// These numbers are stored as received; this class does not advance them.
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
        /// BankCurrentDate and BankRecStatementDate are strings rather than DateTime, so
        /// deserialization does no date parsing or validation. Callers must parse them in whatever
        /// format they arrive.
        /// </summary>
        [DataMember(Name = "BankCurrentDate", EmitDefaultValue = false)]
        public string BankCurrentDate { get; set; }
        
        [DataMember(Name = "BankRecStatementDate", EmitDefaultValue = false)]
        public string BankRecStatementDate { get; set; }
        
        [DataMember(Name = "BankRecStatementBalance", EmitDefaultValue = false)]
        public double? BankRecStatementBalance { get; set; }
        
        /// <summary>
        /// A field of the same name exists on TrustReceiptInitPreference; the two are separate
        /// values and no code here links them.
        /// </summary>
        [DataMember(Name = "RapidPayVerificationStatus", EmitDefaultValue = false)]
        public int? RapidPayVerificationStatus { get; set; }
    }
}
