/*
 * Uploads a document as an accounts payable invoice. The builtin field set declares the invoice
 * fields, BrowseStaticFieldValue offers pick lists for three of them, and UploadDocumentAsync
 * reads the filled fields and uploads the file as an attachment against the job. It then creates
 * the invoice carrying the returned attachment id, and optionally points the work order at that
 * attachment. The upload must come before invoice creation because the invoice needs the
 * attachment id. Any exception in that sequence is logged and turned into a Failed result.
 */
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Context;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TalnoRel.Client.Actions;

internal class UploadJobAPInvoice : IAsyncUploadDocument
{
	/// <summary>
	/// These names are matched by exact string in ParseCreateInvoiceOptions and
	/// BrowseStaticFieldValue, so a declared field and its parsing case must use the same constant;
	/// note ATTACHMENT_NAME and LINK_ATTACHMENT_TO_WORK_ORDER are mixed case unlike the rest.
	/// </summary>
	private const string INVOICENUMBER = "INVOICENUMBER";
	private const string JOBID = "JOBID";
	private const string APINVOICESTATUS = "APINVOICESTATUS";
	private const string WORKORDERID = "WORKORDERID";
	private const string AMOUNT = "AMOUNT";
	private const string INVOICEDDATE = "INVOICEDDATE";
	private const string DUEDATE = "DUEDATE";
	private const string NOTAX = "NOTAX";
	private const string ATTACHMENTTYPE = "ATTACHMENTTYPE";
	private const string ATTACHMENT_NAME = "AttachmentName";
	private const string ACCOUNTNUMBER = "ACCOUNTNUMBER";
	private const string APPROVAL_STATUS = "APPROVALSTATUS";
	private const string APPROVAL_NOTE = "APPROVALNOTE";
	private const string LINK_ATTACHMENT_TO_WORK_ORDER = "LinkAttachmentToWorkOrder";

	private const string STRING_FIELD_TYPE = "String";

	private readonly Connector _connector;
	/// <summary>
	/// A single-entry array that serves both as the allowed types of every field and as the field
	/// set's AvailableFieldTypes.
	/// </summary>
	private readonly string[] FIELD_TYPES = [STRING_FIELD_TYPE];

	public UploadJobAPInvoice(Connector connector) =>
		_connector = connector ?? throw new ArgumentNullException(nameof(connector));

	/// <summary>
	/// Registers the one checkbox setting that UploadDocumentAsync later reads through
	/// upload_settings[LINK_ATTACHMENT_TO_WORK_ORDER].Checked.
	/// </summary>
	public bool SettingDefinitions(IContext? context, ISettings setting_definitions)
	{
		setting_definitions.AddCheckBoxSetting(LINK_ATTACHMENT_TO_WORK_ORDER, "Link Attachment to Work Order", "Link the uploaded invoice attachment to the work order",
					"true", "false", false, null, null);

		return true;
	}

	// Return statically defined upload fields.
	public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
	{
		// The first nine fields use ValueRequiredTypes.NotEmpty and the last four NotNull; since
		// ParseCreateInvoiceOptions skips null or empty values, an empty value for any of those
		// four leaves the matching option at its initial value.
		upload_field_set.AddField(INVOICENUMBER, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NotEmpty, false);
		upload_field_set.AddField(JOBID, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NotEmpty, false);
		upload_field_set.AddField(APINVOICESTATUS, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NotEmpty, true);
		upload_field_set.AddField(WORKORDERID, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NotEmpty, true);
		upload_field_set.AddField(AMOUNT, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NotEmpty, false);
		upload_field_set.AddField(INVOICEDDATE, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NotEmpty, false);
		upload_field_set.AddField(DUEDATE, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NotEmpty, false);
		upload_field_set.AddField(NOTAX, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NotEmpty, false);
		upload_field_set.AddField(ATTACHMENTTYPE, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NotEmpty, true);
		// The only field with a non-empty default; its value is passed to UploadAttachment as the
		// attachment's name.
		upload_field_set.AddField(ATTACHMENT_NAME, "AP Invoice", true, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NotNull, false);
		upload_field_set.AddField(ACCOUNTNUMBER, "", false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NotNull, true);
		upload_field_set.AddField(APPROVAL_STATUS, string.Empty, false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NotNull, true);
		upload_field_set.AddField(APPROVAL_NOTE, string.Empty, false, FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.NotNull, false);

		// Restricting the types and disabling arbitrary names limits the mapping to the fields
		// declared above.
		upload_field_set.AvailableFieldTypes = FIELD_TYPES;
		upload_field_set.AllowArbitraryFieldNameEntry = false;

		return ActionResult.Success;
	}

	/// <summary>
	/// No custom fields are offered; the method does no work and always reports Cancelled.
	/// </summary>
	public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet? current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
	{
		return Task.FromResult(ActionResult.Cancelled);
	}

