using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Smtp.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Smtp.Service.Actions
{
	internal class UploadDocumentProvider : IUpload
	{
		/// <summary>The name of the setting that specifies whether the document is attached to the email.</summary>
		private const string ATTACH_DOCUMENT = "AttachDocument";

		/// <summary>The name of the field which specifies the email subject line</summary>
		private const string SUBJECT_FIELD_NAME = "Subject";
		
		/// <summary>The name of the field which specifies the recipient email address</summary>
		private const string TO_FIELD_NAME = "To";

		/// <summary>The name of the field which specifies the the cc email addresses</summary>
		private const string CC_FIELD_NAME = "CC";

		/// <summary>The name of the field which specifies the bcc email addresses</summary>
		private const string BCC_FIELD_NAME = "BCC";

		/// <summary>The name of the field which specifies the email message body html</summary>
		private const string MESSAGE_BODY_HTML_FIELD_NAME = "Message Body HTML";

		/// <summary>The name of the field which specifies the email message body text</summary>
		private const string MESSAGE_BODY_TEXT_FIELD_NAME = "Message Body Text";
		
		/// <summary>The name of the field which specifies the sender address</summary>
		private const string FROM_FIELD_NAME = "From"; 

		/// <summary>The name of the field which specifies the reply to address</summary>
		private const string REPLY_TO_FIELD_NAME = "Reply To"; 
	
		/// <summary>The name of the field which that specifies if a read receipt is required</summary>
		private const string READ_RECEIPT_FIELD_NAME = "Read Receipt";

		/// <summary>The name of the field which specifies a set of attachment file paths</summary>
		private const string ATTACHMENTS_FIELD_NAME = "Attachments";
		/// <summary>The field type that stores a string value</summary>
		private const string STRING_FIELD_TYPE = "String";

		/// <summary>The field type that stores a boolean value</summary>
		private const string BOOLEAN_FIELD_TYPE = "Boolean";

		/// <summary>An array containing all the supported field types. Used to detemine what column types the user can select when adding a new column.</summary>
		private readonly string[] ALL_FIELD_TYPES = new string[] { STRING_FIELD_TYPE, BOOLEAN_FIELD_TYPE };

		/// <summary>An array containing all the supported boolean field types.</summary>
		private readonly string[] BOOLEAN_FIELD_TYPES = new string[] { BOOLEAN_FIELD_TYPE };

		/// <summary>An array containing all the supported string field types.</summary>
		private readonly string[] STRING_FIELD_TYPES = new string[] { STRING_FIELD_TYPE };

		private readonly Connector _connector;

		public UploadDocumentProvider(Connector connector)
		{
			_connector = connector;
		}
		
		/// <summary>
		/// Defines settings used by the connector for upload.
		/// </summary>
		/// <param name="context">The current execution context.</param>
		/// <param name="upload_settings">The upload settings to use when defining the settings.</param>
		/// <returns>Whether the settings were defined sucessfully.</returns>
		public bool SettingDefinitions(IContext context, ISettings upload_settings)
		{
			// The Attach Document check box is ticked by default, so the captured document is sent
			// unless the user clears it.
			upload_settings.AddCheckBoxSetting(ATTACH_DOCUMENT, "Attach Document", "Specifies whether the document is attached to the email", "true", "false", true);
			return true;
		}

		/// <summary>
		/// Returns a list of supported built in columns, default column values and the column types that are supported.
		/// </summary>
		/// <param name="context">The current execution context.</param>
		/// <param name="connection_settings">The connection settings to use when communicating with the connector.</param>
		/// <param name="client_authorisation">The client authorisation obtained from receiving a token response from the identity provider.</param>
		/// <param name="upload_settings">The settings relevant to the current upload instance.</param>
		/// <param name="upload_field_set">The upload field set to define returns on.</param>
		/// <param name="cancellation_token">The cancellation token to use when cancelling this operation.</param>
		/// <returns>The result of getting a list of supported built in columns, default column values and the column types that are supported.</returns>
		public async Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation? client_authorisation,
			ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token = default)
		{
			upload_field_set.AvailableFieldTypes = ALL_FIELD_TYPES;
			// Users may only map the built-in fields declared here; the upload reads every one of
			// them by name, so each must stay registered.
			upload_field_set.AllowArbitraryFieldNameEntry = false;
			upload_field_set.AddField(SUBJECT_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE);
			upload_field_set.AddField(TO_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE);
			upload_field_set.AddField(CC_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE);
			upload_field_set.AddField(BCC_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE);
			upload_field_set.AddField(MESSAGE_BODY_HTML_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE);
			upload_field_set.AddField(MESSAGE_BODY_TEXT_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE);
			upload_field_set.AddField(FROM_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE);
			upload_field_set.AddField(REPLY_TO_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE);
			// Read Receipt is the only Boolean field; the rest accept strings only.
			upload_field_set.AddField(READ_RECEIPT_FIELD_NAME, "", false, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE);
			upload_field_set.AddField(ATTACHMENTS_FIELD_NAME, "", false, STRING_FIELD_TYPES, STRING_FIELD_TYPE);

			return new ActionResult(StatusCodes.Success);
		}

		/// <summary>
		/// Get a list of all the supported custom columns (if any), their default constraints and column types supported.
		/// </summary>
		/// <param name="context">The current execution context.</param>
		/// <param name="connection_settings">The connection settings to use when communicating with the connector.</param>
		/// <param name="client_authorisation">The client authorisation obtained from receiving a token response from the identity provider.</param>
		/// <param name="upload_settings">The settings relevant to the current upload instance.</param>
		/// <param name="current_field_set">The current field set.</param>
		/// <param name="custom_fields">The custom fields to define.</param>
		/// <param name="cancellation_token">The cancellation token to use when cancelling this operation.</param>
		/// <returns>The result of getting a list of all the supported custom columns (if any), their default constraints and column types supported.</returns>
		public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation? client_authorisation,
			ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token = default)
		{
			// No custom fields are offered; only the built-in set above is used.
			return new ActionResult(StatusCodes.Success);
		}

		/// <summary>
		/// Sends an email to an SMTP server for later processing.
		/// Action is triggered by PriraTor when a process instance is uploading a batch. The files to upload are document file or index file.
		/// </summary>
		/// <param name="context">The current execution context.</param>
		/// <param name="connection_settings">The connection settings to use when communicating with the connector.</param>
		/// <param name="client_authorisation">The client authorisation obtained from receiving a token response from the identity provider.</param>
		/// <param name="upload_settings">The settings relevant to the current upload instance.</param>
		/// <param name="upload_field_set">The upload field set to upload.</param>
		/// <param name="document_path">The full path to the document file to upload. This file will always exist. The file will have it's original extension, be it .pdf, .tiff, etc.</param>
		/// <param name="index_file_path">The full path to the index file to upload. This file may not always exist. If not required, most connectors will not use this parameter value.</param>
		/// <param name="document_references">The set of document reference files, if any.</param>
		/// <param name="cancellation_token">The cancellation token to use when cancelling this operation.</param>
		/// <returns>The result of sending the email.</returns>
		public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation? client_authorisation,
			ISettings upload_settings, IFieldSet upload_field_set, string document_path, string? index_file_path, IDocumentReferenceCollection document_references,
			CancellationToken cancellation_token = default)
		{
			try
			{
				var field_values = upload_field_set.Fields;

				var email = new Email();
				email.SenderName = field_values[FROM_FIELD_NAME].Value; 
				email.ReplyTo = field_values[REPLY_TO_FIELD_NAME].Value;

				// An empty Read Receipt field leaves ReturnReceipt at its default of false rather
				// than passing an empty string to the converter.
				if (!string.IsNullOrEmpty(field_values[READ_RECEIPT_FIELD_NAME].Value))
					email.ReturnReceipt = StringConverter.ConvertToBoolean(field_values[READ_RECEIPT_FIELD_NAME].Value);

				// Build the complete collection of attachments to send by combining the
				// current document (if specified) with the user defined files.
				var attachments = new List<string>();
				// The captured document goes first in the attachment list when the setting is
				// checked, ahead of any user-mapped files.
				if (upload_settings[ATTACH_DOCUMENT].Checked)
					attachments.Add(document_path);

				// The mapped Attachments value is a '|'-separated list of paths; blank entries are
				// dropped, so a value of "a.pdf||b.pdf| " yields two attachments and a null value
				// yields none.
				var attachment_names = (field_values[ATTACHMENTS_FIELD_NAME].Value?.Split('|') ?? new string[] {})
					.Where(i => !string.IsNullOrWhiteSpace(i));
			
				// Relative attachment paths are resolved against the folder holding the captured
				// document, so "notes.txt" next to a document in a batch folder is found there.
				var working_directory_path = Path.GetDirectoryName(document_path)!;
				foreach (var attachment_name in attachment_names)
					attachments.Add(PathUtil.GetFullPath(attachment_name.Trim(), working_directory_path));

				email.SubjectText = field_values[SUBJECT_FIELD_NAME].Value;
				email.ToAddresses = (field_values[TO_FIELD_NAME].Value?.Split(';') ?? new string[] {})
					.Where(i => !string.IsNullOrWhiteSpace(i)).ToArray();
				email.CcAddresses = (field_values[CC_FIELD_NAME].Value?.Split(';') ?? new string[] {})
					.Where(i => !string.IsNullOrWhiteSpace(i)).ToArray();
				email.BccAddresses = (field_values[BCC_FIELD_NAME].Value?.Split(';') ?? new string[] {})
					.Where(i => !string.IsNullOrWhiteSpace(i)).ToArray();
				// HTML takes priority: when the HTML body field has any non-whitespace text it is
				// sent as HTML and the plain text field is ignored entirely.
				email.BodyText = field_values[MESSAGE_BODY_HTML_FIELD_NAME].Value; 
				email.SendBodyAsHtml = !string.IsNullOrWhiteSpace(email.BodyText);
				email.AttachmentPaths = attachments;
				
				// Apply the user's prefernce for sending HTML or Text.
				if (!email.SendBodyAsHtml)
					email.BodyText = field_values[MESSAGE_BODY_TEXT_FIELD_NAME].Value; 

				// Skip if no recipient address is provided
				if (!email.ToAddresses.Any() && !email.CcAddresses.Any() && !email.BccAddresses.Any())
				{
					// A document with no recipient in To, CC or BCC is reported as a success, so
					// the batch continues and no SMTP connection is opened.
					context.Logger.LogInformation("Blank 'To' address, 'CC' address and 'BCC' address detected. Skipping SMTP upload");
					return new ActionResult(StatusCodes.Success);
				}

				// Create SMTP client
				if (!_connector.CreateAndConnectSmtpClient(context, connection_settings, out var client_wrapper, out var error))
					return new ActionResult(StatusCodes.Failure, error);

				context.Logger.LogInformation("Sending email using SMTP server");
				using SmtpClient client = client_wrapper;
				// A connection failure returns Failure while a send failure returns Error; the
				// caller can tell the two apart by status.
				if (!client.SendEmail(email, out error))
					return new ActionResult(StatusCodes.Error, error);

				return new ActionResult(StatusCodes.Success);
			}
			catch (Exception ex)
			{
				// Any exception, including a missing field name in the indexer or an unreadable
				// attachment, becomes an Error result instead of propagating out of the upload.
				context.Logger.LogWarning(ex, ex.ToString());
				return new ActionResult(StatusCodes.Error, ex.Message);
			}
		}
	}
}
