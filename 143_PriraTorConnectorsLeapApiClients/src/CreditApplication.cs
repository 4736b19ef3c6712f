/*
 * Data contract for a credit application entry, holding a date, memo, amount and the GUIDs of the
 * credit apply record and its item, with null members left out of the output.
 */
using System;
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class CreditApplication
    {
        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        [DataMember(Name = "Memo", EmitDefaultValue = false)]
        public string Memo { get; set; }

        [DataMember(Name = "Amount", EmitDefaultValue = false)]
        public double? Amount { get; set; }

        [DataMember(Name = "CreditApplyGUID", EmitDefaultValue = false)]
        public Guid? CreditApplyGUID { get; set; }

        [DataMember(Name = "CreditApplyItemGUID", EmitDefaultValue = false)]
        public Guid? CreditApplyItemGUID { get; set; }

        /// <summary>
        /// Setting this to false sends false; only null omits the flag.
        /// </summary>
        [DataMember(Name = "ReversedOrReversal", EmitDefaultValue = false)]
        public bool? ReversedOrReversal { get; set; }
    }
}
