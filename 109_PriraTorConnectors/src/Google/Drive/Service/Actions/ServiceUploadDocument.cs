/*
 * Implements the Drive upload action. It declares a Create Missing Folders checkbox and the
 * Folder, Sub Folder Name and Name fields. UploadDocumentAsync first reads the fields and gets a
 * client from the shared Connector. It then walks the sub folder path one level at a time from the
 * chosen folder, reusing or creating each level, and uploads the document into the last folder
 * reached. The new file id is recorded as a document reference. Client failures become
 * ActionResult statuses, an HTTP 401 DriveClientException maps to InvalidAuthorisation, and any
 * other exception is logged and returned as an error.
 */
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Google.Apis.Drive.v3.Data;
using Microsoft.Extensions.Logging;
using System.Net;
using File = Google.Apis.Drive.v3.Data.File;

namespace PriraTor.Connectors.Google.Drive.Service.Actions
{
	internal class ServiceUploadDocument : IUpload
	{
		public ServiceUploadDocument(Connector connector)
		{
			_connector = connector;
		}

		public bool SettingDefinitions(IContext context, ISettings upload_settings)
		{
			// The setting is read back by this key in UploadDocumentAsync through its Checked
			// flag.
			upload_settings.AddCheckBoxSetting(CREATE_MISSING_FOLDERS, "Create Missing Folders", "Check this option to automatically create missing sub folders, or leave unchecked to force the upload to fail when a sub folder is missing", "true", "false", false);
			return true;
		}

		public Task<ActionResult> GetBuiltinUploadFieldsAsync(
			IContext context,
			ISettings connection_settings,
			ClientAuthorisation? client_authorisation,
			ISettings upload_settings,
			IFieldSetDefinition upload_field_set,
			CancellationToken cancellation_token
		)
		{
			upload_field_set.AvailableFieldTypes = FIELD_TYPES;

			// Field names the user types in arrive as custom fields, and LoadFields turns them
			// into Drive file properties.
			upload_field_set.AllowArbitraryFieldNameEntry = true;

			upload_field_set.AddField(FIELD_NAME_FOLDER, "", required: true, FIELD_TYPES, FIELD_TYPE_STRING);
			upload_field_set.AddField(FIELD_NAME_SUB_FOLDER_NAME, null, required: true, FIELD_TYPES, FIELD_TYPE_STRING);
			upload_field_set.AddField(FIELD_NAME_NAME, "", required: true, FIELD_TYPES, FIELD_TYPE_STRING);

			return Task.FromResult(new ActionResult(StatusCodes.OK));
		}

		public Task<ActionResult> GetCustomUploadFieldsAsync(
			IContext context,
			ISettings connection_settings,
			ClientAuthorisation? client_authorisation,
			ISettings upload_settings,
			IFieldSet current_field_set,
			ICustomFields custom_fields,
			CancellationToken cancellation_token
		)
		{
			// No extra fields are offered here; user-named fields come through
			// AllowArbitraryFieldNameEntry instead.
			return Task.FromResult(new ActionResult(StatusCodes.OK));
		}

