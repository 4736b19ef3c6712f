/*
 * Uploads a produced document, its index file, or both to a folder on the FTP server.
 * SettingDefinitions declares which items to send and whether a .tmp name is used during transfer,
 * and GetBuiltinUploadFieldsAsync declares the Folder field. UploadDocumentAsync reads these
 * values and builds the list of files. It then opens one session through the connector and uploads
 * each file in turn, disposing of the session when it finishes.
 */
using PriraTor.Connectors.Ftp.Library;
using PriraTor.Connectors.Ftp.Types;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Ftp.Service.Actions
{
	internal class UploadDocumentProvider : IUpload
	{
		private const string STORE_SETTING_ID = "store";
		private const string USE_TMP_EXTENSION_SETTING_ID = "UseTemporaryExtension";

		private const string FOLDER_FIELD_NAME = "Folder";
		private const string FIELD_TYPE_STRING = "String";

		/// <summary>
		/// These labels are both the choices offered in the list setting and the exact values the
		/// switch in UploadDocumentAsync compares against.
		/// </summary>
		private const string STORE_OPTION_BOTH = "Document and Index File";
		private const string STORE_OPTION_DOCUMENT = "Document Only";
		private const string STORE_OPTION_INDEX = "Index File Only";

		private readonly Connector _connector;

		private readonly string[] FIELD_TYPES = [FIELD_TYPE_STRING];
		private readonly string[] STORE_OPTIONS = [STORE_OPTION_BOTH, STORE_OPTION_DOCUMENT, STORE_OPTION_INDEX];

		public UploadDocumentProvider(Connector connector)
		{
			_connector = connector;
		}

		public bool SettingDefinitions(IContext context, ISettings upload_settings)
		{
			// Defaults to uploading both the document and the index file.
			upload_settings.AddListSetting(STORE_SETTING_ID, "Upload", "Select which item(s) to upload to the server", STORE_OPTION_BOTH, STORE_OPTIONS);

			upload_settings.AddCheckBoxSetting(USE_TMP_EXTENSION_SETTING_ID, "Use TMP Extension During Transfer", "Check this to use .tmp extension when transferring the file to the FTP server", "true", "false", false);

			return true;
		}

		public async Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
		{
			// The value of the Folder field becomes the remote target folder passed to UploadFile
			// for every file.
			upload_field_set.AddField(FOLDER_FIELD_NAME, "", true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0);

			return new ActionResult(StatusCodes.OK);
		}

		public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
		{
			// No custom fields are offered, so this call always succeeds.
			return new ActionResult(StatusCodes.OK);
		}

		public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, Sdk.Core.IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
		{
			try
			{
				var folder = upload_field_set.Fields[FOLDER_FIELD_NAME].Value;
				var use_temp_extension = upload_settings[USE_TMP_EXTENSION_SETTING_ID].Checked;

				var files = new List<string>();

				// Example: with "Document Only" selected, only document_path is queued. A value
				// that matches no case leaves the list empty, so a session is still opened and OK
				// is returned without sending anything.
				switch (upload_settings[STORE_SETTING_ID].Value)
				{
					case STORE_OPTION_BOTH:
						files.Add(document_path);
						// In the both case the index file is optional and is skipped without a
						// warning when its path is empty.
						if (!string.IsNullOrEmpty(index_file_path))
						{
							files.Add(index_file_path);
						}
						break;
					case STORE_OPTION_DOCUMENT:
						files.Add(document_path);
						break;
					case STORE_OPTION_INDEX:
						// Here an empty index path is queued as it stands, so the existence check
						// below rejects it.
						files.Add(index_file_path);
						break;
				}

				// A connection failure returns Error, while the later failures below return
				// NoDataAvailable.
				if (!_connector.CreateAndConnectSession(context, connection_settings, out var session, out var error))
					return new ActionResult(StatusCodes.Error, error);

				using (session)
				{
					// Uploading stops at the first missing or failed file, and files sent before
					// it are not undone here.
					foreach (var file in files)
					{
						if (!File.Exists(file))
						{
							context.Logger.LogWarning($"Upload file '{file}' does not exist");
							return new ActionResult(StatusCodes.NoDataAvailable, $"Upload file '{file}' does not exist");
						}

						context.Logger.LogInformation($"Processing file '{file}'");

						// When the option is checked, UploadFile receives the ".tmp" suffix to use
						// while the transfer is in progress.
						if (!session.UploadFile(file, folder, use_temp_extension, ".tmp", out error))
							return new ActionResult(StatusCodes.NoDataAvailable, error);
					}

					return new ActionResult(StatusCodes.OK);
				}
			}
			catch (Exception ex)
			{
				// Any exception is logged with its full text and reported as NoDataAvailable with
				// only its message.
				context.Logger.LogWarning(ex, ex.ToString());
				return new ActionResult(StatusCodes.NoDataAvailable, ex.Message);
			}
		}
	}
}
