/*
 * A module's reply to ProcessPayment.
 */
using PriraTor.WebApps.Metadata;
using System;

namespace PriraTor.WebApps.Payments.Operations
{
	public class ProviderResponse
	{
		public bool IsSuccess { get; set; }
		public string Reference { get; set; }
		/// <summary>
		/// Defaults to true; when a module sets it to false, the stored transaction records
		/// Charge.Zero instead of the requested charge.
		/// </summary>
		public bool IsCharge { get; set; } = true;

		public DateTimeOffset Timestamp { get; set; }

		public string Message { get; set; }

		public IMetadataCollection Data { get; set; }
	}
}