	// Provide selectable values for static fields. This will typically use static values or will query a data source to allow the user to select from the list of potential values.
	public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
	{
		// The client is built before the switch, so it is created even for field names that have
		// no pick list.
		var primeClient = _connector.CreatePrimeClient(context, connection_settings);

		var formTools = context.GetService<Sdk.UI.IFormTools>();

		switch (field_name)
		{
			case ATTACHMENTTYPE:
				// Blocks synchronously on the async enumeration of attachment types and shows each
				// type's label; the chosen label is later sent to UploadAttachment as the
				// attachment type.
				var attachmentTypes = primeClient.GetAttachmentTypes().ToListAsync()
												 .GetAwaiter().GetResult()
												 .Select(x => x.Attributes.Label)
												 .ToArray();
				string[] default_attachment_types = ["Invoice"];
				// On Success the first selected entry becomes the field value; any other result
				// breaks out and the method returns Cancelled with field_value untouched.
				if (formTools.ShowChooseFromListForm("Attachment Types", "", attachmentTypes, default_attachment_types, false, out var attachmnetType, null, context.OwnerWindowHandle) == ActionResult.Success)
				{
					field_value = attachmnetType.First();
					return ActionResult.Success;
				}

				break;
			case APINVOICESTATUS:
				// Invoice statuses are a fixed list here rather than queried from the server, with
				// "New" preselected.
				string[] invoice_statuses = ["Approved", "Awaiting Approval", "Cancelled", "New", "Paid", "Part Paid", "Sent"];
				string[] default_invoice_status = ["New"];
				if (formTools.ShowChooseFromListForm("Invoice Status", "", invoice_statuses, default_invoice_status, false, out var status, null, context.OwnerWindowHandle) == ActionResult.Success)
				{
					field_value = status.First();
					return ActionResult.Success;
				}

				break;

			case APPROVAL_STATUS:
				string[] default_statuses = ["Pending"];
				// Approval statuses come from ApprovalStatus.All, with "Pending" preselected.
				if (formTools.ShowChooseFromListForm("Approval Status", "", ApprovalStatus.All, default_statuses, false, out var selected_statuses, null, context.OwnerWindowHandle) == ActionResult.Success)
				{
					field_value = selected_statuses.First();
					return ActionResult.Success;
				}

				break;
		}

		// Reached for fields without a pick list and for dismissed dialogs.
		return ActionResult.Cancelled;
	}

	public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, Sdk.Core.IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
	{
		try
		{
			context.Logger.LogDebug("Parsing upload fields");

			// Parsing sits inside the try, so an exception from converting the amount, dates or
			// tax flag is reported as Failed before anything is uploaded.
			var create_invoice_options = ParseCreateInvoiceOptions(context, upload_field_set);

			using (var client = _connector.CreatePrimeClient(context, connection_settings))
			{
				context.Logger.LogInformation("Uploading accounts payable invoice attachment");
				// Returns the attachment id that the invoice request below must reference; the job
				// id ties the attachment to the job.
				var attachment_id = await client.UploadAttachment(document_path, create_invoice_options.AttachmentName, create_invoice_options.JobId,
					create_invoice_options.AttachementType, default).ConfigureAwait(false);
				context.Logger.LogDebug("AttachmentId = {AttachmentId}", attachment_id);

				// Create accounts payable invoice
				var create_accounts_payable_invoice =
					new Api.Models.Requests.CreateAccountsPayableInvoice
					{
						AccountNumber = create_invoice_options.AccountNumber,
						AccountsPayableInvoiceStatusName = create_invoice_options.AccountsPayableInvoiceStatus,
						ApprovalStatus = create_invoice_options.ApprovalStatus,
						ApprovalNote = create_invoice_options.ApprovalNote,
						Amount = create_invoice_options.Amount,
						AttachementId = attachment_id,
						DueDate = create_invoice_options.DueDate,
						InvoicedDate = create_invoice_options.InvoicedDate,
						InvoiceNumber = create_invoice_options.InvoiceNumber,
						JobId = create_invoice_options.JobId,
						NoTax = create_invoice_options.NoTax,
						WorkOrderId = create_invoice_options.WorkOrderId
					};

				context.Logger.LogInformation("Creating accounts payable invoice");
				// By this point the attachment already exists, so a failure here still leaves the
				// uploaded attachment in place.
				await client.CreateAccountsPayableInvoice(create_accounts_payable_invoice, default).ConfigureAwait(false);
				context.Logger.LogDebug("Accounts payable invoice was created");

				// Linking runs only when the checkbox is set and a work order id was supplied; an
				// exception while linking still returns Failed even though the invoice was already
				// created.
				if (upload_settings[LINK_ATTACHMENT_TO_WORK_ORDER].Checked && !string.IsNullOrEmpty(create_invoice_options.WorkOrderId))
				{
					context.Logger.LogInformation("Linking invoice attachment {AttachmentId} to work order {WorkOrderId}", attachment_id,
						create_invoice_options.WorkOrderId);
					await LinkAttachmentToWorkOrderAsync(client, create_invoice_options.WorkOrderId, attachment_id, default).ConfigureAwait(false);
				}
				return ActionResult.Success;
			}
		}
		catch (Exception ex)
		{
			// The full exception goes to the log while only its message is shown to the user.
			context.Logger.LogWarning(ex, ex.ToString());
			context.LogUserErrorMessage(ex.Message);
			return ActionResult.Failed;
		}
	}

