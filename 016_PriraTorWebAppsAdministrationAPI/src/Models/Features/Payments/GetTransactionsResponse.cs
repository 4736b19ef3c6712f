/*
 * Holds a Count and transaction summaries, alongside instance summaries that each transaction's
 * InstanceId can be matched against.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class GetTransactionsResponse
    {
        public long Count { get; set; }

        public TransactionSummary[] Transactions { get; set; }
        
        public InstanceSummaryModel[] Instances { get; set; }
    }
}
