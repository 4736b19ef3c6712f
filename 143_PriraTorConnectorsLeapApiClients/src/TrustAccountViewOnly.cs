/*
 * Describes a trust account: its identity, its bank details, the last numbers issued for receipts,
 * cheques, bank deposits and journals, the last reconciliation date and statement balance, and the
 * last page numbers of three reports. As in the other models, every property is nullable and is
 * dropped from output when null.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TrustAccountViewOnly {
        [DataMember(Name="AccountId", EmitDefaultValue=false)]
        public Guid? AccountId { get; set; }
        [DataMember(Name="ImportedFrom", EmitDefaultValue=false)]
        public string ImportedFrom { get; set; }
        [DataMember(Name="ExternalCodeUnique", EmitDefaultValue=false)]
        public string ExternalCodeUnique { get; set; }
        [DataMember(Name="AccountName", EmitDefaultValue=false)]
        public string AccountName { get; set; }
        [DataMember(Name="BankName", EmitDefaultValue=false)]
        public string BankName { get; set; }
        /// <summary>
        /// AccountNumber and AccountBsb are strings, so leading zeros in them survive a round trip.
        /// </summary>
        [DataMember(Name="AccountNumber", EmitDefaultValue=false)]
        public string AccountNumber { get; set; }
        [DataMember(Name="AccountBsb", EmitDefaultValue=false)]
        public string AccountBsb { get; set; }
        /// <summary>
        /// These counters are int?, so a missing one reads as null, not 0, and in C#
        /// LastChequeNumber + 1 then yields null rather than 1.
        /// </summary>
        [DataMember(Name="LastReceiptNumber", EmitDefaultValue=false)]
        public int? LastReceiptNumber { get; set; }
        [DataMember(Name="LastChequeNumber", EmitDefaultValue=false)]
        public int? LastChequeNumber { get; set; }
        [DataMember(Name="LastBankDepNumber", EmitDefaultValue=false)]
        public int? LastBankDepNumber { get; set; }
        [DataMember(Name="LastJournalNumber", EmitDefaultValue=false)]
        public int? LastJournalNumber { get; set; }
        [DataMember(Name="LastReconciledDate", EmitDefaultValue=false)]
        public DateTime? LastReconciledDate { get; set; }
        [DataMember(Name="CashRecReportLastPageNumber", EmitDefaultValue=false)]
        public int? CashRecReportLastPageNumber { get; set; }
        [DataMember(Name="CashPayReportLastPageNumber", EmitDefaultValue=false)]
        public int? CashPayReportLastPageNumber { get; set; }
        [DataMember(Name="JournalReportLastPageNumber", EmitDefaultValue=false)]
        public int? JournalReportLastPageNumber { get; set; }
        /// <summary>
        /// LastStatementBalance is a double, so the amount is held in binary floating point rather
        /// than as a decimal.
        /// </summary>
        [DataMember(Name="LastStatementBalance", EmitDefaultValue=false)]
        public double? LastStatementBalance { get; set; }
        [DataMember(Name="DefaultAccount", EmitDefaultValue=false)]
        public bool? DefaultAccount { get; set; }
        [DataMember(Name="NameFileAs", EmitDefaultValue=false)]
        public string NameFileAs { get; set; }
        [DataMember(Name="StateCode", EmitDefaultValue=false)]
        public string StateCode { get; set; }
    }
}
