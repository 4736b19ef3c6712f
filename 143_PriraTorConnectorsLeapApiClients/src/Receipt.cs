/*
 * Represents one receipt entry with its date, memo and amount, the receipt and receipt-item
 * identifiers, and a flag for reversal.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;
using Newtonsoft.Json;
using Type = System.Type;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class Receipt
    {
        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        [DataMember(Name = "Memo", EmitDefaultValue = false)]
        public string Memo { get; set; }

        [DataMember(Name = "Amount", EmitDefaultValue = false)]
        public double? Amount { get; set; }

        [DataMember(Name = "ReceiptGUID", EmitDefaultValue = false)]
        public Guid? ReceiptGUID { get; set; }

        [DataMember(Name = "ReceiptItemGUID", EmitDefaultValue = false)]
        public Guid? ReceiptItemGUID { get; set; }

        /// <summary>
        /// Because the flag is bool?, false is written as false and only null is omitted, so a
        /// reader can tell an unset flag from a false one.
        /// </summary>
        [DataMember(Name = "ReversedOrReversal", EmitDefaultValue = false)]
        public bool? ReversedOrReversal { get; set; }

    }
}
