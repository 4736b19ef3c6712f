/*
 * Uploads a document to the TalnoRel service as a job expense invoice. GetBuiltinUploadFields
 * declares a fixed set of text fields. BrowseStaticFieldValue lets the user pick an attachment
 * type, invoice status or approval status from a list. UploadDocumentAsync reads the filled fields
 * into an options object, uploads the file as an attachment, and then creates the invoice with the
 * attachment id it gets back. Any exception during the upload is logged, shown to the user and
 * returned as ActionResult.Error.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.TalnoRel.Client.Actions;
using System.Linq;
using PriraTor.Connectors.Sdk.Client.Actions.ConnectorUI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TalnoRel.Client.Actions
{
	/// <summary>
	/// Holds no per-upload state beyond the connector, so each call builds its own client.
	/// </summary>
	internal class UploadJobExpenseInvoice : IAsyncUploadDocument
	{
		/// <summary>
		/// These field names are used by GetBuiltinUploadFields, BrowseStaticFieldValue and
		/// ParseCreateInvoiceOptions. A name changed in one place must still match the switch
		/// cases, because the parser silently ignores names it does not know.
		/// </summary>
		private const string INVOICENUMBER = "INVOICENUMBER";
		private const string DESCRIPTION = "DESCRIPTION";
		private const string JOBID = "JOBID";
		private const string ASSIGNEDTOID = "ASSIGNEDTOID";
		private const string JOBEXPENSEINVOICESTATUS = "JOBEXPENSEINVOICESTATUS";
		private const string JOBEXPENSEINVOICETYPE = "JOBEXPENSEINVOICETYPE";
		private const string AMOUNT = "AMOUNT";
		private const string INCURREDDATE = "INCURREDDATE";
		private const string DUEDATE = "DUEDATE";
		private const string NOTAX = "NOTAX";
		private const string ATTACHMENTTYPE = "ATTACHMENTTYPE";
		private const string ACCOUNTNUMBER = "ACCOUNTNUMBER";
		private const string APPROVAL_STATUS = "APPROVALSTATUS";
		private const string STRING_FIELD_TYPE = "String";
		private readonly Connector _connector;
		/// <summary>
		/// The only type offered for every field, so every value arrives as text and
		/// ParseCreateInvoiceOptions converts amounts, dates and NOTAX itself.
		/// </summary>
		private readonly string[] FIELD_TYPES = new[]
		{
			STRING_FIELD_TYPE
		};


		public UploadJobExpenseInvoice(Connector connector)
		{
			// Fails at construction, so later methods can use _connector without a null check.
			_connector = connector ?? throw new ArgumentNullException(nameof(connector));
		}

		/// <summary>
		/// Declares no upload settings and returns true without touching setting_definitions.
		/// </summary>
		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			return true;
		}

		public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings,
			ISettings upload_settings, IFieldSetDefinition upload_field_set)
		{
			// Eleven fields are declared Required, and two, ACCOUNTNUMBER and APPROVALSTATUS, are
			// NotRequired.
			upload_field_set.AddField(INVOICENUMBER, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
				ValueRequiredTypes.Required);
			upload_field_set.AddField(DESCRIPTION, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
				ValueRequiredTypes.Required);
			upload_field_set.AddField(JOBID, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
			upload_field_set.AddField(ASSIGNEDTOID, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
				ValueRequiredTypes.Required);
			upload_field_set.AddField(JOBEXPENSEINVOICESTATUS, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
				ValueRequiredTypes.Required, true);
			upload_field_set.AddField(JOBEXPENSEINVOICETYPE, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
				ValueRequiredTypes.Required);
			upload_field_set.AddField(AMOUNT, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
			upload_field_set.AddField(INCURREDDATE, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
				ValueRequiredTypes.Required);
			upload_field_set.AddField(DUEDATE, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
			upload_field_set.AddField(NOTAX, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);
			upload_field_set.AddField(ATTACHMENTTYPE, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
				ValueRequiredTypes.Required, true);
			upload_field_set.AddField(ACCOUNTNUMBER, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
				ValueRequiredTypes.NotRequired, true);
			upload_field_set.AddField(APPROVAL_STATUS, string.Empty, false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
				ValueRequiredTypes.NotRequired, true);
			// Turns off arbitrary field-name entry and offers only the single String type, which
			// keeps the set to the names declared above that the parser's switch matches.
			upload_field_set.AvailableFieldTypes = FIELD_TYPES;
			upload_field_set.AllowArbitraryFieldNameEntry = false;

			return ActionResult.Success;
		}

		public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings,
			ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields,
			CancellationToken cancellation_token)
		{
			// Offers no custom fields: returns an already completed task holding Cancelled,
			// without touching custom_fields or the field set.
			return Task.FromResult(ActionResult.Cancelled);
		}

		/// <summary>
		/// Handles browsing for three fields. Any other field name, or a list form that does not
		/// return Success, falls through to Cancelled and leaves field_value as it was.
		/// </summary>
		public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
		{
			// The client is created before the switch, so it is built for every field, although
			// only ATTACHMENTTYPE queries the server.
			var prime_client = _connector.CreatePrimeClient(context, connection_settings);
			var form_tools = context.GetService<IFormTools>();

			switch (field_name)
			{
				case ATTACHMENTTYPE:
				{
					// This method is synchronous, so it blocks on the async attachment-type stream
					// to collect the full list, then offers each type's label. The default token
					// means the fetch cannot be cancelled.
					var attachment_types = prime_client.GetAttachmentTypes(default).ToListAsync(default).GetAwaiter().GetResult().Select(x => x.Attributes.Label).ToArray();
					var preselected_attachment_types = new[] { "Invoice" };

					if(form_tools.ShowChooseFromListForm("Attachment Types", "", attachment_types, preselected_attachment_types, false, out var selected_attachment_types, owner_handle: context.OwnerWindowHandle) == ActionResult.Success)
					{
						// allow_multiselect is false, so First() takes the single chosen entry.
						field_value = selected_attachment_types.First();
						return ActionResult.Success;
					}
					break;
				}
				case JOBEXPENSEINVOICESTATUS:
				{
					// A fixed status list with New preselected; no server call is made for this
					// field.
					var invoice_statuses = new[] { "Approved", "Cancelled", "New", "Paid", "Sent" };
					var preselected_invoice_statuses = new[] { "New" };
					
					if(form_tools.ShowChooseFromListForm("Invoice Status", "", invoice_statuses, preselected_invoice_statuses, false, out var selected_invoice_statuses, owner_handle: context.OwnerWindowHandle) == ActionResult.Success)
					{
						field_value = selected_invoice_statuses.First();
						return ActionResult.Success;
					}
					break;
				}
				case APPROVAL_STATUS:
				{
					var preselected_approval_statuses = new[] { "Pending" };
					// Choices come from ApprovalStatus.All, with Pending preselected.
					if (form_tools.ShowChooseFromListForm("Approval Status", "", ApprovalStatus.All,
						    preselected_approval_statuses, false, out var selected_approval_statuses,
						    owner_handle: context.OwnerWindowHandle) == ActionResult.Success)
					{
						field_value = selected_approval_statuses.First();
						return ActionResult.Success;
					}
					break;
				}
			}

			// Reached for unknown field names and for any list form that did not return Success.
			return ActionResult.Cancelled;
		}

		/// <summary>
		/// The whole upload runs in one try block, so a parsing error, an attachment upload failure
		/// or an invoice creation failure all end in the catch. The attachment must be uploaded
		/// first because its id goes into the invoice model.
		/// </summary>
		public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings,
			ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path,
			IDocumentReferenceCollection document_references, IDocumentInfo document_info,
			CancellationToken cancellation_token)
		{
			try
			{
				context.Logger.LogDebug("Parsing upload fields");
				// Parsing runs before the client is created, so any exception it throws stops the
				// upload before anything reaches the server.
				CreateJobExpenseInvoiceOptions create_invoice_options = ParseCreateInvoiceOptions(context, upload_field_set);

				// The using declaration disposes the client when the try block exits, whether it
				// returns normally or an exception leaves it for the catch.
				using var client = _connector.CreatePrimeClient(context, connection_settings);

				context.Logger.LogInformation("Uploading expense invoice attachment");
				// Uploads the file under the invoice description, job id and attachment type. The
				// returned id is what links the file to the invoice created below.
				string attachment_id = await client
					.UploadAttachment(document_path, create_invoice_options.Description,
						create_invoice_options.JobId, create_invoice_options.AttachementType, CancellationToken.None)
					.ConfigureAwait(false);
				context.Logger.LogDebug("AttachmentId = {AttachmentId}", attachment_id);

				// Copies every parsed option across; fields skipped while parsing keep the
				// defaults of CreateJobExpenseInvoiceOptions.
				var create_expense_invoice_model = new CreateJobExpenseInvoice
				{
					AccountNumber = create_invoice_options.AccountNumber,
					Amount = create_invoice_options.Amount,
					ApprovalStatus = create_invoice_options.ApprovalStatus,
					AssignedToId = create_invoice_options.AssignedToId,
					AttachementId = attachment_id,
					Description = create_invoice_options.Description,
					DueDate = create_invoice_options.DueDate,
					IncurredDate = create_invoice_options.IncurredDate,
					InvoiceNumber = create_invoice_options.InvoiceNumber,
					JobExpenseInvoiceStatusName = create_invoice_options.JobExpenseInvoiceStatus,
					JobExpenseInvoiceTypeName = create_invoice_options.JobExpenseInvoiceType,
					JobId = create_invoice_options.JobId,
					NoTax = create_invoice_options.NoTax,
				};

				context.Logger.LogInformation("Creating expense invoice");
				// The response is discarded; completing without an exception is what counts as
				// success.
				await client.CreateJobExpenseInvoice(create_expense_invoice_model, CancellationToken.None).ConfigureAwait(false);
				context.Logger.LogDebug("Expense invoice was created");

				return ActionResult.Success;
			}
			catch (Exception e)
			{
				// The full exception goes to the log as a warning, while the user sees only its
				// message. The error is returned, not rethrown.
				context.Logger.LogWarning(e, e.ToString());
				context.LogUserErrorMessage(e.Message);
				return ActionResult.Error;
			}
		}

		/// <summary>
		/// Builds the options from the builtin fields only. Empty values are skipped and unknown
		/// names match no case, so those options keep their defaults. If a name appears twice, the
		/// later value overwrites the earlier one.
		/// </summary>
		private static CreateJobExpenseInvoiceOptions ParseCreateInvoiceOptions(IContext context,
			IFieldSet upload_field_set)
		{
			var create_invoice_options = new CreateJobExpenseInvoiceOptions();
			
			foreach (var upload_field in upload_field_set.BuiltinFields)
			{
				// Because null or empty values are skipped, an empty optional field such as
				// ACCOUNTNUMBER is left unset rather than set to an empty string.
				if (string.IsNullOrEmpty(upload_field.Value)) continue;
				context.Logger.LogInformation("Setting {FieldName} = {FieldValue}", upload_field.Name, upload_field.Value);
				switch (upload_field.Name)
				{
					case INVOICENUMBER:
						create_invoice_options.InvoiceNumber = upload_field.Value;
						break;
					case DESCRIPTION:
						create_invoice_options.Description = upload_field.Value;
						break;
					case JOBID:
						create_invoice_options.JobId = upload_field.Value;
						break;
					case ASSIGNEDTOID:
						create_invoice_options.AssignedToId = upload_field.Value;
						break;
					case JOBEXPENSEINVOICESTATUS:
						create_invoice_options.JobExpenseInvoiceStatus = upload_field.Value;
						break;
					case JOBEXPENSEINVOICETYPE:
						create_invoice_options.JobExpenseInvoiceType = upload_field.Value;
						break;
					case AMOUNT:
						// Text conversions are delegated to StringConverter, and anything it
						// throws propagates to the catch in UploadDocumentAsync.
						create_invoice_options.Amount = StringConverter.ConvertToDecimal(upload_field.Value);
						break;
					case INCURREDDATE:
						create_invoice_options.IncurredDate = StringConverter.ConvertToDate(upload_field.Value);
						break;
					case DUEDATE:
						create_invoice_options.DueDate = StringConverter.ConvertToDate(upload_field.Value);
						break;
					case NOTAX:
						create_invoice_options.NoTax = StringConverter.ConvertToBoolean(upload_field.Value);
						break;
					case ATTACHMENTTYPE:
						create_invoice_options.AttachementType = upload_field.Value;
						break;
					case ACCOUNTNUMBER:
						create_invoice_options.AccountNumber = upload_field.Value;
						break;
					case APPROVAL_STATUS:
						create_invoice_options.ApprovalStatus = upload_field.Value;
						break;
				}
			}

			return create_invoice_options;
		}
	}
}
