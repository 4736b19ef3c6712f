/*
 * Holds the exact display names of invoice header fields as string constants in a nested class of
 * the upload provider, so derived providers and the browse helper share one spelling.
 * BrowseHeaderStaticFieldValue switches on five of these values (Category, Customer, Sales Order,
 * Sales Person, Freight Tax Code) to pick a lookup dialog, and every other name falls through to
 * its no-op result.
 */
namespace PriraTor.Connectors.MyobAccountRight.Shared.Upload
{
	abstract partial class SalesInvoiceUploadProviderBase
	{
		/// <summary>
		/// Protected and nested, so only the provider base and its subclasses can reach these
		/// names. Switch matching is ordinal and case-sensitive, so changing a value's spelling or
		/// spacing stops it matching field names supplied in the old form.
		/// </summary>
		protected static class HeaderFieldNames
		{
			public const string InvoiceNumber                    = "Invoice Number";
			public const string InvoiceDate                      = "Invoice Date";
			public const string CustomerPurchaseOrderNumber      = "Customer Purchase Order Number";
			public const string Customer                         = "Customer";
			public const string PromisedDate                     = "Promised Date";
			public const string ShipToAddress                    = "Ship To Address";
			public const string IsTaxInclusive                   = "Is Tax Inclusive";
			public const string NetTotal                         = "Net Total";
			public const string FreightTotal                     = "Freight Total";
			public const string FreightTaxCode                   = "Freight Tax Code";
			public const string TaxTotal                         = "Tax Total";
			public const string GrossTotal                       = "Gross Total";
			public const string Category                         = "Category";
			public const string SalesPerson                      = "Sales Person";
			public const string Comments                         = "Comments";
			public const string ShippingMethod                   = "Shipping Method";
			public const string JournalMemo                      = "Journal Memo";
			public const string ReferralSource                   = "Referral Source";
			public const string InvoiceDeliveryStatus            = "Invoice Delivery Status";
			public const string SalesOrder                       = "Sales Order";
			public const string MonthlyChargeForLatePayment      = "Monthly Charge For Late Payment";
			public const string BalanceDueDate                   = "Balance Due Date";
			public const string DiscountDate                     = "Discount Date";
			public const string DiscountForEarlyPayment          = "Discount For Early Payment";
			public const string PaymentIsDue                     = "Payment Is Due";
		}
	}
}
