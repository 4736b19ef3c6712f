/*
 * Display names of invoice payment fields; only Account gets a lookup, in
 * BrowsePaymentStaticFieldValue, which compares against it with ordinary string equality.
 */
namespace PriraTor.Connectors.MyobAccountRight.Shared.Upload
{
	abstract partial class SalesInvoiceUploadProviderBase
	{
		protected static class PaymentFieldNames
		{
			public const string DepositTo           = "Deposit To";
			public const string Account             = "Account";
			public const string Date                = "Date";
			public const string Method              = "Method";
			public const string Total               = "Total";
			public const string Memo                = "Memo";
		}
	}
}
