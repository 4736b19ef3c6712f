/*
 * Describes and runs a document upload action: it registers one checkbox setting and eight
 * built-in fields, offers browse dialogs for the matter, document type and folder fields, and
 * uploads files. For each upload, a client is built from the connection settings, the built-in
 * fields are read into a document create model and a folder target, the file is posted, and its
 * returned id is recorded as a document reference. When a folder id or name is given,
 * AddDocumentToFolder resolves it and adds the document to that folder. A name is a
 * backslash-separated path that GetSubFolderIdByNameAsync walks, creating missing levels if the
 * setting allows. API failures are logged, shown to the user unless cancelled, and returned as the
 * action result.
 */
using PriraTor.Connectors.Leap.ApiClients.Models;
using PriraTor.Connectors.Leap.ApiClients.Models.Extensions;
using PriraTor.Connectors.Leap.Common;
using PriraTor.Connectors.Leap.Common.Upload;
using PriraTor.Connectors.Leap.UI;
using PriraTor.Connectors.Leap.UI.WPF;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using DocumentUploadSettings = PriraTor.Connectors.Leap.Service.Actions.DocumentUploadSettings;

namespace PriraTor.Connectors.Leap.Client.Actions
{
    /// <summary>
    /// The only instance state is the connector, so each public method builds its own API client
    /// from the connection settings it is given.
    /// </summary>
    public class DocumentUpload : IAsyncUploadDocument
    {
        //Builtin field names:
        private const string STAFF_INITIALS = "Staff Initials";
        private const string MATTER_ID = "Matter Id";
        private const string DOC_NAME = "Doc Name";
        private const string DOC_TYPE_ID = "DocType Id";
        private const string DELETE_CODE = "Delete Code";
        private const string CREATED_DATE = "Created Date";
        private const string FOLDER_ID = "Folder Id";
        private const string FOLDER_NAME = "Folder Name";
        /// <summary>
        /// Key of the action setting defined in SettingDefinitions and read back in LoadSettings,
        /// not an upload field name like the constants above.
        /// </summary>
        private const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";


        private readonly Connector _connector;

        /// <summary>
        /// Field formats offered for the field set; "DocTypeIdEnum" matches the format string given
        /// to the DocType Id field below.
        /// </summary>
        private static readonly string[] CUSTOM_FIELD_TYPES = new string[] { "String", "DocTypeIdEnum", "Date", "Guid", };

