/*
 * Holds the shared pieces of the purchase invoice upload. These are the field and template names
 * expected in the uploaded field sets, the custom field type names grouped into arrays, a mapping
 * from attachment type names, and the calculation that spreads an invoice amount across the
 * vendor's default 1099 box numbers. Template names here are what ReadAsObjectCollection compares
 * with each field set's template.
 */
using Blackbaud.SkyApi.AccountsPayable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Blackbaud.SkyApi.AccountsPayable.AttachmentType;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;

namespace PriraTor.Connectors.FinancialEdgeNxt.Shared.Actions
{
	internal class PurchaseInvoiceUploadSharedBase
	{
		/// <summary>
		/// The arrays refer to constants declared further down, which is fine because constants are
		/// fixed at compile time. ALL_FIELD_TYPES lists all six types, and each single-item array
		/// holds one of them.
		/// </summary>
		protected readonly string[] ALL_FIELD_TYPES = new[]
{
			STRING,
			BOOLEAN,
			CURRENCY,
			DATE,
			DECIMAL,
			INTEGER
		};
		protected readonly string[] BOOLEAN_FIELD_TYPES = new[]
		{
			BOOLEAN
		};
		protected readonly string[] CURRENCY_FIELD_TYPES = new[]
		{
			CURRENCY
		};
		protected readonly string[] DATE_FIELD_TYPES = new[]
		{
			DATE
		};
		protected readonly string[] DECIMAL_FIELD_TYPES = new[]
		{
			DECIMAL
		};
		protected readonly string[] INTEGER_FIELD_TYPES = new[]
		{
			INTEGER
		};
		protected readonly string[] STRING_FIELD_TYPES = new[]
		{
			STRING
		};
		protected const string BOOLEAN = "Boolean";
		protected const string CURRENCY = "Currency";
		protected const string DECIMAL = "Decimal";
		protected const string STRING = "String";
		protected const string DATE = "Date";
		protected const string INTEGER = "Integer";
		protected const string LINK_ATTACHMENT_TYPE = "Link";
		protected const string PHYSICAL_ATTACHMENT_TYPE = "Physical";

		/// <summary>
		/// Matching is exact and case-sensitive; any name other than "Link" or "Physical",
		/// including null, throws ArgumentException.
		/// </summary>
		protected Blackbaud.SkyApi.AccountsPayable.AttachmentType AttachmentTypeFromName(string name)
		{
			switch (name)
			{
				case LINK_ATTACHMENT_TYPE:
					return Link;
				case PHYSICAL_ATTACHMENT_TYPE:
					return Physical;
				default:
					throw new ArgumentException($"Attachment type '{name}' is not valid.", nameof(name));
			}
		}

		/// <summary>
		/// Fetches the vendor's 1099 information and turns each default box number into an
		/// InvoiceBoxNumber carrying a share of invoice_amount in the list's order.
		/// </summary>
		protected async Task<IEnumerable<InvoiceBoxNumber>> GetVendorDefaultBoxNumbersAndDistributeInvoiceAmount(ILogger logger, AccountsPayableClient client, int vendor_id, double invoice_amount)
		{
			logger.LogInformation("Getting vendor default box numbers");

			var vendor_1099_information = await client.Get1099InfoSingleVendorAsync(vendor_id).ConfigureAwait(false);
			// A null or empty default list returns null rather than an empty list, so callers must
			// check for null.
			if (vendor_1099_information.DefaultBoxNumbers?.Any() == true)
			{
				List<InvoiceBoxNumber> r = new();
				// A missing Percent counts as 0. The sum is compared for exact equality with 100,
				// so the last box gets the remainder only when the percentages total exactly 100.
				var default_box_numbers_sum_to_100 = vendor_1099_information.DefaultBoxNumbers.Sum(b => b.Percent.GetValueOrDefault()) == 100;
				var remaining_amount = invoice_amount;
				for (var i = 0; i < vendor_1099_information.DefaultBoxNumbers.Count; i++)
				{
					var b = vendor_1099_information.DefaultBoxNumbers[i];

					// Each box gets its percent of the invoice rounded to 2 places, except that
					// the last box takes whatever is left when the percents sum to 100. For
					// example, 100.00 split 33.33/33.33/33.34 gives 33.33, 33.33 and then the
					// remaining 33.34, so rounding residue lands in the last box. When the
					// percents sum to 90, the boxes for 10.00 at 50 and 40 are 5.00 and 4.00, and
					// 1.00 stays unassigned.
					double amount = i == (vendor_1099_information.DefaultBoxNumbers.Count - 1) && default_box_numbers_sum_to_100
					? remaining_amount
					: Math.Round(invoice_amount * (b.Percent.GetValueOrDefault() / 100), 2);

					logger.LogInformation($"Adding vendor default box number: Number='{b.Number}', State={b.State}, CalculatedAmount={amount}");

					r.Add(new InvoiceBoxNumber()
					{
						Number = b.Number,
						State = b.State,
						Amount = amount,
					});

					// Rounded amounts are subtracted, so the remainder taken by the last box
					// absorbs every earlier rounding difference; the remainder itself is not
					// rounded again.
					remaining_amount -= amount;
				}

				return r;
			}

			return null;
		}

