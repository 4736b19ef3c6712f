/*
 * Row form of a transaction, used in GetTransactionsResponse, that refers to its instance only
 * through InstanceId, whereas TransactionDetail embeds an InstanceSummaryModel, and that has no
 * metadata, message or response code.
 */
using System;
using PriraTor.WebApps.Payments;

namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class TransactionSummary
    {
        public Guid Id { get; set; }

        public Guid InstanceId { get; set; }

        public string PageId { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public TransactionStatus Status { get; set; }

        public string Reference { get; set; }

        public decimal Amount { get; set; }

        public string Currency { get; set; }

        public bool Credit { get; set; }
    }
}
