/*
 * Holds a bank account's running counters and reconciliation dates as a JSON data contract. It has
 * the same twelve nullable members and wire names as BankAccountSequencesLSAFAI, and the same rule
 * that only null is omitted. It is referenced by BankAccountLSAFAR2.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    [DataContract]
    public class BankAccountSequencesLSAFAR 
    {
        /// <summary>
        /// An int? counter that is set to 0 is serialized as 0, because the default for a nullable
        /// int is null.
        /// </summary>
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
        /// The balance is stored as a double, with no rounding or currency handling in this class.
        /// </summary>
        [DataMember(Name="BankRecStatementBalance", EmitDefaultValue=false)]
        public double? BankRecStatementBalance { get; set; }

        [DataMember(Name="BankRecStatementDate", EmitDefaultValue=false)]
        public DateTime? BankRecStatementDate { get; set; }

        [DataMember(Name="EFTNumber", EmitDefaultValue=false)]
        public int? EFTNumber { get; set; }

        /// <summary>
        /// Dates pass through the serializer's own DateTime handling without any conversion here.
        /// </summary>
        [DataMember(Name="LastEOM", EmitDefaultValue=false)]
        public DateTime? LastEOM { get; set; }
    }
}
