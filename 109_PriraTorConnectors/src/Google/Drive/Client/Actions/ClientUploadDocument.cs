/*
 * Uploads a local document into a Google Drive folder through the connector's client. Each call
 * reads the upload settings and the field set into the two records at the end of the file.
 * BrowseStaticFieldValue lets the user pick the Folder field in a browse window and stores the
 * choice as a serialised ItemMoniker. UploadDocumentAsync later deserialises that value and walks
 * the Sub Folder Name path below it, finding or creating each folder. It then uploads the file
 * with the Name field and the custom fields as Drive properties, and records the new file's ID as
 * a document reference.
 */
using Google.Apis.Drive.v3.Data;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Google.Drive.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Google.Drive.Client.Actions
{
    internal class ClientUploadDocument : IAsyncUploadDocument
    {
        /// <summary>
        /// String is the only field type offered; the same array serves as the field set's
        /// available types and as the allowed types of each built-in field.
        /// </summary>
        private static readonly string[] FIELD_TYPES =
        [
            FIELD_TYPE_STRING
        ];

        private const string FIELD_NAME_FOLDER = "Folder";
        private const string FIELD_NAME_SUB_FOLDER_NAME = "Sub Folder Name";
        private const string FIELD_NAME_NAME = "Name";
        private const string FIELD_TYPE_STRING = "String";
        /// <summary>
        /// Key of the checkbox setting; SettingDefinitions registers it and LoadSettings reads it
        /// back under the same key, so both must use this constant.
        /// </summary>
        private const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";

        private readonly Connector _connector;

        public ClientUploadDocument(Connector connector) => _connector = connector;

        /// <summary>
        /// Registers the create-missing-folders checkbox and the shared browse window settings that
        /// LoadSettings later reads; it always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddCheckBoxSetting(CREATE_MISSING_FOLDERS, "Create Missing Folders", "Check this option to automatically create missing sub folders, or leave unchecked to force the upload to fail when a sub folder is missing", "true", "false", false);

            upload_settings.AddBrowseWindowSettings();
            return true;
        }

        /// <summary>
        /// Built again on every call from the current settings, so a change to the checkbox takes
        /// effect on the next upload or browse.
        /// </summary>
        private static ClientUploadDocumentSettings LoadSettings(ISettings action_settings) =>
            new()
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                CreateMissingFolders = action_settings[CREATE_MISSING_FOLDERS].Checked,
            };

        /// <summary>
        /// Arbitrary field names are allowed, so any extra field the user adds reaches LoadFields
        /// as a custom field and ends up as a Drive file property.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            upload_field_set.AddField(FIELD_NAME_FOLDER, "", true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.NotRequired, true);
            upload_field_set.AddField(FIELD_NAME_SUB_FOLDER_NAME, null, true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(FIELD_NAME_NAME, "", true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.NotRequired, true);

            return ActionResult.Ok;
        }

        /// <summary>
        /// No custom fields are offered; returning Cancel leaves the field set as the built-in
        /// fields made it.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token) =>
            Task.FromResult(ActionResult.Cancel);

        /// <summary>
        /// Only the Folder field has a browse action; other field names, or a browse window that
        /// does not return true, fall through to Cancel and leave field_value unchanged.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                var upload_settings_internal = LoadSettings(upload_settings);
                var upload_fields_internal = LoadFields(current_field_set);

                // A client that cannot be created ends the browse with Error, before any window
                // opens.
                if (!_connector.CreateClient(context, connection_settings, out var client))
                    return ActionResult.Error;

                if (field_name == FIELD_NAME_FOLDER)
                {
                    global::Google.Apis.Drive.v3.Data.File selected_folder = null;

                    var mediator = new GoogleDriveBrowseWindowMediator(context, client, BrowseTypes.FOLDER);
                    // The window opens at the folder already stored in the field, if any; only a
                    // true result counts as a selection.
                    if (context.ShowBrowseWindow(mediator, upload_fields_internal.Folder?.Id, upload_settings_internal.BrowseWindowSettings, out selected_folder) == true)
                    {
                        var return_object = new ItemMoniker()
                        {
                            Id = selected_folder.Id,
                            Name = selected_folder.Name,
                        };
                        // Both Id and Name are serialised, so the field can show a readable name
                        // while LoadFields recovers the Id through DeserialiseOrNull.
                        field_value = return_object.Serialise();
                        context.Logger.LogInformation("Item returned = " + field_value);

                        return ActionResult.Ok;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from reading settings or fields, is logged in full
                // and shown to the user, then reported as Error.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);
                return ActionResult.Error;
            }

            return ActionResult.Cancel;
        }

        /// <summary>
        /// Turns the field set into the record used by the upload; Sub Folder Name and Name are
        /// trimmed and fall back to null when empty, and Folder falls back to Constants.DEFAULT_ID
        /// before deserialising.
        /// </summary>
        private static ClientUploadDocumentFields LoadFields(IFieldSet action_field_set)
        {
            var folder = GetFieldValue(FIELD_NAME_FOLDER, action_field_set, Constants.DEFAULT_ID)?.Trim();

            // Ignored custom fields are left out; two fields with the same name make ToDictionary
            // throw, which the callers' catch blocks turn into Error.
            var target_fields = action_field_set.CustomFields.Where(field => !field.IsIgnored);

            return new()
            {
                Folder = ItemMoniker.DeserialiseOrNull(folder),
                SubFolderName = GetFieldValue(FIELD_NAME_SUB_FOLDER_NAME, action_field_set, null)?.Trim(),
                Name = GetFieldValue(FIELD_NAME_NAME, action_field_set, null)?.Trim(),
                CustomProperties = target_fields.ToDictionary(field => field.Name, field => field.Value),
            };
        }

        /// <summary>
        /// Looks the field up by name and substitutes default_value when the stored value is null
        /// or empty; for example an empty Name gives the null passed by LoadFields.
        /// </summary>
        private static string GetFieldValue(string field_name, IFieldSet action_field_set, string default_value = "")
        {
            var field_value = action_field_set.Fields[field_name].Value;
            if (string.IsNullOrEmpty(field_value))
                field_value = default_value;

            return field_value;
        }

        /// <summary>
        /// Builds only the file metadata; the parent folder is not set here but passed separately
        /// to UploadFileAsync.
        /// </summary>
        private static File LoadDocument(ClientUploadDocumentFields client_upload_document_fields) =>
            new()
            {
                Name = client_upload_document_fields.Name,
                Properties = client_upload_document_fields.CustomProperties,
            };

        /// <summary>
        /// Resolves the target folder first, then uploads, so a failure while finding or creating a
        /// sub folder stops the call before any file is sent.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            // Upload Document
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out var client))
                    return ActionResult.Error;

                ClientResult<File> result = null;

                const int progress_increments = 2;
                var settings = LoadSettings(upload_settings);
                var fields = LoadFields(upload_field_set);
                // Stays null when no Folder was chosen, and that null goes unchanged to the first
                // folder listing and to the upload.
                var parent_folder = fields.Folder?.Id;

                // Split our Subfolder NAME If it is a string, create folders if necessary
                // and get the final Upload Folder ID
                if (fields.SubFolderName != null)
                {
                    // Empty segments are dropped; for example, if '/' is a separator, "A//B/"
                    // gives ["A", "B"], and a name of only separators gives no segments, so the
                    // upload goes straight into the chosen folder.
                    var folder_names = fields.SubFolderName
                                             .Split(Constants.FOLDER_PATH_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);

                    foreach (var current_sub_folder_name in folder_names)
                    {
                        // Each path segment lists the children of the current parent, so a path of
                        // n segments costs n listing calls plus any folder creations.
                        var task = await client.GetFolderChildrenAsync(parent_folder).ConfigureAwait(false);
                        if (!task.Success)
                        {
                            context.LogUserErrorMessage(task?.ErrorMessage);
                            return ActionResult.Error;
                        }

                        // Only items with the folder MIME type can match, the name comparison
                        // ignores case, and when several folders share a name the first one listed
                        // is used.
                        var existing_folder = task.Value.Where(x => x.MimeType == Constants.FOLDER_MIMETYPE).FirstOrDefault(x => string.Equals(x.Name, current_sub_folder_name, StringComparison.InvariantCultureIgnoreCase));
                        if (existing_folder == null)
                        {
                            if (settings.CreateMissingFolders)
                            {
                                var subfolder_result = await client.CreateFolderAsync(current_sub_folder_name, parent_folder).ConfigureAwait(false);
                                if (!subfolder_result.Success)
                                {
                                    // A cancelled creation is returned without a user message; any
                                    // other failure is shown first.
                                    if (!subfolder_result.Cancelled)
                                        context.LogUserErrorMessage(subfolder_result?.ErrorMessage);
                                    return subfolder_result.ToActionResult();
                                }

                                // If sub folder successfully created, set the parent folder id to it
                                // so any later sub folders are created in this folder
                                parent_folder = subfolder_result.Value.Id;
                                continue;
                            }
                            else
                            {
                                // With the checkbox unchecked, a missing segment stops the upload
                                // with Error; no folder is created on this path.
                                context.LogUserErrorMessage("Unable to create the missing subfolder as 'Create Missing Folders' setting is not checked");
                                return ActionResult.Error;
                            }
                        }

                        // Set the parent folder to the found folder's id
                        // so any later sub folders are created in this folder
                        parent_folder = existing_folder.Id;
                    }
                }

                // Let the user know what is going on to prevent the spinning donut
                using (var progress = context.ProgressItems.CreateItem("Uploading file to Google Drive ... Please wait", "", progress_increments))
                {
                    progress.StatusMessage = "Uploading document to Google Drive";

                    var item_to_upload = LoadDocument(fields);

                    // Uploads into the last folder resolved by the loop, or into the chosen Folder
                    // when there is no sub folder path.
                    result = await client.UploadFileAsync(document_path, item_to_upload, parent_folder).ConfigureAwait(false);

                    if (result.Success)
                    {
                        progress.Complete("Uploading document completed");
                        context.Logger.LogDebug("Adding document reference: DocumentId=" + result.Value.Id);
                        // The new file's Drive ID is recorded under the DOCID key, filling all
                        // three value slots of the reference.
                        document_references.Add("DOCID", "Document ID", result.Value.Id, result.Value.Id, result.Value.Id, DocumentReferenceTypes.Id);
                    }
                    else if (!result.Cancelled)
                    {
                        context.LogUserErrorMessage(result?.ErrorMessage);
                    } // Progress Control will self close on dispose

                    // Returned inside the using block, so the progress item is disposed after the
                    // result is built, on success and on failure alike.
                    return result.ToActionResult();
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("UploadDocumentAsync Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }
    }

    /// <summary>
    /// Field values after LoadFields has trimmed them and applied defaults; CustomProperties
    /// becomes the Drive file's Properties.
    /// </summary>
    internal record ClientUploadDocumentFields
    {
        public ItemMoniker Folder { get; init; }

        public string SubFolderName { get; init; }

        public string Name { get; init; }

        public Dictionary<string, string> CustomProperties { get; init; }
    }

    /// <summary>
    /// Settings after LoadSettings; CreateMissingFolders decides whether missing sub folder
    /// segments are created or fail the upload.
    /// </summary>
    internal record ClientUploadDocumentSettings
    {
        public bool CreateMissingFolders { get; init; }

        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
    }
}