        public DocumentUpload(
            Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(
            IContext context,
            ISettings setting_definitions)
        {
            // Registers one checkbox keyed by CREATE_MISSING_FOLDERS; its state later decides
            // whether GetSubFolderIdByNameAsync posts new folders for missing path segments or
            // leaves the folder unresolved.
            setting_definitions.AddCheckBoxSetting(
                CREATE_MISSING_FOLDERS,
                "Create Missing Folders",
                "Check this option to automatically create missing sub folders, or leave unchecked to force the upload to fail when a sub folder is missing",
                "true",
                "false",
                false,
                null, null);
            return true;
        }

        private static DocumentUploadSettings LoadSettings(
            ISettings action_settings)
        {
            // Only the checkbox's Checked state is copied, so this object carries a single flag
            // into the folder step of UploadDocumentAsync.
            return new DocumentUploadSettings
            {
                CreateMissingFolders = action_settings[CREATE_MISSING_FOLDERS].Checked,
            };
        }


        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;

            // Eight built-in fields are declared; the three passed true as the last argument
            // (Matter Id, DocType Id, Folder Id) are exactly the three that BrowseStaticFieldValue
            // can browse for.
            upload_field_set.AddField(
                STAFF_INITIALS,
                string.Empty,
                true,
                UploadFieldTypes.STRING_FIELD_TYPES,
                FieldFormat.String.ToString(),
                0,
                0,
                ValueRequiredTypes.Value,
                false);

            upload_field_set.AddField(
                MATTER_ID,
                string.Empty,
                true,
                UploadFieldTypes.GUID_FIELD_TYPES,
                FieldFormat.Guid.ToString(),
                0,
                0,
                ValueRequiredTypes.Value,
                true);

            upload_field_set.AddField(
                DOC_NAME,
                string.Empty,
                true,
                UploadFieldTypes.STRING_FIELD_TYPES,
                FieldFormat.String.ToString(),
                0,
                0,
                ValueRequiredTypes.Value,
                false);

            upload_field_set.AddField(
                DOC_TYPE_ID,
                string.Empty,
                true,
                UploadFieldTypes.DOC_TYPE_FIELD_TYPES,
                "DocTypeIdEnum",
                0,
                0,
                ValueRequiredTypes.Value,
                true);

            upload_field_set.AddField(
                DELETE_CODE,
                string.Empty,
                true,
                UploadFieldTypes.NUMBER_FIELD_TYPES,
                FieldFormat.Integer.ToString(),
                0,
                0,
                ValueRequiredTypes.Value,
                false);

            // Created Date and both folder fields use ValueRequiredTypes.None, unlike the first
            // five; an upload with neither folder field filled skips the folder step entirely.
            upload_field_set.AddField(
                CREATED_DATE,
                string.Empty,
                true,
                UploadFieldTypes.DATE_FIELD_TYPES,
                FieldFormat.Date.ToString(),
                0,
                0,
                ValueRequiredTypes.None,
                false);

            upload_field_set.AddField(
                FOLDER_ID,
                string.Empty,
                true,
                UploadFieldTypes.STRING_FIELD_TYPES,
                FieldFormat.String.ToString(),
                0,
                0,
                ValueRequiredTypes.None,
                true);

            upload_field_set.AddField(
                FOLDER_NAME,
                string.Empty,
                true,
                UploadFieldTypes.STRING_FIELD_TYPES,
                FieldFormat.String.ToString(),
                0,
                0,
                ValueRequiredTypes.None,
                false);

            return ActionResult.Success;
        }


        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            // No custom fields are added; the task completes at once with the default ActionResult
            // value.
            return Task.FromResult<ActionResult>(default);
        }


        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                // The Matter and Folder browsers need the client; if it cannot be created the
                // browse fails before any dialog opens, even for DocType Id, which does not use
                // it.
                if (!_connector.CreateClient(context, connection_settings, out var client))
                {
                    return ActionResult.Error;
                }

                switch (field_name)
                {
                    case MATTER_ID:
                        {
                            // Only the first selected matter is used; a selected matter whose
                            // MatterId is null clears the field to an empty string, while an empty
                            // selection leaves field_value as it was.
                            ActionResult action_result = new Search<SearchSettings>(_connector, new SearchMatters()).ShowSearchForm(context, client, null, null, out IReadOnlyCollection<object> items);
                            if (action_result == ActionResult.Success)
                            {
                                if (items is not null && items.Any())
                                {
                                    var matter = items.Cast<MatterSearchItem>().FirstOrDefault();
                                    var matter_id = matter?.MatterId;
                                    field_value = matter_id.HasValue ? $"{matter_id}" : "";
                                }
                            }
                            return action_result;
                        }
                    case DOC_TYPE_ID:
                        {
                            var list_names = new List<string>();
                            var list_values = new List<string>();
                            // ChooseDocType fills both lists, but the first entry of the names
                            // list, not of the values list, becomes the field value, which
                            // LoadDocumentModelFromFields later reads as a DocTypeIdEnum.
                            ActionResult action_result = BrowseDocTypes.ChooseDocType(context, false, list_names, list_values);
                            if (action_result == ActionResult.Success)
                            {
                                if (list_names is not null && list_names.Any())
                                {
                                    field_value = list_names.First();
                                }
                            }
                            return action_result;
                        }
                    case FOLDER_ID:
                        // The browse window lists folders through the client; the selected
                        // object's id is written only on success, so other results leave
                        // field_value unchanged.
                        var result = DialogUtil.ShowBrowseWindowForId(
                            context,
                            new LeapBrowseWindowMediator(
                                context.Logger,
                                client,
                                BrowseTypes.FOLDER),
                            null);
                        if (result.Result == ActionResult.Success)
                        {
                            field_value = result.BrowseObjectId;
                        }
                        return result.Result;
                }

