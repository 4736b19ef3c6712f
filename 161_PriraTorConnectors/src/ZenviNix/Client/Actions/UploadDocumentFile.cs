/*
 * Uploads a document file to the web API along with metadata that the user maps onto a set of
 * named upload fields. GetBuiltinUploadFields declares those fields, including an "Invoice Items"
 * field set whose child sets follow an "InvoiceItem" template. BrowseStaticFieldValue serves the
 * three fields flagged as custom lookups by querying the API and showing a picker.
 * UploadDocumentAsync reads the filled-in values back by the same name constants, builds a
 * DocumentPropertiesXml, and sends it with the file stream. Each method that talks to the API
 * takes its own client from the pool and disposes it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.ZenviNix.UI.BuildingSearch;
using PriraTor.ZenviNix.WebApi;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ZenviNix.Client.Actions
{
    /// <summary>
    /// Holds no per-upload state; the only instance field is the client pool, so calls share
    /// nothing but the pool.
    /// </summary>
    internal class UploadDocumentFile : IAsyncUploadDocument
    {
		/// <summary>
		/// These names serve both as the field names users see and as the switch keys when browsing
		/// and uploading, so renaming one changes which case matches. INVOICE_ITEM_DESCRIPTION has
		/// the same text as DESCRIPTION without clashing, because item fields live in their own
		/// field set and are read by a separate switch.
		/// </summary>
		private const string TITLE = "Title";
		private const string DESCRIPTION = "Description";
		private const string NOTES = "Notes";
		private const string DIVISION_ID = "Division ID";
		private const string BUILDING_NUMBER = "Building Number";
		private const string CREDITOR_ACCOUNT_CODE = "Creditor Account Code";
		private const string EMAIL_DATE_TIME = "Email Date Time";
		private const string EMAIL_RECIPIENT = "Email Recipient";
		private const string EMAIL_RECIPIENT_BCC = "Email Recipient BCC";
		private const string EMAIL_RECIPIENT_CC = "Email Recipient CC";
		private const string EMAIL_SENDER = "Email Sender";
		private const string EMAIL_SUBJECT = "Email Subject";
		private const string INVOICE_TOTAL_AMOUNT = "Invoice Total Amount";
		private const string INVOICE_DATE = "Invoice Date";
		private const string INVOICE_NUMBER = "Invoice Number";
		private const string LOT_ACCOUNT_CODE = "Lot Account Code";
		private const string CATEGORIES = "Categories";
		private const string KEYWORDS = "Keywords";
		private const string IS_INTERNAL_DOCUMENT = "Is Internal Document";
		private const string PROFILE_NAME = "Profile Name";
		private const string EXTERNAL_REFERENCE = "External Reference";
		private const string USE_LAST_EXPENSE_CODE_IF_MISSING = "Use Last Expense Code if Missing";
		private const string ALLOW_MASTER_CHART_CODE = "Allow Master Chart Code";
		private const string INVOICE_ITEMS = "Invoice Items";
		private const string INVOICE_ITEM_TEMPLATE = "InvoiceItem";
		private const string INVOICE_ITEM_ACCOUNT_CODE = "Account Code";
		private const string INVOICE_ITEM_AMOUNT = "Amount";
		private const string INVOICE_ITEM_DESCRIPTION = "Description";
		private const string BOOLEAN_FIELD_TYPE = "Boolean";
		private const string DATE_TIME_FIELD_TYPE = "DateTime";
		private const string DECIMAL_FIELD_TYPE = "Decimal";
		private const string INTEGER_FIELD_TYPE = "Integer";
		private const string STRING_FIELD_TYPE = "String";
		/// <summary>
		/// Each single-element array restricts a builtin field to one type. ALL_FIELD_TYPES is
		/// offered wherever users may add fields under names of their own.
		/// </summary>
		private static string[] BOOLEAN_FIELD_TYPES = new string[] {BOOLEAN_FIELD_TYPE};
		private static string[] DATE_TIME_FIELD_TYPES = new string[] {DATE_TIME_FIELD_TYPE};
		private static string[] DECIMAL_FIELD_TYPES = new string[] {DECIMAL_FIELD_TYPE};
		private static string[] INTEGER_FIELD_TYPES = new string[] {INTEGER_FIELD_TYPE};
		private static string[] STRING_FIELD_TYPES = new string[] {STRING_FIELD_TYPE};
		private static string[] ALL_FIELD_TYPES = new string[] {BOOLEAN_FIELD_TYPE, DATE_TIME_FIELD_TYPE, DECIMAL_FIELD_TYPE, INTEGER_FIELD_TYPE, STRING_FIELD_TYPE};
		/// <summary>
		/// Supplies a new API client per call; callers must dispose what they get.
		/// </summary>
		private readonly IApiClientPool _clientPool;

        public UploadDocumentFile(IApiClientPool client_pool)
        {
			_clientPool = client_pool;
        }

        /// <summary>
        /// Fills field_value and returns Ok when the user picks a value. It returns Cancel when the
        /// picker is dismissed or field_name is not one of the lookup fields. It returns Error when
        /// no client can be made, the Division ID is blank for a dependent lookup, or any exception
        /// is thrown.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
			// Failure returns before the try, so the finally never disposes a client that was not
			// created.
			if (!_clientPool.CreateClient(context, connection_settings, out var api_client))
			{
				return ActionResult.Error;
			}
			try
			{
				switch (field_name)
				{
					case DIVISION_ID: {
					// Task.Run moves the async call onto the thread pool, so its continuations do
					// not need the calling thread, which blocks on GetResult. GetResult rethrows
					// the original exception, not an AggregateException, and the catch below
					// handles it.
					var api_task = Task.Run(() => api_client.GetDivisions(CancellationToken.None));
					ArrayResponse<Division> arrayResponse = api_task.GetAwaiter().GetResult();
					IEnumerable<string> source2 = arrayResponse.Data.Select((Division division) => division.Name);
					// Single-select mode returns indexes into source2, which follows the order of
					// arrayResponse.Data. For names [A, B, C], picking B gives index 1, so
					// Data[1].Id is stored as text. An Ok result with no selection would make
					// First throw, and the catch turns that into Error.
					if (context.GetService<IFormTools>().ShowChooseFromListForm("Divisions", "Select a Division", source2, null, false, out IEnumerable<int> selected_items, null, context.OwnerWindowHandle) == ActionResult.Ok)
					{
						field_value = arrayResponse.Data[selected_items.First()].Id.ToString();
						return ActionResult.Ok;
					}
					break;
				}
					// A building can only be looked up within a division, so this reads the
					// Division ID already entered in the current field set. It stores the
					// building's Number, not its name.
					case BUILDING_NUMBER: {
					if (TryGetDivisionId(out string division_id))
						{
							if (BuildingSearchView.ShowDialog(context.Logger, api_client, division_id, context.OwnerWindowHandle, out var building))
							{
								field_value = building.Number;
								return ActionResult.Ok;
							}
						}
						else
						{
							return ActionResult.Error;
						}
						break;
					}
					// Categories are filtered by the entered division and sorted by category name
					// before being shown in multi-select mode.
					case CATEGORIES: {
					if (TryGetDivisionId(out string division_id))
						{
							var query_params = new QueryBuildingsParams
							{
								Filter = "divisionId eq " + division_id,
								OrderBy = "category"
							};
							var api_task = Task.Run(() => api_client.QueryDocumentCategories(query_params, CancellationToken.None));
							IEnumerable<string> source = from category in api_task.GetAwaiter().GetResult().Data select category.Category;
							if (context.GetService<IFormTools>().ShowChooseFromListForm("Document Categories", "Select a Category", source, null, true, out IEnumerable<string> selected_items2, null, context.OwnerWindowHandle) == ActionResult.Ok)
							{
								// Joins the choices with " | ". UploadDocumentAsync splits on '|'
								// and trims each part, so "Invoices | Plans" becomes ["Invoices",
								// "Plans"] again.
								field_value = string.Join(" | ", selected_items2);
								return ActionResult.Ok;
							}
						}
						else
						{
							return ActionResult.Error;
						}
						break;
					}
				}
				// Reached when a picker is dismissed or field_name has no case above.
				return ActionResult.Cancel;
			}
			catch (Exception ex)
			{
				// The full exception goes to the log, while the user sees only its message.
				context.Logger.LogWarning(ex, ex.ToString());
				context.LogUserErrorMessage(ex.Message);
				return ActionResult.Error;
			}
			finally
			{
				// Runs after every return inside the try as well as after exceptions, so the
				// client is released on each path once it was created.
				api_client.Dispose();
			}

			// This local function reads the live value of the Division ID builtin field. If it is
			// null or empty, it logs the problem, reports it to the user, and returns false so the
			// caller returns Error.
			bool TryGetDivisionId(out string division_id)
			{
				division_id = current_field_set.BuiltinFields[DIVISION_ID].Value;
				if (string.IsNullOrEmpty(division_id))
				{
					context.Logger.LogWarning(message: "A valid Division ID is required to browse Buildings");
					context.LogUserErrorMessage("A valid Division ID is required to browse Buildings");
					return false;
				}
				return true;
			}
        }

        /// <summary>
        /// Declares the upload field layout and returns Ok. Only Title and Division ID default to
        /// Always required; every other field defaults to IfDefined.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
			upload_field_set.AddField(
				name: TITLE, 
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES, 
				selected_type: STRING_FIELD_TYPE, 
				system_max_length: 0,
				user_max_length_default: 50,
				value_required_default: ValueRequiredTypes.Always);

			upload_field_set.AddField(
				name: DESCRIPTION,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 255,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: NOTES,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 1000,
				value_required_default: ValueRequiredTypes.IfDefined);

			// Integer-typed and flagged as a custom lookup, so its value comes from
			// BrowseStaticFieldValue as a division Id. The Building Number and Categories lookups
			// depend on it.
			upload_field_set.AddField(
				name: DIVISION_ID,
				default_to_static_value: false,
				static_value_default: "",
				field_types: INTEGER_FIELD_TYPES,
				selected_type: INTEGER_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 0,
				value_required_default: ValueRequiredTypes.Always,
				is_custom_lookup: true);

			upload_field_set.AddField(
				name: BUILDING_NUMBER,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 10,
				value_required_default: ValueRequiredTypes.IfDefined,
				is_custom_lookup: true);

			upload_field_set.AddField(
				name: EMAIL_DATE_TIME,
				default_to_static_value: false,
				static_value_default: "",
				field_types: DATE_TIME_FIELD_TYPES, 
				selected_type: DATE_TIME_FIELD_TYPE, 
				system_max_length: 0,
				user_max_length_default: 0,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: EMAIL_RECIPIENT,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 255,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: EMAIL_RECIPIENT_BCC,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 255,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: EMAIL_RECIPIENT_CC,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 255,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: EMAIL_SENDER,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 255,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: EMAIL_SUBJECT,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 255,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: CREDITOR_ACCOUNT_CODE,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 8,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: INVOICE_TOTAL_AMOUNT,
				default_to_static_value: false,
				static_value_default: "",
				field_types: DECIMAL_FIELD_TYPES,
				selected_type: DECIMAL_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 0,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: INVOICE_DATE,
				default_to_static_value: false,
				static_value_default: "",
				field_types: DATE_TIME_FIELD_TYPES,
				selected_type: DATE_TIME_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 0,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: INVOICE_NUMBER,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 11,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: LOT_ACCOUNT_CODE,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 8,
				value_required_default: ValueRequiredTypes.IfDefined);

			// Holds a '|'-separated list, either typed or produced by the multi-select lookup.
			upload_field_set.AddField(
				name: CATEGORIES,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 0,
				value_required_default: ValueRequiredTypes.IfDefined,
				is_custom_lookup: true);

			// Split on '|' at upload just like Categories, but it has no lookup.
			upload_field_set.AddField(
				name: KEYWORDS,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 0,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: IS_INTERNAL_DOCUMENT,
				default_to_static_value: false,
				static_value_default: "",
				field_types: BOOLEAN_FIELD_TYPES,
				selected_type: BOOLEAN_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 0,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: PROFILE_NAME,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 50,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: EXTERNAL_REFERENCE,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 0,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: USE_LAST_EXPENSE_CODE_IF_MISSING,
				default_to_static_value: false,
				static_value_default: "",
				field_types: BOOLEAN_FIELD_TYPES,
				selected_type: BOOLEAN_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 0,
				value_required_default: ValueRequiredTypes.IfDefined);

			upload_field_set.AddField(
				name: ALLOW_MASTER_CHART_CODE,
				default_to_static_value: false,
				static_value_default: "",
				field_types: BOOLEAN_FIELD_TYPES,
				selected_type: BOOLEAN_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 0,
				value_required_default: ValueRequiredTypes.IfDefined);

			// Container for invoice lines. It accepts child sets under arbitrary names, but only
			// children built from the template below become invoice items.
			var invoice_items_field_set = upload_field_set.AddFieldSet(
				name: INVOICE_ITEMS,
				field_types: ALL_FIELD_TYPES,
				allow_arbitrary_field_name_entry: true,
				value_required_default: ValueRequiredTypes.IfDefined);

			// The template disallows arbitrary field names, so each item carries only Account
			// Code, Description and Amount.
			var invoice_item_field_set = invoice_items_field_set.Templates.AddFieldSet(
				name: INVOICE_ITEM_TEMPLATE,
				field_types: ALL_FIELD_TYPES,
				allow_arbitrary_field_name_entry: false,
				value_required_default: ValueRequiredTypes.IfDefined);

			invoice_item_field_set.AddField(
				name: INVOICE_ITEM_ACCOUNT_CODE,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 8,
				value_required_default: ValueRequiredTypes.IfDefined);

			invoice_item_field_set.AddField(
				name: INVOICE_ITEM_DESCRIPTION,
				default_to_static_value: false,
				static_value_default: "",
				field_types: STRING_FIELD_TYPES,
				selected_type: STRING_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 20,
				value_required_default: ValueRequiredTypes.IfDefined);

			invoice_item_field_set.AddField(
				name: INVOICE_ITEM_AMOUNT,
				default_to_static_value: false,
				static_value_default: "",
				field_types: DECIMAL_FIELD_TYPES,
				selected_type: DECIMAL_FIELD_TYPE,
				system_max_length: 0,
				user_max_length_default: 0,
				value_required_default: ValueRequiredTypes.IfDefined);

            // Lets users add top-level fields beyond the builtin ones, using any of the five
            // types.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = ALL_FIELD_TYPES;

            return ActionResult.Ok;
        }

        /// <summary>
        /// Supplies no custom fields: it leaves custom_fields untouched and always reports Cancel.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(
			IContext context, 
			ISettings connection_settings, 
			ISettings upload_settings, 
			IFieldSet current_field_set, 
			ICustomFields custom_fields, 
			CancellationToken cancellation_token)
        {
            return Task.FromResult(ActionResult.Cancel);
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
			// There are no connection or action settings available for this Action.
			return true;
        }

        /// <summary>
        /// Builds all document properties from the field set first, then creates a client, opens
        /// the file, uploads, and records the returned document id as a reference. Failures return
        /// Error. API errors reach the user with the API's message, and any other exception gets an
        /// "Upload document file failed" prefix.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                var document_properties = new DocumentPropertiesXml();
				// Empty values are skipped so the matching property keeps its default. Builtin
				// names without a case are silently ignored.
				foreach (var field in upload_field_set.BuiltinFields)
				{
					if (string.IsNullOrEmpty(field.Value))
					{
						continue;
					}

					context.Logger.LogInformation("Setting '{FieldName}' = '{FieldValue}'", field.Name, field.Value);

					switch (field.Name)
					{
						case TITLE:
							document_properties.Title = field.Value;
							break;

						case DESCRIPTION:
							document_properties.Description = field.Value;
							break;

						case NOTES:
							document_properties.Notes = field.Value;
							break;

						case DIVISION_ID:
							// Typed fields are converted from their string values. Any exception a
							// conversion raises is caught by the outer handler before a client or
							// file is opened.
							document_properties.DivisionId = StringConverter.ConvertToInteger(field.Value);
							break;

						case BUILDING_NUMBER:
							document_properties.BuildingNumber = field.Value;
							break;

						case CREDITOR_ACCOUNT_CODE:
							document_properties.CreditorAccountCode = field.Value;
							break;

						case EMAIL_DATE_TIME:
							document_properties.EmailDateTime = StringConverter.ConvertToDate(field.Value);
							break;

						case EMAIL_RECIPIENT:
							document_properties.EmailRecipient = field.Value;
							break;

						case EMAIL_RECIPIENT_BCC:
							document_properties.EmailRecipientBCC = field.Value;
							break;

						case EMAIL_RECIPIENT_CC:
							document_properties.EmailRecipientCC = field.Value;
							break;

						case EMAIL_SENDER:
							document_properties.EmailSender = field.Value;
							break;

						case EMAIL_SUBJECT:
							document_properties.EmailSubject = field.Value;
							break;

						case INVOICE_TOTAL_AMOUNT:
							document_properties.InvoiceTotalAmount = StringConverter.ConvertToDecimal(field.Value);
							break;

						case INVOICE_DATE:
							document_properties.InvoiceDate = StringConverter.ConvertToDate(field.Value);
							break;

						case INVOICE_NUMBER:
							document_properties.InvoiceNumber = field.Value;
							break;

						case LOT_ACCOUNT_CODE:
							document_properties.LotAccountCode = field.Value;
							break;

						case CATEGORIES:
							// Splits on '|' and trims each part. For example, "A | B|C" gives
							// ["A", "B", "C"], and a value without '|' gives a one-element list.
							document_properties.Categories = (from i in field.Value.Split('|')
							select i.Trim()).ToList();
							break;

						case KEYWORDS:
							document_properties.Keywords = (from i in field.Value.Split('|')
							select i.Trim()).ToList();
							break;

						case IS_INTERNAL_DOCUMENT:
							// The "Is Internal Document" field sets the IsManagerDocument
							// property.
							document_properties.IsManagerDocument = StringConverter.ConvertToBoolean(field.Value);
							break;

						case PROFILE_NAME:
							document_properties.ProfileName = field.Value;
							break;

						case EXTERNAL_REFERENCE:
							document_properties.ExternalReference = field.Value;
							break;

						case USE_LAST_EXPENSE_CODE_IF_MISSING:
							document_properties.UseLastExpenseCodeIfMissing = StringConverter.ConvertToBoolean(field.Value);
							break;

						case ALLOW_MASTER_CHART_CODE:
							document_properties.AllowMasterChartCode = StringConverter.ConvertToBoolean(field.Value);
							break;
					}
				}

				// CustomProperties stays null when there are no custom fields. Unlike builtin
				// fields, empty custom values are copied too, and a repeated name keeps the last
				// value through the indexer.
				if (upload_field_set.CustomFields.Any())
				{
					document_properties.CustomProperties = new Dictionary<string, string>();

					foreach (var field in upload_field_set.CustomFields)
					{
						document_properties.CustomProperties[field.Name] = field.Value;
					}
				}

				// Relies on GetBuiltinUploadFields having declared this set. Marking the whole
				// container ignored drops every invoice item.
				var invoice_items_field_set = upload_field_set.FieldSets[INVOICE_ITEMS];

				if (!invoice_items_field_set.IsIgnored)
				{
					foreach (var field_set in invoice_items_field_set.FieldSets)
					{
						if (field_set.IsIgnored)
						{
							continue;
						}
						// Every non-ignored child set is logged, including ones that the template
						// check below then skips.
						context.Logger.LogInformation("Parsing field set '{SetName}'", field_set.Name);

						if (field_set.Definition.TemplateName == INVOICE_ITEM_TEMPLATE)
						{
							// The list is created lazily, so InvoiceItems stays null unless at
							// least one template-based set is present.
							if (document_properties.InvoiceItems == null)
							{
								document_properties.InvoiceItems = new List<InvoiceItem>();
							}

							// The item is added before it is filled, so a template set whose
							// fields are all empty still yields an item with default values.
							var item = new InvoiceItem();
							document_properties.InvoiceItems.Add(item);

							foreach (var field in field_set.BuiltinFields)
							{
								if (string.IsNullOrEmpty(field.Value))
								{
									continue;
								}

								context.Logger.LogInformation("Setting '{FieldName}' = '{FieldValue}'", field.Name, field.Value);

								switch (field.Name)
								{
									case INVOICE_ITEM_ACCOUNT_CODE:
										item.AccountCode = field.Value;
										break;

									case INVOICE_ITEM_AMOUNT:
										item.Amount = StringConverter.ConvertToDecimal(field.Value);
										break;

									case INVOICE_ITEM_DESCRIPTION:
										item.Description = field.Value;
										break;
								}
							}
						}
					}
				}

				// The client is created only after the properties are built, so a conversion
				// failure never creates one. A false result returns Error without a user message
				// from this method.
				if (!_clientPool.CreateClient(context, connection_settings, out var api_client))
					return ActionResult.Error;

				try
				{
				// FileShare.Read allows other readers while the file is open. The using block
				// disposes the stream before the finally disposes the client.
				using (var file_stream = new FileStream(document_path, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					try
					{
						// Sends the file and properties together, then records the returned id.
						var query_params = new AddDocumentFileParams
						{
							ValidateOnly = false
						};

						var document_id = await api_client.AddDocumentFile(query_params, file_stream, document_properties).ConfigureAwait(false);

						// The same id string fills the display, internal and barcode values under
						// the reference name "DocumentId".
						document_references.Add(
							reference_name: "DocumentId", 
							display_name: "Document ID",
							display_value: document_id.ToString(), 
							internal_value: document_id.ToString(),
							barcode_value: document_id.ToString(), 
							reference_type: DocumentReferenceTypes.Reference);
					}
					catch (ApiException ex)
					{
						// Handles only ApiException, giving the user the API's message unprefixed.
						// Other exceptions, such as a failure to open the file, fall through to
						// the outer catch. The return still runs the using disposal and the client
						// finally.
						context.Logger.LogWarning(ex, ex.ToString());
						context.LogUserErrorMessage(ex.Message);
						return ActionResult.Error;
					}
				}}
				finally {
                api_client.Dispose();}

                // Reached only when the upload succeeded and the reference was added.
                return ActionResult.Ok;
            }
            catch (Exception ex)
            {
                // Catches conversion, file and other non-API errors. The user message carries a
                // fixed prefix so it can be told apart from API-reported errors.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Upload document file failed. Exception=" + ex.Message);
                return ActionResult.Error;
            }
        }
    }
}