		/// <summary>
		/// These nested classes hold the field names looked up inside each kind of uploaded field
		/// set, so the strings must match the templates exactly.
		/// </summary>
		protected static class AttachmentFields
		{
			public const string Name = "Name";
			public const string Type = "Type";
			public const string MediaType = "Media Type";
			public const string Url = "Link URL";
		}

		protected static class CustomFieldFields
		{
			public const string COMMENTS = "Comments";
			public const string DATE = "Date";
			public const string FIELD_NAME = "Field Name";
			public const string VALUE = "Value";
		}

		protected static class DistributionFields
		{
			public const string AccountNumber = "Account Number";
			public const string Description = "Description";
			public const string Amount = "Amount";
			public const string TypeCode = "Type Code";
			public const string SPLITS = "Splits";
			public const string CUSTOM_FIELDS = "Custom Fields";
		}

		protected static class DistributionSplitFields
		{
			public const string AccountClass = "Account Class";
			public const string Amount = "Amount";
			public const string Percent = "Percent";
			public const string ProjectId = "Project Id";
			public const string TRANSACTION_CODE_VALUES = "Transaction Code Values";
		}

		protected static class Form1099BoxNumberFields
		{
			public const string Number = "Number";
			public const string State = "State";
			public const string Amount = "Amount";
		}

		protected static class HeaderFields
		{
			public const string Amount = "Amount";
			public const string ApprovalStatus = "Approval Status";
			public const string CUSTOM_FIELDS = "Custom Fields";
			public const string Description = "Description";
			public const string DISTRIBUTIONS = "Distributions";
			public const string DueDate = "Due Date";
			public const string Form1099BoxNumbers = "Form 1099 Box Numbers";
			public const string InvoiceId = "Invoice Id";
			public const string InvoiceDate = "Invoice Date";
			public const string InvoiceNumber = "Invoice Number";
			public const string Payment = "Payment";
			public const string PostDate = "Post Date";
			public const string PostStatus = "Post Status";
			public const string TaxEntityId = "Tax Entity Id";
			public const string VendorId = "Vendor Id";
			public const string UseDefaultBoxNumbers = "Use Default Box Numbers";
		}

		protected static class PaymentFields
		{
			public const string RemitTo = "Remit To";
			public const string PaymentMethod = "Payment Method";
			public const string PaidFrom = "Paid From";
			public const string HoldPayment = "Hold Payment";
			public const string CreateSeparatePayment = "Create Separate Payment";
		}

		/// <summary>
		/// These values are compared with each field set's Definition.TemplateName when child
		/// collections are read, and non-matching children are skipped with a warning.
		/// </summary>
		protected static class TemplateNames
		{
			public const string CUSTOM_FIELD = "Custom Field";
			public const string DISTRIBUTION = "Distribution";
			public const string SPLIT = "Split";
			public const string TRANSACTION_CODE_VALUE = "Transaction Code Value";
			public const string Form1099BoxNumbers = "Form 1099 Box Numbers";
		}

		protected static class TransactionCodeValueFields
		{
			public const string NAME = "Name";
			public const string VALUE = "Value";
		}
	}
}