		public async Task<ActionResult> UploadDocumentAsync(
			IContext context,
			ISettings connection_settings,
			ClientAuthorisation? client_authorisation,
			ISettings upload_settings,
			IFieldSet upload_field_set,
			string document_path,
			string index_file_path,
			IDocumentReferenceCollection document_references,
			CancellationToken cancellation_token
		)
		{
			try
			{
				var fields = LoadFields(upload_field_set);

				// client is set through the out parameter and is only used after the status is OK.
				var create_client_result = _connector.CreateClient(context, connection_settings, client_authorisation, out var client);
				if (create_client_result.Status is not StatusCodes.OK)
				{
					context.Logger.LogWarning("Error logging on");
					return new ActionResult(create_client_result.Status, ["Error logging on", .. create_client_result.Errors]);
				}

				var create_missing_folders = upload_settings[CREATE_MISSING_FOLDERS].Checked;

				// parent_folder is null when DeserialiseOrNull returns null for the folder text.
				var parent_folder = fields.Folder?.Id;
				if (fields.SubFolderName is not null)
				{
					// Empty segments are dropped, so "Reports//Q1/" gives the levels Reports then
					// Q1, and each level becomes the parent of the next.
					var upload_sub_folders = new Queue<string>(fields.SubFolderName.Split(Constants.FOLDER_PATH_SEPARATORS, StringSplitOptions.RemoveEmptyEntries));

					while (upload_sub_folders.Count > 0)
					{
						var current_sub_folder_name = upload_sub_folders.Dequeue();
						var get_folder_result = await client.GetFolderChildrenAsync(parent_folder, null, cancellation_token).ConfigureAwait(false);
						if (!get_folder_result.Success)
						{
							return new ActionResult(get_folder_result.ToStatusCode(), get_folder_result.ErrorMessage);
						}

						// Only folders match, and case is ignored, so an existing "reports" folder
						// is reused for "Reports"; among duplicates the first listed wins.
						var existing_folder = (from x in get_folder_result.Value
											   where x.MimeType == Constants.FOLDER_MIMETYPE
											   where string.Equals(x.Name, current_sub_folder_name, StringComparison.InvariantCultureIgnoreCase)
											   select x).FirstOrDefault();
						if (existing_folder is null)
						{
							if (create_missing_folders)
							{
								var create_folder_result = await client.CreateFolderAsync(current_sub_folder_name, parent_folder, cancellation_token).ConfigureAwait(false);
								if (!create_folder_result.Success)
								{
									return new ActionResult(create_folder_result.ToStatusCode(), create_folder_result.ErrorMessage);
								}
								// The folder just created becomes the parent for the next level.
								parent_folder = create_folder_result.Value.Id;
							}
							else
							{
								// The upload stops at the first missing level, and folders created
								// for earlier levels remain.
								return new ActionResult(StatusCodes.Error, "Unable to create the missing subfolder as 'Create Missing Folders' setting is not checked");
							}
						}
						else
						{
							parent_folder = existing_folder.Id;
						}
					}
				}

				context.Logger.LogInformation("Uploading document to Google Drive");
				var upload_file = LoadDocument(fields);
				// With no sub folder path, parent_folder is still the Folder field's item.
				var result = await client.UploadFileAsync(document_path, upload_file, parent_folder).ConfigureAwait(false);
				if (result.Success)
				{
					context.Logger.LogInformation("Uploading document completed");

					context.Logger.LogDebug($"Adding document reference: DocumentId={result.Value.Id}");

					// The Drive file id fills all three value arguments, and the reference is
					// typed as Url.
					document_references.Add("DOCID", "Document ID", result.Value.Id, result.Value.Id, result.Value.Id, DocumentReferenceTypes.Url);
				}

				// Failed uploads also go through ToActionResult, so they return without the
				// completion log or a reference.
				return result.ToActionResult();
			}
			catch (DriveClientException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
			{
				/// expired access token
				return new ActionResult(StatusCodes.InvalidAuthorisation, ex.Message);
			}
			catch (Exception ex)
			{
				// Logs the full exception text, but the caller receives only the message.
				context.Logger.LogWarning(ex, ex.ToString());
				return new ActionResult(StatusCodes.Error, ex.Message);
			}
		}

		private static ServiceUploadDocumentFields LoadFields(IFieldSet action_field_set)
		{
			// An empty Folder field becomes the root id before deserialising.
			var raw_folder_data = GetFieldValue(FIELD_NAME_FOLDER, action_field_set, defaultValue: Constants.DEFAULT_ID)?.Trim();
			// Custom fields that are not ignored become Drive properties keyed by field name;
			// ToDictionary throws on a duplicate name, which lands in the general catch.
			var custom_fields = from field in action_field_set.CustomFields
								where field.IsIgnored is false
								select field;

			var service_upload_document_fields = new ServiceUploadDocumentFields
			{
				Folder = ItemMoniker.DeserialiseOrNull(raw_folder_data),
				SubFolderName = GetFieldValue(FIELD_NAME_SUB_FOLDER_NAME, action_field_set, defaultValue: null)?.Trim(),
				Name = GetFieldValue(FIELD_NAME_NAME, action_field_set, defaultValue: null)?.Trim(),
				CustomProperties = custom_fields.ToDictionary(field => field.Name, field => field.Value),
			};
			return service_upload_document_fields;
		}

		/// <summary>
		/// Null and empty values both give defaultValue; a whitespace-only value passes through,
		/// and after the caller trims it the result is an empty string.
		/// </summary>
		private static string GetFieldValue(string field_name, IFieldSet action_field_set, string defaultValue = "")
		{
			var value = action_field_set.Fields[field_name].Value;
			if (string.IsNullOrEmpty(value))
			{
				value = defaultValue;
			}
			return value;
		}

		/// <summary>
		/// Builds only the file metadata; the content comes from document_path in the upload call.
		/// </summary>
		private static File LoadDocument(ServiceUploadDocumentFields service_upload_document_fields)
		{
			return new File()
			{
				Name = service_upload_document_fields.Name,
				Properties = service_upload_document_fields.CustomProperties,
			};
		}

		private readonly Connector _connector;

		private const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";
		private const string FIELD_NAME_FOLDER = "Folder";
		/// <summary>
		/// These keys are both declared as fields and read back by LoadFields, so the two must stay
		/// identical.
		/// </summary>
		private const string FIELD_NAME_SUB_FOLDER_NAME = "Sub Folder Name";
		private const string FIELD_NAME_NAME = "Name";
		private const string FIELD_TYPE_STRING = "String";
		private static readonly string[] FIELD_TYPES = ["String"];
	}
}
