/*
 * Summarises one entry of the credit-note list returned by ListUnfetchedAsync, read by
 * Newtonsoft.Json under the DataMember key names.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models
{
    [DataContract]
    internal sealed class PurchaseCreditNoteDto
    {
        /// <summary>
        /// Strings that look required start as null! and remain null if the server omits their
        /// keys.
        /// </summary>
        [DataMember(Name = "Id", EmitDefaultValue = false)]
        public string Id { get; set; } = null!;

        [DataMember(Name = "creditnote_number", EmitDefaultValue = false)]
        public string CreditNoteNumber { get; set; } = null!;

        [DataMember(Name = "order_reference", EmitDefaultValue = false)]
        public string? OrderReference { get; set; }

        [DataMember(Name = "issue_date", EmitDefaultValue = false)]
        public string IssueDate { get; set; } = null!;

        [DataMember(Name = "amount", EmitDefaultValue = false)]
        public decimal Amount { get; set; }

        /// <summary>
        /// SubTotal and Tax come from sub_total and tax; like Amount, they read as 0 when the key
        /// is missing.
        /// </summary>
        [DataMember(Name = "sub_total", EmitDefaultValue = false)]
        public decimal SubTotal { get; set; }

        [DataMember(Name = "tax", EmitDefaultValue = false)]
        public decimal Tax { get; set; }

        [DataMember(Name = "download_count", EmitDefaultValue = false)]
        public int DownloadCount { get; set; }
    }
}
