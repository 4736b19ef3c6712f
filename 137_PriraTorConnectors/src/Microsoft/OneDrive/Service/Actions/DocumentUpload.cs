/*
 * Uploads a local document to a OneDrive folder for the upload action. The field set supplies a
 * target folder id and an optional sub folder path. The Create Missing Folders setting decides
 * whether absent sub folders are created or cause a failure. UploadDocumentAsync logs on through
 * the connector and walks the sub folder path one segment at a time by listing children and
 * matching names. It then uploads the file and records the new item id as a document reference.
 * Logon, listing, folder creation and upload failures are returned as ActionResult statuses, and
 * exceptions are mapped as in the download action.
 */
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Microsoft.OneDrive.Service.Actions
{
    internal class DocumentUpload : IUpload
    {
        /// <summary>
        /// This static field refers to a const, which is a compile-time value, so its place above
        /// the const declaration does not matter. It offers a single field type, String.
        /// </summary>
        private static readonly string[] FIELD_TYPES = new[] { FIELD_TYPE_STRING };

        private const string FIELD_NAME_FOLDER = "Folder";
        private const string FIELD_NAME_SUB_FOLDER_NAME = "Sub Folder Name";
        private const string FIELD_TYPE_STRING = "String";
        /// <summary>
        /// SettingDefinitions and LoadDocumentUploadSettings share this setting id.
        /// </summary>
        private const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";

        private readonly Connector _connector;

        public DocumentUpload(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddCheckBoxSetting(CREATE_MISSING_FOLDERS, 
                "Create Missing Folders", 
                "Check this option to automatically create missing sub folders, or leave unchecked to force the upload to fail when a sub folder is missing", 
                "true", 
                "false", false);

            return true;
        }

        private DocumentUploadSettings LoadDocumentUploadSettings(ISettings action_settings)
        {
            return new DocumentUploadSettings
            {
                CreateMissingFolders = action_settings[CREATE_MISSING_FOLDERS].Checked
            };
        }

        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            // Folder defaults to an empty string and Sub Folder Name to null. Both names must
            // match the keys read back in LoadUploadFields.
            upload_field_set.AddField(FIELD_NAME_FOLDER, "", true, FIELD_TYPES, FIELD_TYPE_STRING);
            upload_field_set.AddField(FIELD_NAME_SUB_FOLDER_NAME, null, true, FIELD_TYPES, FIELD_TYPE_STRING);

            return Task.FromResult(new ActionResult(StatusCodes.Success));
        }

        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            // nothing to do
            return Task.FromResult(new ActionResult(StatusCodes.Success));
        }

        private DocumentUploadFields LoadUploadFields(IFieldSet action_field_set)
        {
            return new DocumentUploadFields
            {
                Folder = IdHandler.Deserialise(action_field_set.Fields[FIELD_NAME_FOLDER].Value?.Trim()),
                SubFolderName = action_field_set.Fields[FIELD_NAME_SUB_FOLDER_NAME].Value?.Trim(),
            };
        }

        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, 
            ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, 
            IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                var field_settings = LoadUploadFields(upload_field_set);
                var setting_settings = LoadDocumentUploadSettings(upload_settings);

                ActionResult login_result = _connector.CreateClient(context, connection_settings, client_authorisation, out OneDriveClient client);

                if (login_result.Status != StatusCodes.Success)
                {
                    context.Logger.LogWarning("Error logging on");
                    // As in the download action, the logon status is kept and a generic message is
                    // prepended to the connector's errors.
                    return new ActionResult(login_result.Status, new string[] { "Error logging on" }.Concat(login_result.Errors));
                }

                // Create subfolders if required, check if sub folders exist, and determine the target folder id
                // If a subfolder is all that is required, it will create all of the subfolders                

                var parent_folder = field_settings.Folder;
                // Each segment is resolved inside the folder found for the one before it. An empty
                // or separator-only value passes this null check but splits into no segments, so
                // the loop does nothing. For a value A, separator, separator, B,
                // RemoveEmptyEntries yields the two segments A and B.
                if (field_settings.SubFolderName != null)
                {
                    string[] sub_folders = field_settings.SubFolderName.Split(Constants.FOLDER_PATH_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);

                    foreach (var current_sub_folder_name in sub_folders)
                    {
                        // The current parent's children are listed on every pass, so a path of n
                        // segments costs n listing calls plus one create per missing folder.
                        var subfolders = 
                            await client.GetFolderChildrenAsync(parent_folder.ItemId, parent_folder.DriveId, parent_folder.UserId, cancellation_token: cancellation_token).ConfigureAwait(false);

                        if (!subfolders.Success)
                            return new ActionResult(StatusCodes.Error, subfolders?.ErrorMessage);

                        // Only directories count, and names match case-insensitively, so an
                        // existing folder named reports satisfies the segment Reports. The first
                        // match wins if several exist.
                        var sub_folder = subfolders.Value
                            .Where(OneDriveClient.IsDirectory)
                            .FirstOrDefault(x => string.Equals(x.Name, current_sub_folder_name, StringComparison.InvariantCultureIgnoreCase));

                        if (sub_folder == null)
                        {
                            if(setting_settings.CreateMissingFolders)
                            {
                                var result =
                                    await client.CreateFolderAsync(current_sub_folder_name,
                                        parent_folder.ItemId, parent_folder.DriveId, parent_folder.UserId, cancellation_token).ConfigureAwait(false);

                                if (!result.Success)
                                {
                                    // A cancelled create keeps its cancelled status; any other
                                    // failure becomes a generic Error carrying the client's
                                    // message.
                                    return result.Cancelled
                                        ? result.ToActionResult()
                                        : new ActionResult(StatusCodes.Error, result?.ErrorMessage);
                                }

                                // The new folder becomes the parent for the next segment. The
                                // continue skips the assignment that is meant for an existing
                                // folder.
                                parent_folder.ItemId = result.Value.Id;
                                continue;
                            }

                            // When the setting is off, the first missing segment stops the action
                            // before any file is sent.
                            return new ActionResult(StatusCodes.Error, "Unable to create the missing subfolder as 'Create Missing Folders' setting is not checked");
                        }

                        // Descends into the existing folder for the next segment.
                        parent_folder.ItemId = sub_folder.Id;
                    }
                }

                context.Logger.LogInformation("Uploading document to Microsoft OneDrive");
                // The target ids are read from field_settings.Folder with null-conditional access,
                // so a null folder passes null ids to the client.
                var upload_result =
                    await client.UploadFileAsync(document_path, field_settings.Folder?.ItemId,
                        field_settings.Folder?.DriveId, field_settings.Folder?.UserId,
                        cancellation_token).ConfigureAwait(false);

                if (upload_result.Success)
                {
                    context.Logger.LogInformation("Uploading document completed");
                    context.Logger.LogDebug($"Adding document reference: DocumentId={upload_result.Value.Id}");
                    // The new item id is passed as the DOCID reference's value and as both of its
                    // other arguments.
                    document_references.Add("DOCID", "Document ID", upload_result.Value.Id, upload_result.Value.Id, upload_result.Value.Id);
                }

                // Success and failure both go through ToActionResult; the reference above is added
                // only on success.
                return upload_result.ToActionResult();
            }
            catch (OneDriveClientException exception) when (exception.StatusCode == HttpStatusCode.Unauthorized)
            {
                // An unauthorised client exception maps to LoginFailed without logging. Other
                // exceptions are logged and returned as Error.
                return new ActionResult(StatusCodes.LoginFailed, exception.Message);
            }
            catch (Exception exception)
            {
                context.Logger.LogWarning(exception, exception.ToString());
                return new ActionResult(StatusCodes.Error, exception.Message);
            }
        }
    }

    /// <summary>
    /// Holds the field values read from the upload field set: the decoded target folder and the
    /// trimmed sub folder path.
    /// </summary>
    internal record DocumentUploadFields
    {
        public IdHandler Folder { get; init; }
        public string SubFolderName { get; init; }
    }

    internal record DocumentUploadSettings
    {
        public bool CreateMissingFolders { get; init; }
    }
}
