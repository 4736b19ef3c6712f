/*
 * The provider's side of a Transaction, copied from the module's response; PaymentProviderService
 * always sets ResponseCode to 0.
 */
using PriraTor.WebApps.Metadata;
using System;

namespace PriraTor.WebApps.Payments.Transactions
{
	public class ProviderTransaction
	{
		public string Reference { get; set; }
		public string Message { get; set; }
		public bool Success { get; set; }
		public int? ResponseCode { get; set; }
		public IMetadataCollection Data { get; set; }

		public DateTimeOffset Timestamp { get; set; }
	}
}
