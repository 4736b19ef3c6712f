/*
 * Exposes purchase invoice search to the connector SDK. It publishes one search type built from
 * seven equals-only field definitions, and turns an incoming query into a search expression using
 * those same definitions. That expression goes to the financials client, which returns invoice
 * details; these become search nodes. The nested Properties keys link the columns declared by
 * MakeSearchNodeProperties to the per-invoice values looked up by GetPropertyValue, so both
 * switches must cover the same keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.Connectors.VelviNix.Financials.Localisation;

namespace PriraTor.Connectors.VelviNix.Financials.Actions
{
	internal class SearchPurchaseInvoices : ISearchHandler<PurchaseInvoiceSearchFields, IPurchaseInvoiceDetails>
	{
		/// <summary>
		/// Property keys for node columns. They are separate from the search field ids below, so
		/// the search id "DocumentRegister" and the column key "DocumentRegisterName" do not have
		/// to match.
		/// </summary>
		private class Properties
		{
			public const string AMOUNT = "Amount";
			public const string CANCEL = "Cancel";
			public const string COMMENT = "Comment";
			public const string CURRENCY_CODE = "CurrencyCode";
			public const string DOCUMENT_DATE = "DocumentDate";
			public const string DOCUMENT_REFERENCE = "DocumentReference";
			public const string DOCUMENT_REFERENCE_NUMBER = "DocumentReferenceNumber";
			public const string DOCUMENT_REGISTER_NAME = "DocumentRegisterName";
			public const string DOCUMENT_STATUS = "DocumentStatus";
			public const string FOREIGN_AMOUNT = "ForeignAmount";
			public const string POSTING_DATE = "PostingDate";
			public const string POSTING_TIME = "PostingTime";
			public const string UNIQUE_NUMBER = "UniqueNumber";
			public const string UNITS = "Units";

			/// <summary>
			/// Whitelist of column keys. It supplies every column when the caller asks for none,
			/// and it filters caller-supplied names. A key added here also needs a case in
			/// MakeSearchNodeProperties and in GetPropertyValue, otherwise it yields no column or
			/// only null values.
			/// </summary>
			public static readonly HashSet<string> ALL = new HashSet<string>
			{
				AMOUNT,
				CANCEL,
				COMMENT,
				CURRENCY_CODE,
				DOCUMENT_DATE,
				DOCUMENT_REFERENCE,
				DOCUMENT_REFERENCE_NUMBER,
				DOCUMENT_REGISTER_NAME,
				DOCUMENT_STATUS,
				FOREIGN_AMOUNT,
				POSTING_DATE,
				POSTING_TIME,
				UNIQUE_NUMBER,
				UNITS
			};
		}
		
		/// <summary>
		/// Serves two purposes: GetSearchTypesAsync advertises these fields and LoadSearchParams
		/// parses queries against them, so the ids a caller sees are the ids the parser accepts.
		/// The optional fifth constructor argument is passed on as the field's default value.
		/// </summary>
		private readonly IReadOnlyList<SearchFieldDefinition<PurchaseInvoiceSearchFields>> _searchFieldDefinitions =
		[
			new SearchFieldDefinition<PurchaseInvoiceSearchFields>(
				"DocumentReference",
				"Document Reference",
				SearchFieldOperators.EqualsOnly,
				PurchaseInvoiceSearchFields.DOCUMENT_REFERENCE
			), 
			new SearchFieldDefinition<PurchaseInvoiceSearchFields>(
				"DocumentRegister",
				"Document Register",
				SearchFieldOperators.EqualsOnly,
				PurchaseInvoiceSearchFields.DOCUMENT_REGISTER_NAME,
				"APINV"
			),
			new SearchFieldDefinition<PurchaseInvoiceSearchFields>(
				"SupplierAccountNumber",
				"Supplier Account Number",
				SearchFieldOperators.EqualsOnly,
				PurchaseInvoiceSearchFields.SUPPLIER_ACCOUNT_NUMBER
			),
			new SearchFieldDefinition<PurchaseInvoiceSearchFields>(
				"SupplierLedgerName",
				"Supplier Ledger Name",
				SearchFieldOperators.EqualsOnly,
				PurchaseInvoiceSearchFields.SUPPLIER_LEDGER_NAME,
				"CAUAP"
			),
			new SearchFieldDefinition<PurchaseInvoiceSearchFields>(
				"InvoiceAmount",
				"Invoice Amount",
				SearchFieldOperators.EqualsOnly,
				PurchaseInvoiceSearchFields.INVOICE_AMOUNT
			),
			new SearchFieldDefinition<PurchaseInvoiceSearchFields>(
				"DocumentStatus",
				"Document Status",
				SearchFieldOperators.EqualsOnly,
				PurchaseInvoiceSearchFields.DOCUMENT_STATUS
			),
			new SearchFieldDefinition<PurchaseInvoiceSearchFields>(
				"DocumentDate",
				"Document Date",
				SearchFieldOperators.EqualsOnly,
				PurchaseInvoiceSearchFields.DOCUMENT_DATE
			)
		];
		
		/// <summary>
		/// This search needs no connector settings, so nothing is registered.
		/// </summary>
		public void AddSettingsDefinitions(ISettings setting_definitions) { }

		public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, LocalisationHelper localisation,
			CancellationToken cancellation_token)
		{
			// Only one search type is returned, and every definition in _searchFieldDefinitions
			// becomes one of its fields.
			var result = new SearchType("PurchaseInvoices", "Purchase Invoices");
			
			foreach (var field in _searchFieldDefinitions)
				result.Fields.Add(new SearchField(field.Id, field.DisplayName, field.Operators, field.DefaultValue));
			
			// No I/O happens here, so the result is wrapped in a completed task and always reports
			// success.
			return Task.FromResult(new GetSearchTypesResult(
				StatusCodes.Success,
				[result]
			));
		}

		public ISearchElement<PurchaseInvoiceSearchFields> LoadSearchParams(ISettings settings, LocalisationHelper localisation,
			SearchQuery search_query)
		{
			// Uses the same definition list that was advertised, so a query built from
			// GetSearchTypesAsync output maps back to PurchaseInvoiceSearchFields values.
			return search_query.ToSearchExpression(_searchFieldDefinitions);
		}
		
		/// <summary>
		/// No paging or other request options are read from settings; defaults are always used.
		/// </summary>
		public RequestOptions LoadRequestOptions(ISettings setting) => new();
		
		public IApiCollection<IPurchaseInvoiceDetails> ExecuteSearchAsync(IContext context, IFinancialsClient client,
			ISearchElement<PurchaseInvoiceSearchFields> search_expression, RequestOptions request_options)
		{
			context.Logger.LogInformation("Searching purchase invoices list");

			// The client's collection is returned as is. The log line is written once per call,
			// before the client is invoked.
			return client.SearchPurchaseInvoiceListAsync(search_expression, request_options);
		}
		
		public IEnumerable<ISearchNode> MakeSearchNodes(IEnumerable<IPurchaseInvoiceDetails> selected_items, IEnumerable<NodeProperty>? properties)
		{
			var nodes = new SearchNodeList();
			
			foreach (var item in selected_items)
			{
				// Both Id and Name come from UniqueNumber; for example, UniqueNumber 1042 gives Id
				// "1042" and Name "Purchase Invoice 1042". Properties stays null when no
				// properties are passed. ToDictionary throws if two properties share an Id.
				var node = new SearchNode
				{
					Id = $"{item.UniqueNumber}",
					Name = $"Purchase Invoice {item.UniqueNumber}",
					Properties = properties?.ToDictionary(x => x.Id, x => GetPropertyValue(item, x.Id))
				};
				
				nodes.Add(node);
			}
			
			return nodes;
		}

		public IEnumerable<NodeProperty> MakeSearchNodeProperties(IEnumerable<string>? display_fields,
			LocalisationHelper localisation)
		{
			var properties = new List<NodeProperty>();

			var filtered_display_fields = new List<string>();
			
			// A null or empty request selects all fourteen keys in ALL.
			if (display_fields == null || !display_fields.Any())
			{
				filtered_display_fields.AddRange(Properties.ALL);
			}
			else
			{
				// Names not in ALL are dropped without error, and the caller's order and any
				// repeats are kept; for example, ["Units", "Foo", "Amount"] becomes ["Units",
				// "Amount"].
				filtered_display_fields.AddRange(display_fields.Where(x => Properties.ALL.Contains(x)));
			}
			
			foreach (var field in filtered_display_fields)
			{
				// Every column is declared as Text, including amounts, dates and counts, because
				// GetPropertyValue returns all values as strings.
				switch (field)
				{
					case Properties.AMOUNT:
						properties.Add(new NodeProperty(Properties.AMOUNT, "Amount", NodePropertyTypes.Text));
						break;
					case Properties.CANCEL:
						properties.Add(new NodeProperty(Properties.CANCEL, "Cancel", NodePropertyTypes.Text));
						break;
					case Properties.COMMENT:
						properties.Add(new NodeProperty(Properties.COMMENT, "Comment", NodePropertyTypes.Text));
						break;
					case Properties.CURRENCY_CODE:
						properties.Add(new NodeProperty(Properties.CURRENCY_CODE, "Currency Code", NodePropertyTypes.Text));
						break;
					case Properties.DOCUMENT_DATE:
						properties.Add(new NodeProperty(Properties.DOCUMENT_DATE, "Document Date", NodePropertyTypes.Text));
						break;
					case Properties.DOCUMENT_REFERENCE:
						properties.Add(new NodeProperty(Properties.DOCUMENT_REFERENCE, "Document Reference", NodePropertyTypes.Text));
						break;
					case Properties.DOCUMENT_REFERENCE_NUMBER:
						properties.Add(new NodeProperty(Properties.DOCUMENT_REFERENCE_NUMBER, "Document ReferenceNumber", NodePropertyTypes.Text));
						break;
					case Properties.DOCUMENT_REGISTER_NAME:
						properties.Add(new NodeProperty(Properties.DOCUMENT_REGISTER_NAME, "Document RegisterName", NodePropertyTypes.Text));
						break;
					case Properties.DOCUMENT_STATUS:
						properties.Add(new NodeProperty(Properties.DOCUMENT_STATUS, "Document Status", NodePropertyTypes.Text));
						break;
					case Properties.FOREIGN_AMOUNT:
						properties.Add(new NodeProperty(Properties.FOREIGN_AMOUNT, "Foreign Amount", NodePropertyTypes.Text));
						break;
					case Properties.POSTING_DATE:
						properties.Add(new NodeProperty(Properties.POSTING_DATE, "Posting Date", NodePropertyTypes.Text));
						break;
					case Properties.POSTING_TIME:
						properties.Add(new NodeProperty(Properties.POSTING_TIME, "Posting Time", NodePropertyTypes.Text));
						break;
					case Properties.UNIQUE_NUMBER:
						properties.Add(new NodeProperty(Properties.UNIQUE_NUMBER, "Unique Number", NodePropertyTypes.Text));
						break;
					case Properties.UNITS:
						properties.Add(new NodeProperty(Properties.UNITS, "Units", NodePropertyTypes.Text));
						break;
				}
			}

			return properties;
		}

		/// <summary>
		/// Maps a column key to a string value. Numeric and other non-string members are formatted
		/// through string interpolation, which uses the current culture. String members are
		/// returned unchanged. Any key outside Properties returns null, so callers get a null cell
		/// rather than an exception.
		/// </summary>
		internal static string? GetPropertyValue(IPurchaseInvoiceDetails chart_item, string property_name)
		{
			return property_name switch
			{
				Properties.AMOUNT => $"{chart_item.Amount}",
				Properties.CANCEL => chart_item.Cancel,
				Properties.COMMENT => chart_item.Comment,
				Properties.CURRENCY_CODE => chart_item.CurrencyCode,
				Properties.DOCUMENT_DATE => chart_item.DocumentDate,
				Properties.DOCUMENT_REFERENCE => chart_item.DocumentReference,
				Properties.DOCUMENT_REFERENCE_NUMBER => chart_item.DocumentReferenceNumber,
				Properties.DOCUMENT_REGISTER_NAME => chart_item.DocumentRegisterName,
				Properties.DOCUMENT_STATUS => chart_item.DocumentStatus,
				Properties.FOREIGN_AMOUNT => $"{chart_item.ForeignAmount}",
				Properties.POSTING_DATE => chart_item.PostingDate,
				Properties.POSTING_TIME => $"{chart_item.PostingTime}",
				Properties.UNIQUE_NUMBER => $"{chart_item.UniqueNumber}",
				Properties.UNITS => $"{chart_item.Units}",
				_ => null
			};
		}
	}
}
