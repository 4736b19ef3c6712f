/*
 * Supplier validation action. It registers the text settings a user fills in, then builds
 * SupplierSearchOptions from their saved values by resolving placeholders against the current
 * context. Finally it maps those options to a search element and asks the financials client for a
 * paged supplier list. Reading the settings relies on the keys the definitions register, and the
 * search takes the options built from those settings, so definitions come first, the settings read
 * second and the search last.
 */
using System;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Financials.Common;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions
{
	internal class ValidateSupplier : IValidateHandler<SupplierSearchOptions, IChartAccountDetails>
	{
		/// <summary>
		/// A single mapper per action instance, reused for every search.
		/// </summary>
		private readonly SupplierSearchMapper _supplierSearchMapper = new();

		#region IValidateHandler<SupplierSearchOptions>

		/// <summary>
		/// Each key is used twice, as the setting name when defining and as the lookup key when
		/// reading, so renaming a constant changes both sides together.
		/// </summary>
		private const string FILTER_EXPRESSION = "FilterExpression";
		private const string CHART_TYPE = "ChartType";
		private const string CHART_NAME = "ChartName";
		private const string BANK_ACCOUNT_NUMBER = "BankAccountNumber";
		private const string BUSINESS_REGISTRATION_NUMBER = "BusinessRegistrationNumber";
		private const string BUSINESS_REGISTRATION_NUMBER_2 = "BusinessRegistrationNumber2";
		private const string POST_CODE = "PostCode";
		private const string SUPPLIER_NAME = "SupplierName";
		private const string SUPPLIER_ACCOUNT_NUMBER = "SupplierAccountNumber";

		/// <summary>
		/// Chart type and chart name are the only settings with non-empty defaults, AP and CAUAP,
		/// and every other filter starts blank.
		/// </summary>
		public void AddSettingsDefinitions(ISettings setting_definitions)
		{
			setting_definitions.AddTextSetting(FILTER_EXPRESSION, "Filter Expression", "The filter expression to use for the search", ConnectorTextBoxValidations.None, "");
			setting_definitions.AddTextSetting(CHART_TYPE, "Chart Type", "The chart type to search.", ConnectorTextBoxValidations.None, "AP");
			setting_definitions.AddTextSetting(CHART_NAME, "Chart Name", "The chart name to search.", ConnectorTextBoxValidations.None, "CAUAP");
			setting_definitions.AddTextSetting(BANK_ACCOUNT_NUMBER, "Bank Account Number", "The bank account number to search for.", ConnectorTextBoxValidations.None, "");
			setting_definitions.AddTextSetting(BUSINESS_REGISTRATION_NUMBER, "Business Registration Number", "The business registration number to search for. Also known as ABN in AU region, GST Business Number in NZ region, and VAT No in UK region", ConnectorTextBoxValidations.None, "");
			setting_definitions.AddTextSetting(BUSINESS_REGISTRATION_NUMBER_2, "Business Registration Number 2", "The NZ Business Number to search for. Only applies to NZ region.", ConnectorTextBoxValidations.None, "");
			setting_definitions.AddTextSetting(POST_CODE, "Post Code", "The post code to search.", ConnectorTextBoxValidations.None, string.Empty);
			setting_definitions.AddTextSetting(SUPPLIER_NAME, "Supplier Name", "The supplier name to search for.", ConnectorTextBoxValidations.None, "");
			setting_definitions.AddTextSetting(SUPPLIER_ACCOUNT_NUMBER, "Supplier Account Number", "The supplier account number to search for.", ConnectorTextBoxValidations.None, "");
		}

		/// <summary>
		/// Every value passes through ReplacePlaceholders, so a setting may hold placeholders that
		/// are filled from the context at validation time.
		/// </summary>
		public SupplierSearchOptions GetSearchParamsFromSettings(IContext context, ISettings validation_settings)
		{
			return new SupplierSearchOptions
			{
				FilterExpression = context.ReplacePlaceholders(validation_settings[FILTER_EXPRESSION].Value),
				BusinessRegistrationNumber = context.ReplacePlaceholders(validation_settings[BUSINESS_REGISTRATION_NUMBER].Value),
				BusinessRegistrationNumber2 = context.ReplacePlaceholders(validation_settings[BUSINESS_REGISTRATION_NUMBER_2].Value),
				BankAccountNumber = context.ReplacePlaceholders(validation_settings[BANK_ACCOUNT_NUMBER].Value),
				ChartName = context.ReplacePlaceholders(validation_settings[CHART_NAME].Value),
				ChartType = context.ReplacePlaceholders(validation_settings[CHART_TYPE].Value),
				PostCode = context.ReplacePlaceholders(validation_settings[POST_CODE].Value),
				SupplierName = context.ReplacePlaceholders(validation_settings[SUPPLIER_NAME].Value),
				SupplierAccountNumber = context.ReplacePlaceholders(validation_settings[SUPPLIER_ACCOUNT_NUMBER].Value),
			};
		}

		/// <summary>
		/// Returns the client's collection without awaiting it, and page_size is passed on through
		/// RequestOptions.
		/// </summary>
		public IApiCollection<IChartAccountDetails> ExecuteSearchAsync(IContext context, IFinancialsClient client, SupplierSearchOptions search_params, int page_size)
		{
			context.Logger.LogInformation("Searching suppliers list");
			// The mapper turns the flat options into the client's search element over supplier
			// fields.
			ISearchElement<SupplierSearchFields> search_element = _supplierSearchMapper.Map(search_params);
			RequestOptions request_options = new(page_size);

			return client.SearchSupplierListAsync(search_element, request_options);
		}

		#endregion
	}
}
