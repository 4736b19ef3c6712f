/*
 * Implements the SDK upload action for the SMTP connector, turning a document and its mapped field
 * values into an email and sending it. SettingDefinitions adds an 'Attach Document' checkbox, and
 * GetBuiltinUploadFields declares a fixed set of fields for the user to map; custom fields and
 * static value browsing are reported as unsupported. UploadDocument reads those fields by name and
 * may fill ignored sender fields from system SMTP values. It collects attachment paths and skips
 * sending when there are no recipients. Otherwise it connects through the Connector, sends the
 * email, and reports progress and errors to the context.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Smtp.Library;
using Microsoft.Extensions.Logging;
using IO = System.IO;

namespace PriraTor.Connectors.Smtp.Client.Actions;

internal class UploadDocumentProvider : Sdk.Client.Actions.IUploadDocument
{
	/// <summary>
	/// UploadDocument reads this setting by the same key, so the name must match in both places.
	/// </summary>
	private const string ATTACH_DOCUMENT = "AttachDocument";

	/// <summary>
	/// UploadDocument looks up mapped fields by these exact names, so each constant must stay
	/// identical between field declaration and field lookup.
	/// </summary>
	private const string SUBJECT_FIELD_NAME = "Subject";
	private const string TO_FIELD_NAME = "To";
	private const string CC_FIELD_NAME = "CC";
	private const string BCC_FIELD_NAME = "BCC";
	private const string MESSAGE_BODY_HTML_FIELD_NAME = "Message Body HTML";
	private const string MESSAGE_BODY_TEXT_FIELD_NAME = "Message Body Text";
	private const string FROM_FIELD_NAME = "From";
	private const string REPLY_TO_FIELD_NAME = "Reply To";
	private const string READ_RECEIPT_FIELD_NAME = "Read Receipt";
	private const string ATTACHMENTS_FIELD_NAME = "Attachments";

	private const string STRING_FIELD_TYPE = "String";
	private const string BOOLEAN_FIELD_TYPE = "Boolean";

	private readonly Connector _connector;

	/// <summary>
	/// The whole set offers both types, while the single-type arrays restrict each declared field
	/// to one type.
	/// </summary>
	private readonly string[] ALL_FIELD_TYPES = [STRING_FIELD_TYPE, BOOLEAN_FIELD_TYPE];
	private readonly string[] BOOLEAN_FIELD_TYPES = [BOOLEAN_FIELD_TYPE];
	private readonly string[] STRING_FIELD_TYPES = [STRING_FIELD_TYPE];

	public UploadDocumentProvider(Connector connector)
	{
		_connector = connector;
	}

	public bool SettingDefinitions(IContext context, ISettings upload_settings)
	{
		upload_settings.AddCheckBoxSetting(ATTACH_DOCUMENT,
                                           "Attach Document",
                                           "Specifies whether the document is attached to the email",
                                           "true", "false", true, null, null);
		return true;
	}

	public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings,
                                               ISettings upload_settings, IFieldSetDefinition upload_field_set)
	{
		upload_field_set.AvailableFieldTypes = ALL_FIELD_TYPES;
		// Only the fields declared below can be mapped, because entry of arbitrary field names is
		// turned off.
		upload_field_set.AllowArbitraryFieldNameEntry = false;

		// Every field is optional; Read Receipt is the only Boolean field, and all the others are
		// strings.
		upload_field_set.AddField(SUBJECT_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
                                  ValueRequiredTypes.Optional, false);
		upload_field_set.AddField(TO_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
                                  ValueRequiredTypes.Optional, false);
		upload_field_set.AddField(CC_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
                                  ValueRequiredTypes.Optional, false);
		upload_field_set.AddField(BCC_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
                                  ValueRequiredTypes.Optional, false);
		upload_field_set.AddField(MESSAGE_BODY_HTML_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
                                  ValueRequiredTypes.Optional, false);
		upload_field_set.AddField(MESSAGE_BODY_TEXT_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
                                  ValueRequiredTypes.Optional, false);
		upload_field_set.AddField(FROM_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
                                  ValueRequiredTypes.Optional, false);
		upload_field_set.AddField(REPLY_TO_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
                                  ValueRequiredTypes.Optional, false);
		upload_field_set.AddField(READ_RECEIPT_FIELD_NAME, "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 0,
                                  ValueRequiredTypes.Optional, false);
		upload_field_set.AddField(ATTACHMENTS_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0,
                                  ValueRequiredTypes.Optional,
                                  false);

		return ActionResult.ActionSuccessful;
	}

	public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings,
                                              ISettings upload_settings,
                                              IFieldSet current_field_set, ICustomFields custom_fields)
	{
		return ActionResult.ActionNotSupported;
	}

	public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings,
                                               ISettings upload_settings,
                                               IFieldSet current_field_set, string field_name, ref string field_value)
	{
		return ActionResult.ActionNotSupported;
	}

	public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings,
                                       IFieldSet upload_field_set,
                                       string document_path, string index_file_path,
                                       IDocumentReferenceCollection document_references,
                                       IDocumentInfo document_info)
	{
		try
		{
			IFieldsView<ITargetField> fields = upload_field_set.Fields;
			var email = new Email();
			// Mapped values are read first. When global SMTP settings apply, the block below
			// replaces only the fields the user has marked as ignored.
			email.SenderName = fields[FROM_FIELD_NAME].Value;
			email.ReplyTo = fields[REPLY_TO_FIELD_NAME].Value;
			email.ReturnReceipt = fields[READ_RECEIPT_FIELD_NAME].Value.ConvertToBoolean();

			if (Connector.UseGlobalSmtpSettings(connection_settings))
			{
				if (fields[FROM_FIELD_NAME].IsIgnored)
					email.SenderName = Connector.GetSystemValue(context, "Smtp.SendersName");
				if (fields[REPLY_TO_FIELD_NAME].IsIgnored)
					email.ReplyTo = Connector.GetSystemValue(context, "Smtp.ReplyAddress");
				if (fields[READ_RECEIPT_FIELD_NAME].IsIgnored)
					email.ReturnReceipt = Connector.GetSystemValue(context, "Smtp.ReturnReceipt").ConvertToBoolean();
			}

			// When the checkbox is ticked, the uploaded document comes first in the list, ahead of
			// any extra attachments.
			var attachment_paths = new List<string>();
			if (upload_settings[ATTACH_DOCUMENT].Checked)
				attachment_paths.Add(document_path);

			// The Attachments value is split on '|', and blank entries are dropped; a null value
			// yields no attachments. For example, "a.pdf| |sub\b.txt" gives "a.pdf" and
			// "sub\b.txt". Each entry is trimmed and passed to PathUtil.GetFullPath with the
			// document's directory.
			var attachments = fields[ATTACHMENTS_FIELD_NAME].Value?.Split('|')
                .Where(i => !string.IsNullOrWhiteSpace(i)) ?? [];
			var current_document_dir = IO.Path.GetDirectoryName(document_path);
			foreach (var attachment in attachments)
			{
				var full_attachment_path = PathUtil.GetFullPath(attachment.Trim(), current_document_dir);

				attachment_paths.Add(full_attachment_path);
			}

			email.SubjectText = fields[SUBJECT_FIELD_NAME].Value;
			email.ToAddresses = fields[TO_FIELD_NAME].Value?.Split(';')
                .Where(i => !string.IsNullOrWhiteSpace(i)).ToArray() ?? [];
			email.CcAddresses = fields[CC_FIELD_NAME].Value?.Split(';')
                .Where(i => !string.IsNullOrWhiteSpace(i)).ToArray() ?? [];
			email.BccAddresses = fields[BCC_FIELD_NAME].Value?.Split(';')
                .Where(i => !string.IsNullOrWhiteSpace(i)).ToArray() ?? [];
			// The HTML body takes precedence. Only when it is blank is the plain text field used,
			// and that field may itself be empty.
			email.BodyText = fields[MESSAGE_BODY_HTML_FIELD_NAME].Value;
			email.SendBodyAsHtml = !string.IsNullOrWhiteSpace(email.BodyText);
			email.AttachmentPaths = attachment_paths;

			if (!email.SendBodyAsHtml)
				email.BodyText = fields[MESSAGE_BODY_TEXT_FIELD_NAME].Value;

			// With no To, CC or BCC recipient, nothing is sent and no server connection is made,
			// yet the action still reports success.
			if (!email.ToAddresses.Any() && !email.CcAddresses.Any() && !email.BccAddresses.Any())
			{
				context.Logger.LogInformation("Blank 'To' address, 'CC' address and 'BCC' address detected. Skipping SMTP upload");
				return ActionResult.ActionSuccessful;
			}

			// The using declaration disposes the progress item on every return below.
			using var upload_progress = context.ProgressItems.CreateItem("Sending Email", "", 3, 0);
			upload_progress.Update("Connecting to server", 0);
			// If the connection fails, the connector's error message goes to the user log and the
			// action fails before any send is attempted.
			if (!_connector.CreateAndConnectSmtpClient(context, connection_settings, out var client, out var error_message))
			{
				upload_progress.Update("Unable to connect", 0);
				context.LogUserErrorMessage(error_message);
				return ActionResult.ActionFailed;
			}

			// Disposes the SMTP client on both the success and the failure return.
			using (client)
			{
				upload_progress.Update("Sending email...", 1);
				context.Logger.LogInformation("Sending email using SMTP server");

				if (client.SendEmail(email, out error_message))
				{
					upload_progress.Complete("Email sent successfully");
					return ActionResult.ActionSuccessful;
				}

				// A failed send resets the progress item, reports the client's error message and
				// fails the action.
				upload_progress.Update("Unable to send email", 0);
				context.LogUserErrorMessage(error_message);
				return ActionResult.ActionFailed;
			}
		}
		catch (Exception ex)
		{
			// Any exception raised while building or sending the email is logged in full as a
			// warning, its message is shown to the user, and the action returns failure instead of
			// throwing.
			context.Logger.LogWarning(ex, ex.ToString());
			context.LogUserErrorMessage(ex.Message);
			return ActionResult.ActionFailed;
		}
	}
}
