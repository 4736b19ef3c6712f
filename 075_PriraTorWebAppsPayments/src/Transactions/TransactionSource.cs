/*
 * The page and user behind a charge; Charge stores a transaction only when a source is passed.
 */
namespace PriraTor.WebApps.Payments.Transactions
{
	public class TransactionSource
	{
		public TransactionSource()
		{
		}

		public TransactionSource(string pageId, string userId)
		{
			PageId = pageId;
			UserId = userId;
		}

		public string PageId { get; set; }

		public string UserId { get; set; }
	}
}
