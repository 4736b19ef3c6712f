/*
 * Record of a charge: Timestamp comes from the provider's response, and Charge is zero when the
 * provider reported no charge.
 */
using System;

namespace PriraTor.WebApps.Payments.Transactions
{
	public class Transaction
	{
		public Guid Id { get; set; }
		public Guid InstanceId { get; set; }
		public Charge Charge { get; set; }
		public DateTimeOffset Timestamp { get; set; }
		public TransactionSource Source { get; set; }

		public ProviderTransaction Response { get; set; }
	}
}
