/*
 * Holds the running counters and bank reconciliation dates for one bank account as a JSON data
 * contract. All twelve properties are nullable with EmitDefaultValue=false, so only null is
 * omitted. A counter set to 0 is still written, which lets a caller send an explicit zero
 * separately from "not given".
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    [DataContract]
    public class BankAccountSequencesLSAFAI 
    {
        [DataMember(Name="ChequeNumber", EmitDefaultValue=false)]
        public int? ChequeNumber { get; set; }

        [DataMember(Name="ReceiptNumber", EmitDefaultValue=false)]
        public int? ReceiptNumber { get; set; }

        [DataMember(Name="BankDepositNumber", EmitDefaultValue=false)]
        public int? BankDepositNumber { get; set; }

        [DataMember(Name="JournalNumber", EmitDefaultValue=false)]
        public int? JournalNumber { get; set; }

        [DataMember(Name="ReceiptsReport", EmitDefaultValue=false)]
        public int? ReceiptsReport { get; set; }

        [DataMember(Name="PaymentsReport", EmitDefaultValue=false)]
        public int? PaymentsReport { get; set; }

        [DataMember(Name="JournalsReport", EmitDefaultValue=false)]
        public int? JournalsReport { get; set; }

        [DataMember(Name="BankRecCurrentStatementDate", EmitDefaultValue=false)]
        public DateTime? BankRecCurrentStatementDate { get; set; }

        /// <summary>
        /// The balance is a double, and the class applies no rounding or currency handling to it.
        /// </summary>
        [DataMember(Name="BankRecStatementBalance", EmitDefaultValue=false)]
        public double? BankRecStatementBalance { get; set; }

        [DataMember(Name="BankRecStatementDate", EmitDefaultValue=false)]
        public DateTime? BankRecStatementDate { get; set; }

        [DataMember(Name="EFTNumber", EmitDefaultValue=false)]
        public int? EFTNumber { get; set; }

        /// <summary>
        /// The DateTime values pass through the serializer's own date handling, and this class adds
        /// no time-zone conversion.
        /// </summary>
        [DataMember(Name="LastEOM", EmitDefaultValue=false)]
        public DateTime? LastEOM { get; set; }
    }
}