                // Field names without a browser fall through to the default ActionResult value.
                return default;
            }
            catch (Exception ex)
            {
                // Exceptions from client creation or any dialog are logged with their full text,
                // shown to the user by message only, and reported as Error.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {ex.Message}");
                return ActionResult.Error;
            }
        }


        /// <summary>
        /// Folder target read from the built-in fields; a non-empty FolderId takes precedence over
        /// FolderName in AddDocumentToFolder.
        /// </summary>
        private class FolderMapping
        {
            public string FolderId { get; set; }

            public string FolderName { get; set; }
        }

        private static FolderMapping LoadFolderMappingFromFields(IFieldSet action_field_set)
        {
            var builtin_fields = new UploadFieldReader(action_field_set.BuiltinFields);

            return new()
            {
                FolderId = builtin_fields.GetString(FOLDER_ID),
                FolderName = builtin_fields.GetString(FOLDER_NAME),
            };
        }

        /// <summary>
        /// Maps built-in fields onto the create model: Email is the fallback handed to
        /// GetEnumOrDefault for DocType Id, and a missing Delete Code becomes 0. FileType is left
        /// unset here; UploadDocumentAsync fills it from the file path.
        /// </summary>
        private static DocumentCreate LoadDocumentModelFromFields(IFieldSet action_field_set)
        {
            var builtin_fields = new UploadFieldReader(action_field_set.BuiltinFields);

            return new()
            {
                StaffInitials = builtin_fields.GetString(STAFF_INITIALS),
                MatterId = builtin_fields.GetNullableGuid(MATTER_ID),
                DocName = builtin_fields.GetString(DOC_NAME),
                DocTypeId = builtin_fields.GetEnumOrDefault<DocumentCreate.DocTypeIdEnum>(DOC_TYPE_ID, DocumentCreate.DocTypeIdEnum.Email),
                DeleteCode = builtin_fields.GetNullableInteger(DELETE_CODE) ?? 0,
                CreatedDate = builtin_fields.GetNullableDateTimeOffset(CREATED_DATE),
            };
        }

        [SuppressMessage("Major Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                // Get the configured API client
                if (!_connector.CreateClient(context, connection_settings, out var client))
                {
                    return ActionResult.Error;
                }

                // Load folder info from fields
                 FolderMapping folder_mapping = LoadFolderMappingFromFields(upload_field_set);

                // Load the document as we will need the MatterId
                DocumentCreate document = LoadDocumentModelFromFields(upload_field_set);
                // Example: "C:\docs\Letter.pdf" gives ".pdf", trimmed to "pdf"; a path with no
                // extension gives an empty FileType.
                document.FileType = Path.GetExtension(document_path).TrimStart('.');

                // Load custom settings
                var settings = LoadSettings(upload_settings);

                // The file is posted before any folder work, so the document exists even if
                // placing it in a folder fails later.
                var result = await client.DocumentsPostAsync(document, document_path).ConfigureAwait(false);

                if (result.Success)
                {
                    // On success the returned DocumentId is read with .Value and recorded as a
                    // DOCID reference before the folder step, so a later folder error still leaves
                    // the reference added while the method returns that error.
                    var doc_id = result.Value.DocumentId.Value;
                    var doc_id_str = $"{doc_id}";
                    context.Logger.LogDebug("Adding document reference: DocumentId=" + doc_id_str);
                    document_references.Add("DOCID", "Document ID", doc_id_str, doc_id_str, doc_id_str, DocumentReferenceTypes.IDs);

                    // Add to Folder
                    if (!(string.IsNullOrEmpty(folder_mapping.FolderId) && string.IsNullOrEmpty(folder_mapping.FolderName)))
                    {
                        return await AddDocumentToFolder(context, client, document.MatterId.Value, folder_mapping, doc_id, settings.CreateMissingFolders).ConfigureAwait(false);
                    }
                }
                else
                {
                    // Failures are always logged, but the user message is skipped when the call
                    // was cancelled; the same pattern repeats for each API call below.
                    context.Logger.LogWarning(result.ErrorMessage);
                    if (!result.Cancelled)
                    {
                        context.LogUserErrorMessage(result.ErrorMessage);
                    }
                }

                return result.ToActionResult();
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Error;
            }
        }


        /// <summary>
        /// Resolves the target folder within the matter and adds the document to it; returns Error
        /// when no folder id could be found or created.
        /// </summary>
        private async Task<ActionResult> AddDocumentToFolder(
            IContext context,
            ApiClients.LeapClient client,
            Guid matter_id,
            FolderMapping folder_mapping,
            Guid document_id,
            bool create_missing_folders)
        {
            string folder_id = default;
            
            // This fetch serves only the FolderId lookup; the name path branch fetches the tree
            // again on its own.
            var get_folders_result = await client.MatterFoldersGetAsync(matter_id).ConfigureAwait(false);
            if (!get_folders_result.Success)
            {
                context.Logger.LogWarning(get_folders_result.ErrorMessage);
                if (!get_folders_result.Cancelled)
                {
                    context.LogUserErrorMessage(get_folders_result.ErrorMessage);
                }
                return get_folders_result.ToActionResult();
            }



            if (!string.IsNullOrEmpty(folder_mapping.FolderId))
            {
                // Id lookup searches the flattened tree with an ordinal string comparison, so a
                // folder at any depth can match; an unknown id leaves folder_id null and nothing
                // is created for it.
                var folder = get_folders_result.Value?.Flatten()?.FirstOrDefault(x => x.FolderId == folder_mapping.FolderId);
                folder_id = folder?.FolderId;
            }
            else if (!string.IsNullOrEmpty(folder_mapping.FolderName))
            {
                // Name lookup can return Success with a null id when a segment is missing and
                // creation is off; that case falls through to the error below.
                var (action_result, folder_id_out) = await GetSubFolderIdByNameAsync(context, client, matter_id, folder_mapping.FolderName, create_missing_folders).ConfigureAwait(false);
                folder_id = folder_id_out;
                if (action_result != ActionResult.Success)
                {
                    return action_result;
                }
            }

            if (folder_id != null)
            {

                // The folder id goes both into the call's arguments and into the request body,
                // whose Docs list holds the document id as its single entry.
                var add_doc_result = await client.MatterFoldersAddDocumentsPostAsync(matter_id, folder_id,
                    new AddDocumentsRequest
                    {
                        FolderId = folder_id,
                        Docs = new() { $"{document_id}" },
                    }).ConfigureAwait(false);

                if (!add_doc_result.Success)
                {
                    context.Logger.LogWarning(add_doc_result.ErrorMessage);
                    if (!add_doc_result.Cancelled)
                    {
                        context.LogUserErrorMessage(add_doc_result.ErrorMessage);
                    }
                }
                return add_doc_result.ToActionResult();
            }

            // Reached when neither the id nor the name resolved; the message shows FolderName when
            // it is not null, otherwise FolderId.
            context.Logger.LogWarning($"Unable to find or create the folder '{folder_mapping.FolderName ?? folder_mapping.FolderId}' in Matter '{matter_id}'");
            context.LogUserErrorMessage($"Unable to find or create the folder '{folder_mapping.FolderName ?? folder_mapping.FolderId}' in Matter '{matter_id}'");

            return ActionResult.Error;
        }


        /// <summary>
        /// Walks the path one level at a time from the matter's top-level folders, matching names
        /// case-insensitively under the current culture and taking the first match. Example:
        /// "\Correspondence\Outgoing\" is trimmed to "Correspondence\Outgoing" and queues two
        /// segments, while a path of only backslashes becomes one empty segment. Returns the id of
        /// the last segment, or null when a segment was missing and creation is off.
        /// </summary>
        [SuppressMessage("Major Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        private async Task<(ActionResult ActionResult, string FolderId)> GetSubFolderIdByNameAsync(
            IContext context,
            ApiClients.LeapClient client,
            Guid matter_id,
            string sub_folder_path,
            bool create_missing_folders)
        {
            string current_folder_id = default;
            sub_folder_path = (sub_folder_path ?? "").Trim('\\');
            var folders = new Queue<string>(sub_folder_path.Split('\\'));


            var get_folders_result = await client.MatterFoldersGetAsync(matter_id).ConfigureAwait(false);
            if (!get_folders_result.Success)
            {
                context.Logger.LogWarning(get_folders_result.ErrorMessage);
                if (!get_folders_result.Cancelled)
                {
                    context.LogUserErrorMessage(get_folders_result.ErrorMessage);
                }
                return (get_folders_result.ToActionResult(), default);
            }


            // Each level is a dictionary keyed by FolderId built from that level's folders;
            // ToDictionary throws on duplicate ids, which the catch in UploadDocumentAsync turns
            // into Error.
            var folders_lookup = get_folders_result.Value.ToDictionary(x => x.FolderId, x => x);

            // chain holds the ids of the resolved path from the top level down, so the tree can be
            // re-walked after each refetch.
            var chain = new List<string>();
            while (folders.Any())
            {
                string current_folder_name = folders.Dequeue();

                context.Logger.LogInformation("Looking for sub folder: " + current_folder_name);

                // Saved so a folder created for this segment gets the previous segment's folder as
                // ParentId; for the first segment it is null, placing the new folder at the top
                // level.
                var parent_folder_id = current_folder_id;

                // folders_lookup is null after descending into a folder without a child list, so
                // the null-conditional chain yields null and the segment counts as missing.
                current_folder_id = folders_lookup?.Values?.Where(x =>
                        string.Equals(x.FolderName, current_folder_name, StringComparison.CurrentCultureIgnoreCase))
                        .FirstOrDefault()?.FolderId;

                if (current_folder_id != null && folders_lookup != null && folders_lookup.TryGetValue(current_folder_id, out var current_folder))
                {
                    // Descend: the next segment is searched only among this folder's children.
                    folders_lookup = current_folder?.Folders?.ToDictionary(x => x.FolderId, x => x);
                    chain.Add(current_folder_id);
                }

                // A missing segment with the setting off leaves no level to search, so the
                // remaining segments are not found either.
                if (current_folder_id is null && !create_missing_folders)
                {
                    folders_lookup = null;
                }

                if (current_folder_id is null && create_missing_folders)
                {
                    HashSet<string> folder_ids;

                    // Ensure a unique id when generating random GUIDs
                    if(folders_lookup is null)
                    {
                        folder_ids = null;
                    }
                    else
                    {
                        // Ids of the siblings at this level; when there is no level, folder_ids
                        // stays null and the loop below accepts the first GUID.
                        folder_ids = folders_lookup.Values?.Select(x => x.FolderId)?.ToHashSet();
                    }

                    do
                    {
                        current_folder_id = Guid.NewGuid().ToString();
                    }
                    while (folder_ids?.Contains(current_folder_id) == true);

                    var new_folder = new List<MatterDocFoldersJson>()
                    {
                        new MatterDocFoldersJson{ FolderId = current_folder_id, FolderName = current_folder_name,  ParentId = parent_folder_id}
                    };

                    // The new folder is posted with an id chosen here, so its id is known without
                    // reading the response.
                    var create_folder_result = await client.MatterFoldersPostAsync(matter_id, new_folder).ConfigureAwait(false);
                    if (!create_folder_result.Success)
                    {
                        context.Logger.LogWarning(create_folder_result.ErrorMessage);
                        if (!create_folder_result.Cancelled)
                        {
                            context.LogUserErrorMessage(create_folder_result.ErrorMessage);
                        }
                        return (create_folder_result.ToActionResult(), default);
                    }

                    // The whole tree is fetched again so the lookup reflects the new folder; the
                    // chain replay below then walks back down to it from the top.
                    get_folders_result = await client.MatterFoldersGetAsync(matter_id).ConfigureAwait(false);
                    if (!get_folders_result.Success)
                    {
                        context.Logger.LogWarning(get_folders_result.ErrorMessage);
                        if (!get_folders_result.Cancelled)
                        {
                            context.LogUserErrorMessage(get_folders_result.ErrorMessage);
                        }
                        return (get_folders_result.ToActionResult(), default);
                    }
                    folders_lookup = get_folders_result.Value.ToDictionary(x => x.FolderId, x => x);
                    current_folder_id = new_folder.FirstOrDefault().FolderId;

                    chain.Add(current_folder_id);
                    // Replays chain from the top level, each id descending one level, so the
                    // lookup ends at the new folder's children. Example: with chain [A, B] and B
                    // just created, the walk ends on B's children, null or empty, so each later
                    // segment is created under B in turn.
                    foreach (var chain_item in chain)
                    {
                        if (folders_lookup != null && folders_lookup.TryGetValue(chain_item, out var new_folder_chained))
                        {
                            folders_lookup = new_folder_chained?.Folders?.ToDictionary(x => x.FolderId, x => x);
                        }
                    }
                }
            }

            // Success with the last segment's id, which is null when a segment was left
            // unresolved.
            return (ActionResult.Success, current_folder_id);
        }
    }
}
