/*
 * Uploads a file to a document-management API as a new document, then optionally files it into a
 * folder of its matter. SettingDefinitions and GetBuiltinUploadFieldsAsync declare the checkbox
 * setting and the built-in fields a mapping supplies. UploadDocumentAsync reads those same keys
 * back into a create model and posts the file. It then records the returned document ID as a
 * reference and, when a folder field is set, hands off to AddDocumentToFolder. A folder is found
 * either by ID in the flattened folder tree, or by a backslash-separated name path that
 * GetSubFolderIdByNameAsync walks level by level, creating missing levels if the setting allows.
 * The only instance state is the connector, which builds a fresh API client for each upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Leap.ApiClients.Models;
using PriraTor.Connectors.Leap.ApiClients.Models.Extensions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Leap.Common;
using PriraTor.Connectors.Leap.Common.Upload;


namespace PriraTor.Connectors.Leap.Service.Actions
{
    public class DocumentUpload : IUpload
    {
        /// <summary>
        /// Field keys used both when declaring fields and when reading them back through
        /// UploadFieldReader, so each pair must stay identical.
        /// </summary>
        private const string STAFF_INITIALS = "Staff Initials";
        private const string MATTER_ID = "Matter Id";
        private const string DOC_NAME = "Doc Name";
        private const string DOC_TYPE_ID = "DocType Id";
        private const string DELETE_CODE = "Delete Code";
        private const string CREATED_DATE = "Created Date";
        private const string FOLDER_ID = "Folder Id";
        private const string FOLDER_NAME = "Folder Name";

        /// <summary>
        /// Type names passed as the default field type for each declared field.
        /// </summary>
        private const string FIELD_TYPE_STRING = "String";
        private const string FIELD_TYPE_DOC_TYPE = "DocTypeIdEnum";
        private const string FIELD_TYPE_DATE = "Date";
        private const string FIELD_TYPE_GUID = "Guid";
        private const string FIELD_TYPE_INTEGER = "Integer";

        /// <summary>
        /// Setting key shared by SettingDefinitions, which registers it, and LoadSettings, which
        /// reads it; renaming one without the other breaks the lookup.
        /// </summary>
        private const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";
        
        /// <summary>
        /// Assigned to the field set's AvailableFieldTypes when the built-in fields are declared.
        /// </summary>
        private static readonly string[] CUSTOM_FIELD_TYPES = new string[]
        {
            FIELD_TYPE_STRING,
            FIELD_TYPE_DOC_TYPE,
            FIELD_TYPE_DATE,
            FIELD_TYPE_GUID
        };
        
        private readonly Connector _connector;
        

        public DocumentUpload(Connector connector)
        {
            _connector = connector;
        }


        /// <summary>
        /// Registers the single checkbox that decides whether GetSubFolderIdByNameAsync may create
        /// folders; returns true after adding it.
        /// </summary>
        public bool SettingDefinitions(
            IContext context,
            ISettings upload_settings)
        {
            upload_settings.AddCheckBoxSetting(
                CREATE_MISSING_FOLDERS,
                "Create Missing Folders",
                "Check this option to automatically create missing sub folders, or leave unchecked to force the upload to fail when a sub folder is missing",
                "true", "false",
                false);

            return true;
        }


        /// <summary>
        /// Reads the Checked state of the checkbox registered by SettingDefinitions, so it depends
        /// on that key having been defined for the action.
        /// </summary>
        private static DocumentUploadSettings LoadSettings(
            ISettings action_settings)
        {
            return new DocumentUploadSettings()
            {
                CreateMissingFolders = action_settings[CREATE_MISSING_FOLDERS].Checked
            };
        }


        /// <summary>
        /// Declares the eight built-in fields, all with order 0 and group order 0. Staff Initials,
        /// Matter Id, Doc Name, DocType Id and Delete Code are marked as values that must be
        /// supplied. Created Date, Folder Id and Folder Name are optional. Matter Id being required
        /// matters later, because folder filing reads MatterId.Value. The method does no I/O and
        /// completes synchronously.
        /// </summary>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(
            IContext context,
            ISettings connection_settings,
            PriraTor.Connectors.Sdk.Service.Authorisation.ClientAuthorisation client_authorisation,
            ISettings upload_settings,
            IFieldSetDefinition upload_field_set,
            CancellationToken cancellation_token)
        {
            upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;
            
            upload_field_set.AddField(
                STAFF_INITIALS,
                "",
                true,
                UploadFieldTypes.STRING_FIELD_TYPES,
                FIELD_TYPE_STRING,
                field_order: 0,
                field_group_order: 0,
                value_required_type: ValueRequiredTypes.MUST_SUPPLY_VALUE);

            upload_field_set.AddField(
                MATTER_ID,
                "",
                true,
                UploadFieldTypes.GUID_FIELD_TYPES,
                FIELD_TYPE_GUID,
                field_order: 0,
                field_group_order: 0,
                value_required_type: ValueRequiredTypes.MUST_SUPPLY_VALUE);

            upload_field_set.AddField(
                DOC_NAME,
                "",
                true,
                UploadFieldTypes.STRING_FIELD_TYPES,
                FIELD_TYPE_STRING,
                field_order: 0,
                field_group_order: 0,
                value_required_type: ValueRequiredTypes.MUST_SUPPLY_VALUE);

            upload_field_set.AddField(
                DOC_TYPE_ID,
                "",
                true,
                UploadFieldTypes.DOC_TYPE_FIELD_TYPES,
                FIELD_TYPE_DOC_TYPE,
                field_order: 0,
                field_group_order: 0,
                value_required_type: ValueRequiredTypes.MUST_SUPPLY_VALUE);

            upload_field_set.AddField(
                DELETE_CODE,
                "",
                true,
                UploadFieldTypes.NUMBER_FIELD_TYPES,
                FIELD_TYPE_INTEGER,
                field_order: 0,
                field_group_order: 0,
                value_required_type: ValueRequiredTypes.MUST_SUPPLY_VALUE);

            upload_field_set.AddField(
                CREATED_DATE,
                "",
                true,
                UploadFieldTypes.DATE_FIELD_TYPES,
                FIELD_TYPE_DATE,
                field_order: 0,
                field_group_order: 0,
                value_required_type: ValueRequiredTypes.OPTIONAL_VALUE);

            upload_field_set.AddField(
                FOLDER_ID,
                "",
                true,
                UploadFieldTypes.STRING_FIELD_TYPES,
                FIELD_TYPE_STRING,
                field_order: 0,
                field_group_order: 0,
                value_required_type: ValueRequiredTypes.OPTIONAL_VALUE);

            upload_field_set.AddField(
                FOLDER_NAME,
                "",
                true,
                UploadFieldTypes.STRING_FIELD_TYPES,
                FIELD_TYPE_STRING,
                field_order: 0,
                field_group_order: 0,
                value_required_type: ValueRequiredTypes.OPTIONAL_VALUE);
            
            return Task.FromResult(new ActionResult(StatusCodes.SUCCESSFUL));
        }


        /// <summary>
        /// Adds no custom fields and reports success straight away.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(
            IContext context,
            ISettings connection_settings,
            PriraTor.Connectors.Sdk.Service.Authorisation.ClientAuthorisation client_authorisation,
            ISettings upload_settings,
            IFieldSet current_field_set,
            ICustomFields custom_fields,
            CancellationToken cancellation_token)
        {
            return Task.FromResult(new ActionResult(StatusCodes.SUCCESSFUL));
        }


        /// <summary>
        /// Holds the two optional folder fields; either one being non-empty triggers folder filing
        /// after the upload.
        /// </summary>
        private class FolderMapping
        {
            public string FolderId { get; set; }
            public string FolderName { get; set; }
        }
        

        /// <summary>
        /// Reads both folder fields as strings; the caller tests them with IsNullOrEmpty, so an
        /// empty and an absent value are treated alike.
        /// </summary>
        private static FolderMapping LoadFolderMappingFromFields(
            IFieldSet action_field_set)
        {
            var reader = new UploadFieldReader(action_field_set.BuiltinFields);
            return new FolderMapping
            {
                FolderId = reader.GetString(FOLDER_ID),
                FolderName = reader.GetString(FOLDER_NAME),
            };
        }


        /// <summary>
        /// Builds the create model from the mapped fields. A missing DocType Id falls back to
        /// DocTypeIdEnum._1, and a null Delete Code becomes 0. FileType is not set here; the caller
        /// fills it from the file path.
        /// </summary>
        private static DocumentCreate LoadDocumentModelFromFields(
            IFieldSet action_field_set)
        {
            var reader = new UploadFieldReader(action_field_set.BuiltinFields);
            return new DocumentCreate
            {
                StaffInitials = reader.GetString(STAFF_INITIALS),
                MatterId = reader.GetNullableGuid(MATTER_ID),
                DocName = reader.GetString(DOC_NAME),
                DocTypeId = reader.GetEnumOrDefault<DocumentCreate.DocTypeIdEnum>(DOC_TYPE_ID, DocumentCreate.DocTypeIdEnum._1),
                DeleteCode = reader.GetNullableInteger(DELETE_CODE) ?? 0,
                CreatedDate = reader.GetNullableDateTimeOffset(CREATED_DATE),
            };
        }


        /// <summary>
        /// Builds a client, posts the document, and adds its ID as a reference. Then, only if a
        /// folder field is set, the folder step's result replaces the upload result as the return
        /// value. Any exception along the way is turned into a FAILED result.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(
            IContext context,
            ISettings connection_settings,
            PriraTor.Connectors.Sdk.Service.Authorisation.ClientAuthorisation client_authorisation,
            ISettings upload_settings,
            IFieldSet upload_field_set,
            string document_path,
            string index_file_path,
            IDocumentReferenceCollection document_references,
            CancellationToken cancellation_token)
        {
            try
            {
                // If the client cannot be created, the status and message are returned before any
                // field is read or request is sent.
                var statusCode = _connector.CreateClient(context, connection_settings, client_authorisation, out var leapClient, out var errorMessage, 200);
                if (statusCode != StatusCodes.SUCCESSFUL)
                {
                    return new(statusCode, errorMessage);
                }

                var folder_mapping = LoadFolderMappingFromFields(upload_field_set);
                var document = LoadDocumentModelFromFields(upload_field_set);
                // The file type is the path's extension without its dot; for example,
                // "C:\docs\letter.pdf" gives ".pdf", then "pdf". A path with no extension gives an
                // empty string.
                document.FileType = System.IO.Path.GetExtension(document_path).TrimStart('.');

                var settings = LoadSettings(upload_settings);

                var result = await leapClient.DocumentsPostAsync(document, document_path).ConfigureAwait(false);

                if (result.Success)
                {
                    // DocumentId is nullable; if it were null, .Value would throw
                    // InvalidOperationException, which the catch below turns into FAILED.
                    var document_id = result.Value.DocumentId.Value;

                    var doc_ref_value = document_id.ToString();
                    context.Logger.LogDebug($"Adding document reference: DocumentId={doc_ref_value}");
                    // The reference is added before any folder work, so it stays recorded even
                    // when filing into a folder later fails.
                    document_references.Add("DOCID", "Document ID", doc_ref_value, doc_ref_value, doc_ref_value, DocumentReferenceTypes.STRING);

                    // When either folder field is set, the document is already created, and any
                    // folder failure is what the caller sees.
                    if (!string.IsNullOrEmpty(folder_mapping.FolderId) || !string.IsNullOrEmpty(folder_mapping.FolderName))
                    {
                        return await AddDocumentToFolder(context, leapClient, document.MatterId.Value, folder_mapping, document_id, settings.CreateMissingFolders).ConfigureAwait(false);
                    }
                }
                else if (!result.Cancelled)
                {
                    context.Logger.LogWarning(result.ErrorMessage);
                }

                return result.ToActionResult();
            }
            catch (Exception ex)
            {
                // Catches failures from both the upload and the folder step, logs the full
                // exception, and returns only its message.
                context.Logger.LogWarning(ex, ex.ToString());
                return new(StatusCodes.FAILED, $"UploadDocumentAsync Ex: {ex.Message}");
            }
        }


        /// <summary>
        /// Fetches the matter's folder tree, resolves the target folder ID, then posts a request
        /// adding the single document to it. When both fields are set, FolderId wins and FolderName
        /// is ignored. An ID is only looked up and never created.
        /// </summary>
        private async Task<ActionResult> AddDocumentToFolder(
            IContext context,
            ApiClients.LeapClient client,
            Guid matter_id,
            FolderMapping folder_mapping,
            Guid document_id,
            bool create_missing_folders)
        {
            string folder_id = null;
            var result = await client.MatterFoldersGetAsync(matter_id).ConfigureAwait(false);
            if (!result.Success)
            {
                context.Logger.LogWarning(result.ErrorMessage);
                return new(result.ToStatusCode(), result.ErrorMessage);
            }

            if (!string.IsNullOrEmpty(folder_mapping.FolderId))
            {
                // Flatten lets the ID match a folder at any depth; an ID not in the tree leaves
                // folder_id null, which leads to the failure at the end.
                var folder = result.Value?.Flatten()?.FirstOrDefault(x => x.FolderId == folder_mapping.FolderId);
                folder_id = folder?.FolderId;
            }
            else if (!string.IsNullOrEmpty(folder_mapping.FolderName))
            {
                // The name is treated as a backslash path and resolved, or built, level by level.
                var get_folder_id_result = await GetSubFolderIdByNameAsync(context, client, matter_id, folder_mapping.FolderName, create_missing_folders).ConfigureAwait(false);
                folder_id = get_folder_id_result.folder_id;
                // A non-success status from the path walk is returned as is; a success with a null
                // ID falls through to the not-found failure below.
                if (get_folder_id_result.action_result.Status != StatusCodes.SUCCESSFUL)
                {
                    return get_folder_id_result.action_result;
                }
            }

            if (folder_id != null)
            {
                // The request lists just this one document, by its ID string.
                var request = new AddDocumentsRequest
                {
                    FolderId = folder_id,
                    Docs = new List<string> { document_id.ToString() },
                };

                var add_result = await client.MatterFoldersAddDocumentsPostAsync(matter_id, folder_id, request).ConfigureAwait(false);
                if (!add_result.Success)
                {
                    context.Logger.LogWarning(add_result.ErrorMessage);
                    return new(add_result.ToStatusCode(), add_result.ErrorMessage);
                }

                return new(StatusCodes.SUCCESSFUL);
            }


            // Reached when the ID was not in the tree, or when a name path stopped at a missing
            // level because creation was off.
            context.Logger.LogWarning($"Unable to find or create the folder '{folder_mapping.FolderName ?? folder_mapping.FolderId}' in Matter '{matter_id}'");
            return new(StatusCodes.FAILED, $"Unable to find or create the folder '{folder_mapping.FolderName ?? folder_mapping.FolderId}' in Matter '{matter_id}'");
        }


        /// <summary>
        /// Walks the path from the matter's top-level folders down, matching each segment by name.
        /// It returns the ID of the last level resolved, or null with a SUCCESSFUL status when a
        /// level is missing and creation is off.
        /// </summary>
        private async Task<(ActionResult action_result, string folder_id)> GetSubFolderIdByNameAsync(
            IContext context,
            ApiClients.LeapClient client,
            Guid matter_id,
            string sub_folder_path,
            bool create_missing_folders)
        {
            string? current_id = null;
            // Leading and trailing backslashes are trimmed before splitting. For example,
            // "\Letters\Outgoing\" becomes "Letters\Outgoing", and the queue holds "Letters", then
            // "Outgoing". A null or empty path leaves a queue with one empty segment.
            sub_folder_path = (sub_folder_path ?? string.Empty).Trim('\\');
            var queue = new System.Collections.Generic.Queue<string>(sub_folder_path.Split('\\'));

            var result = await client.MatterFoldersGetAsync(matter_id).ConfigureAwait(false);
            if (!result.Success)
            {
                context.Logger.LogWarning(result.ErrorMessage);
                return (new(result.ToStatusCode(), result.ErrorMessage), null);
            }

            // Top-level folders keyed by ID; two folders with the same ID at one level would make
            // ToDictionary throw, which the upload's catch turns into FAILED.
            var folders = result.Value.ToDictionary(x => x.FolderId, x => x);
            // IDs of the resolved path from the root, kept so the walk can descend again after the
            // folder tree is reloaded.
            var parent_ids = new List<string>();

            while (queue.Any())
            {
                var current_folder_name = queue.Dequeue();
                context.Logger.LogInformation("Looking for sub folder: " + current_folder_name);

                // Captured before current_id is overwritten, so a folder created for this segment
                // goes under the previous level, or at the top when this is the first segment.
                var parent_id = current_id;

                // Matching ignores case under the current culture, and the first sibling with a
                // matching name wins.
                current_id = folders?.Values.Where(x => string.Equals(x.FolderName, current_folder_name, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault()?.FolderId;
                if (current_id != null && folders.TryGetValue(current_id, out var current_folder))
                {
                    // Descends to the matched folder's children; with no children, folders becomes
                    // null and the next segment cannot match.
                    folders = current_folder?.Folders?.ToDictionary(x => x.FolderId, x => x);
                    parent_ids.Add(current_id);
                }

                // Without creation, stopping here leaves current_id null, so the caller reports
                // that the folder cannot be found.
                if (current_id == null && !create_missing_folders)
                {
                    break;
                }

                if (current_id == null && create_missing_folders)
                {
                    // A fresh GUID string is drawn until it clashes with no sibling ID at this
                    // level.
                    var existing_ids = folders?.Values.Select(x => x.FolderId).ToHashSet();

                    string? new_id;
                    do
                    {
                        new_id = Guid.NewGuid().ToString();
                    } while (existing_ids?.Contains(new_id) == true);

                    var folder_request = new List<MatterDocFoldersJson>
                    {
                        new()
                        {
                            FolderId = new_id,
                            FolderName = current_folder_name,
                            ParentId = parent_id
                        }
                    };

                    // The created folder is given the ID chosen above and is parented on
                    // parent_id.
                    var create_folder_result = await client.MatterFoldersPostAsync(matter_id, folder_request).ConfigureAwait(false);
                    if (!create_folder_result.Success)
                    {
                        context.Logger.LogWarning(create_folder_result.ErrorMessage);
                        return (new(create_folder_result.ToStatusCode(), create_folder_result.ErrorMessage), null);
                    }

                    // The whole tree is reloaded so that the new folder appears in it, and the
                    // walk then starts again from the top.
                    var new_result = await client.MatterFoldersGetAsync(matter_id).ConfigureAwait(false);
                    if (!new_result.Success)
                    {
                        context.Logger.LogWarning(new_result.ErrorMessage);
                        return (new(new_result.ToStatusCode(), new_result.ErrorMessage), null);
                    }

                    folders = new_result.Value.ToDictionary(x => x.FolderId, x => x);
                    current_id = new_id;
                    parent_ids.Add(current_id);

                    // Re-descends along the recorded IDs. For example, for the path "A\B" where A
                    // exists as a1 and B was just created as b2, it goes from the root to a1's
                    // children, then to b2's children, ready for the next segment.
                    foreach (var id in parent_ids)
                    {
                        if (folders != null && folders.TryGetValue(id, out current_folder))
                        {
                            folders = current_folder?.Folders?.ToDictionary(x => x.FolderId, x => x);
                        }
                    }
                }
            }

            // The status is SUCCESSFUL even when current_id is null; the caller treats a null ID
            // as not found.
            return (new ActionResult(StatusCodes.SUCCESSFUL), current_id);
        }
    }
}
