/*
 * Display names of invoice line fields; BrowseLineItemStaticFieldValue offers a lookup dialog for
 * five of them and returns no-op for the rest.
 */
namespace PriraTor.Connectors.MyobAccountRight.Shared.Upload
{
	abstract partial class SalesInvoiceUploadProviderBase
	{
		/// <summary>
		/// Account, Date and Total share their text with PaymentFieldNames, so the browse method
		/// that is called, not the name, decides which lookup runs.
		/// </summary>
		protected static class LineFieldNames
		{
			public const string Account             = "Account";
			public const string Activity            = "Activity";
			public const string Date                = "Date";
			public const string Description         = "Description";
			public const string DiscountPercent     = "Discount Percent";
			public const string Hours               = "Hours";
			public const string InventoryItem       = "Inventory Item";
			public const string Job                 = "Job";
			public const string Rate                = "Rate";
			public const string ShipQuantity        = "Ship Quantity";
			public const string TaxCode             = "Tax Code";
			public const string Total               = "Total";
			public const string UnitPrice           = "Unit Price";
			public const string Units               = "Units";
		}
	}
}
