/*
 * Uploads the file at document_path to the service as a new document, using values from the
 * action's field set. SettingDefinitions declares a numeric MaxResults setting. LoadSettings reads
 * it back, and UploadDocumentAsync passes it to Connector.CreateClient.
 * DocumentUploadFieldsManager then maps the fields and the file extension into a request, and the
 * client sends the request with the file. Client-creation failures, a failed service result and
 * thrown exceptions are all returned as an ActionResult rather than propagated.
 */
using PriraTor.Connectors.IxmeVex.ApiClients;
using PriraTor.Connectors.IxmeVex.Common;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.IxmeVex.Service.Actions
{
	public class DocumentUpload : IUpload
	{
		/// <summary>
		/// The same key both declares the setting and reads it back in LoadSettings, so the two
		/// stay linked only while this one constant is used.
		/// </summary>
		private const string MAX_RESULTS = "MaxResults";

		private readonly Connector _connector;

		public DocumentUpload(Connector connector)
		{
			_connector = connector;	
		}

		/// <inheritdocs />
		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			// Define any setting parameters here, 

			setting_definitions.AddTextSetting(
				MAX_RESULTS,
				"Max Results",
				"Specify the maximum number of results that search can return",
				TextBoxValidations.Number,
				"200");

			return true;
		}
		private static DocumentUploadSettings LoadSettings(ISettings action_settings)
		{
			// The 200 passed to ValueAsInt32 matches the default text declared in
			// SettingDefinitions.
			return new DocumentUploadSettings
			{
				MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
			};
		}

		/// <inheritdocs />
		public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
		{
			// Field definitions come from DocumentUploadFieldsManager, the same helper that later
			// loads the fields and builds the request, keeping definition and mapping of upload
			// fields in one place.
			return DocumentUploadFieldsManager.GetBuiltinUploadFieldsAsync(context, connection_settings, client_authorisation, upload_settings, upload_field_set, cancellation_token);
		}
		
		/// <inheritdocs />
		public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
		{
			return Task.FromResult(new ActionResult(StatusCodes.Success));
		}

		/// <inheritdocs />
		public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
		{
			try
			{
				var settings = LoadSettings(upload_settings);

				// A failed client build, such as a malformed service URL, comes back as a status
				// and message rather than an exception, and is returned unchanged.
				var ret = _connector.CreateClient(context, connection_settings, out var client, out var error_message, settings.MaxResults);
				if (ret != StatusCodes.Success)
				{
					return new ActionResult(ret, error_message);
				}

				var fields = DocumentUploadFieldsManager.LoadFields(upload_field_set);
				// GetExtension keeps the leading dot: "C:\in\report.pdf" gives ".pdf", and a file
				// name without an extension gives an empty string.
				var file_extension = Path.GetExtension(document_path);

				var document_data = DocumentUploadFieldsManager.BuildCreateDocumentRequest(fields, file_extension);

				var result = await client.DocumentUploadAsync(document_data, document_path).ConfigureAwait(false);

				// Success is reported only when a result came back and its Success flag is true.
				if (result?.Success == true)
				{
					return new ActionResult(StatusCodes.Success, (string)null);
				}
                else
                {
					context.Logger.LogWarning(result.ErrorMessage);
					return new ActionResult(StatusCodes.ServiceError, result.ErrorMessage);
				}
			}
			catch (ApiException ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				// An ApiException keeps its own status mapping through GetServiceStatusCode, with
				// its message as the single entry of the message list.
				var messages = new List<string>(1)
				{
					ex.Message
				};
				return new ActionResult(ex.GetServiceStatusCode(), messages);
			}
			catch (Exception ex)
			{
				// Any other failure, for example from field loading or request building, becomes
				// ServiceError with the message prefixed so its origin shows in the result.
				context.Logger.LogWarning(ex, ex.ToString());
				return new ActionResult(StatusCodes.ServiceError, "UploadDocumentAsync Ex: " + ex.Message);
			}
		}
	}
}
