/*
 * Full view of one payment transaction: its time, the instance summary embedded in full, the
 * amount and currency, the Credit flag, its status, metadata items, and a message with an optional
 * response code.
 */
using System;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;

namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class TransactionDetail
    {
        public Guid Id { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public InstanceSummaryModel Instance { get; set; }

        public decimal Amount { get; set; }

        public string Currency { get; set; }

        public bool Credit { get; set; }

        public string Reference { get; set; }

        public string PageId { get; set; }

        public TransactionStatus Status { get; set; }

        public MetadataItemModel[] Metadata { get; set; }

        public string Message { get; set; }
        
        /// <summary>
        /// Nullable, so a transaction can have no response code at all.
        /// </summary>
        public int? ResponseCode { get; set; }
    }
}
