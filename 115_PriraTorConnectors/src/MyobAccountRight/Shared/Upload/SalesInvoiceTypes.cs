/*
 * Names the five sales invoice types as string constants and gathers them in one list.
 */
namespace PriraTor.Connectors.MyobAccountRight.Shared.Upload
{
	abstract partial class SalesInvoiceUploadProviderBase
	{
		protected static class SalesInvoiceTypes
		{
			public const string Item         = "Item";
			public const string Miscellaneous = "Miscellaneous";
			public const string Professional  = "Professional";
			public const string Service       = "Service";
			public const string TimeBilling   = "Time Billing";
			
			/// <summary>
			/// Builds a fresh array on each read, in declaration order, so a caller that changes
			/// its copy leaves later reads unaffected.
			/// </summary>
			public static string[] All
			{
				get
				{
					return new string[] {
						SalesInvoiceTypes.Item,
						SalesInvoiceTypes.Miscellaneous,
						SalesInvoiceTypes.Professional,
						SalesInvoiceTypes.Service,
						SalesInvoiceTypes.TimeBilling
					};
				}
			}
		}
	}
}