	/// <summary>
	/// Walks the builtin fields and copies each non-empty value into the options object, converting
	/// amount, dates and the tax flag; unmatched names are ignored, and an option whose field is
	/// missing or empty keeps the value CreateAccountsPayableInvoiceOptions starts with.
	/// </summary>
	private static CreateAccountsPayableInvoiceOptions ParseCreateInvoiceOptions(IContext context, IFieldSet upload_field_set)
	{
		var result = new CreateAccountsPayableInvoiceOptions();

		foreach (var fld in upload_field_set.BuiltinFields)
		{
			// Skipping empty values prevents the converters from being called on blank input.
			if (string.IsNullOrEmpty(fld.Value)) continue;
			// Every non-empty field value is written to the log at information level.
			context.Logger.LogInformation("Setting {FieldName} = {FieldValue}", fld.Name, fld.Value);

			switch (fld.Name)
			{
				case INVOICENUMBER:
					result.InvoiceNumber = fld.Value;
					break;
				case JOBID:
					result.JobId = fld.Value;
					break;
				case APINVOICESTATUS:
					result.AccountsPayableInvoiceStatus = fld.Value;
					break;
				case WORKORDERID:
					result.WorkOrderId = fld.Value;
					break;
				case AMOUNT:
					// Converted with the shared StringConverter; whatever it does with unparsable
					// text propagates to UploadDocumentAsync's catch.
					result.Amount = Shared.Core.StringConverter.ConvertToDecimal(fld.Value);
					break;
				case DUEDATE:
					result.DueDate = Shared.Core.StringConverter.ConvertToDate(fld.Value);
					break;
				case NOTAX:
					result.NoTax = Shared.Core.StringConverter.ConvertToBoolean(fld.Value);
					break;
				case INVOICEDDATE:
					result.InvoicedDate = Shared.Core.StringConverter.ConvertToDate(fld.Value);
					break;
				case ATTACHMENTTYPE:
					result.AttachementType = fld.Value;
					break;
				case ATTACHMENT_NAME:
					result.AttachmentName = fld.Value;
					break;
				case ACCOUNTNUMBER:
					result.AccountNumber = fld.Value;
					break;
				case APPROVAL_STATUS:
					result.ApprovalStatus = fld.Value;
					break;
				case APPROVAL_NOTE:
					result.ApprovalNote = fld.Value;
					break;
			}
		}

		return result;
	}

	/// <summary>
	/// A read-modify-write: fetch the work order, copy its current attributes, replace only the
	/// attachment id, then send the whole update back.
	/// </summary>
	private static async Task LinkAttachmentToWorkOrderAsync(Api.PrimeClient client, string work_order_id, string attachment_id, CancellationToken cancellation_token)
	{
		var existing_work_order = await client.GetWorkOrderById(work_order_id).ConfigureAwait(false);
		var update_work_order = CreateWorkOrderUpdate(existing_work_order);
		update_work_order.AttachmentId = attachment_id;
		await client.UpdateWorkOrder(work_order_id, update_work_order).ConfigureAwait(false);
	}

	/// <summary>
	/// Copies every listed attribute, including Version, from the fetched work order so the update
	/// resends the existing values; the copied AttachmentId is overwritten by the caller
	/// afterwards.
	/// </summary>
	private static UpdateWorkOrder CreateWorkOrderUpdate(Api.Models.Responses.WorkOrder work_order) =>
		new()
		{
			AttachmentId = work_order.Attributes.AttachmentId,
			CostTaxTotal = work_order.Attributes.CostTaxTotal,
			End = work_order.Attributes.End,
			EndTime = work_order.Attributes.EndTime,
			JobId = work_order.Attributes.JobId,
			LabourCostTotal = work_order.Attributes.LabourCostTotal,
			MaterialCostTotal = work_order.Attributes.MaterialCostTotal,
			Start = work_order.Attributes.Start,
			StartTime = work_order.Attributes.StartTime,
			Version = work_order.Attributes.Version,
			WorkOrderStatus = work_order.Attributes.WorkOrderStatus
		};
}
