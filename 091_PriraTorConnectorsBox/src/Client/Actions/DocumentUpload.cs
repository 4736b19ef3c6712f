/*
 * Implements a Box document upload action for the connector SDK: it declares the action's settings
 * and fields, lets the user pick field values from Box, and uploads a file with enterprise
 * metadata. GetBuiltinUploadFields declares the fixed Folder, Sub Folder Name, Name and Metadata
 * Type fields, and GetCustomUploadFieldsAsync then adds a custom field set named by the chosen
 * metadata template key, with one field per template field. BrowseStaticFieldValue fills single
 * field values through browse and list dialogs, and writes them in the forms that LoadFields and
 * ReadActionFields later read back. UploadDocumentAsync resolves the target folder, optionally
 * finding or creating a sub-folder, then sends the file, its name and the typed metadata values.
 * Each public entry point creates its own client from the connection settings and turns exceptions
 * inside its try block into ActionResult.Error with a user-facing message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Box.V2.Models;
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Box.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Core.Logging;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Box.Client.Actions
{
    /// <summary>
    /// Holds no state beyond the connector, so each call works only from the settings and field
    /// sets it is given.
    /// </summary>
    internal class DocumentUpload : IAsyncUploadDocument
    {
        /// <summary>
        /// Built-in field names. LoadFields looks them up by these exact strings on the root field
        /// set, so renaming one changes what is read back from saved field sets.
        /// </summary>
        private const string FIELD_NAME_FOLDER = "Folder";
        private const string FIELD_NAME_SUB_FOLDER_NAME = "Sub Folder Name";
        private const string FIELD_NAME_NAME = "Name";
        private const string FIELD_NAME_METADATA_TYPE = "Metadata Type";
        /// <summary>
        /// Every type a field may be set to. The initialiser can name constants declared below it
        /// because const values are fixed at compile time.
        /// </summary>
        private static readonly string[] FIELD_TYPES = new[]
        {
            FIELD_TYPE_STRING, FIELD_TYPE_DATETIME, FIELD_TYPE_FLOAT, FIELD_TYPE_INTEGER, FIELD_TYPE_SINGLE_SELECT, FIELD_TYPE_MULTI_SELECT
        };
        private const string FIELD_TYPE_STRING = "String";
        /// <summary>
        /// Limits Sub Folder Name to plain text, since it is compared against folder names rather
        /// than converted.
        /// </summary>
        private static readonly string[] SYSTEM_FIELD_TYPES = new[]
        {
            FIELD_TYPE_STRING
        };
        private const string FIELD_TYPE_DATETIME = "DateTime";
        private const string FIELD_TYPE_FLOAT = "Float";
        private const string FIELD_TYPE_INTEGER = "Integer";
        private const string FIELD_TYPE_SINGLE_SELECT = "SingleSelect";
        private const string FIELD_TYPE_MULTI_SELECT = "MultiSelect";
        /// <summary>
        /// Setting key shared by SettingDefinitions, which declares the checkbox, and LoadSettings,
        /// which reads its Checked state.
        /// </summary>
        private const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";

        /// <summary>
        /// Used to build a fresh client from the connection settings on each call.
        /// </summary>
        private readonly Connector _connector;

        public DocumentUpload(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Declares the missing-folder checkbox and the browse window settings that LoadSettings
        /// later reads back.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddCheckBoxSetting(CREATE_MISSING_FOLDERS, "Create Missing Folders", 
                "Check this option to automatically create missing sub folders, or leave unchecked to force the upload to fail when a sub folder is missing", "true", 
                "false", false, null, null);

            upload_settings.AddBrowseWindowSettings();
            return true;
        }

        /// <summary>
        /// Reads back the settings declared by SettingDefinitions. CreateMissingFolders decides in
        /// UploadDocumentAsync whether an absent sub-folder is created or the upload fails.
        /// </summary>
        private static DocumentUploadSettings LoadSettings(ISettings action_settings)
        {
            return new DocumentUploadSettings
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                CreateMissingFolders = action_settings[CREATE_MISSING_FOLDERS].Checked
            };
        }

        /// <summary>
        /// Declares the fixed fields. Arbitrary field names are allowed, and every field except Sub
        /// Folder Name may take any type from FIELD_TYPES.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings,
            IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            upload_field_set.AddField(FIELD_NAME_FOLDER, "", true, FIELD_TYPES, FIELD_TYPE_STRING,
                enable_controlled_values_editing: true);
            // Null default and no controlled value editing, since the sub-folder name is free text
            // that UploadDocumentAsync matches by name.
            upload_field_set.AddField(FIELD_NAME_SUB_FOLDER_NAME, null, true, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING,
                enable_controlled_values_editing: false);
            upload_field_set.AddField(FIELD_NAME_NAME, "", true, FIELD_TYPES, FIELD_TYPE_STRING,
                enable_controlled_values_editing: true);
            upload_field_set.AddField(FIELD_NAME_METADATA_TYPE, "", true, FIELD_TYPES, FIELD_TYPE_STRING,
                enable_controlled_values_editing: true);

            return ActionResult.Success;
        }

        /// <summary>
        /// Builds the custom field set for the metadata template named in the Metadata Type field.
        /// The set is named by the template key, which is the value ReadActionFields compares
        /// against Metadata Type, so the two stay linked only while that field holds the template
        /// key.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            // Read before the try block, so an exception here is not handled by the catch below; a
            // null field value becomes an empty string.
            var metadata_type = current_field_set.Fields.Where(x => x.Name == FIELD_NAME_METADATA_TYPE)
                .First()?.Value ?? "";
            try
            {
                context.Logger.LogInformation("Loading output settings");

                if (!_connector.CreateClient(context, connection_settings, out var client))
                    return ActionResult.Error;

                var retval = await client.GetEnterpriseMetadataTemplateAsync(metadata_type).ConfigureAwait(false);

                if (retval.Success)
                {
                    var fields = custom_fields.AddFieldSet(retval.Value.TemplateKey, FIELD_TYPES, false);
                    fields.AvailableFieldTypes = FIELD_TYPES;

                    foreach (var prop in retval.Value.Fields)
                    {
                        // Maps the Box template type to one of FIELD_TYPES. Only the select types
                        // get controlled value editing, which is what lets BrowseStaticFieldValue
                        // offer their options.
                        var prop_type = GetType(prop);

                        var enable_controlled_values_editing =
                            prop_type == FIELD_TYPE_SINGLE_SELECT || prop_type == FIELD_TYPE_MULTI_SELECT;

                        // The field is named by the template field key, which
                        // BrowseStaticFieldValue and ReadActionFields use as the metadata key; the
                        // display name is only logged.
                        fields.AddField(prop.Key, "", false, FIELD_TYPES, prop_type,
                            enable_controlled_values_editing: enable_controlled_values_editing);

                        context.Logger.LogInformation("Added custom field: " + prop.DisplayName);
                    }
                }
                else if (!retval.Cancelled)
                {
                    // A cancelled request is returned without a message; any other failure is
                    // logged and shown to the user.
                    context.Logger.LogWarning(retval.ErrorMessage);
                    context.LogUserErrorMessage("GetCustomUploadFieldsAsync: " + retval.ErrorMessage);
                }

                return retval.ToActionResult();
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("GetCustomUploadFieldsAsync Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Matching ignores case through ToLower. Any type not listed here falls back to String, so
        /// such values reach the upload as unconverted text.
        /// </summary>
        private static string GetType(BoxMetadataTemplateField prop)
        {
            switch (prop.Type.ToLower())
            {
                case "date": return FIELD_TYPE_DATETIME;
                case "enum": return FIELD_TYPE_SINGLE_SELECT;
                case "float": return FIELD_TYPE_FLOAT;
                case "multiselect": return FIELD_TYPE_MULTI_SELECT;
                case "string": return FIELD_TYPE_STRING;
                default: return FIELD_TYPE_STRING;
            }
        }

        /// <summary>
        /// Lets the user pick a value for one field and returns it through field_value. The method
        /// is synchronous, so Box calls block with GetAwaiter().GetResult(). It returns NoAction
        /// when the user cancels, picks nothing usable, or the field has no picker.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                var settings = LoadSettings(upload_settings);
                // Needed for the current folder id and for the chosen metadata type.
                var fields = LoadFields(current_field_set);

                if (!_connector.CreateClient(context, connection_settings, out var client))
                    return ActionResult.Error;

                switch (field_name)
                {
                    case FIELD_NAME_FOLDER:
                        var browse_service = context.GetService<IBrowseWindowService>();

                        // Opens on the currently selected folder, if there is one, and allows only
                        // folders to be browsed.
                        var retval = browse_service.ShowBrowseWindow(
                                      new BoxBrowseWindowMediator(context, client, new[] { BrowseTypes.FOLDER }),
                                      fields.Folder?.Id,
                                      context.OwnerWindowHandle,
                                      settings.BrowseWindowSettings
                        );

                        var result = retval.Item1;
                        var select_service = retval.Item2;
                        // Anything other than a successful selection of a BoxFolder yields null
                        // and falls through to NoAction.
                        var selected_result = result == ActionResult.Success ? select_service?.BaseObject as BoxFolder : null;

                        if (selected_result != null)
                        {
                            var item = new ItemMoniker()
                            {
                                Id = selected_result.Id,
                                Name = selected_result.Name
                            };

                            // Stored as a serialised moniker holding id and name; LoadFields turns
                            // it back into an ItemMoniker with DeserialiseOrNull.
                            field_value = item.Serialise();
                            context.Logger.LogInformation("Item returned = " + field_value);
                            return ActionResult.Success;
                        }

                        break;

                    case FIELD_NAME_METADATA_TYPE:
                        var metadata = client.GetEnterpriseMetadataTemplatesAsync().GetAwaiter().GetResult();
                        if (!metadata.Success)
                        {
                            if (!metadata.Cancelled)
                                context.Logger.LogWarning(metadata.ErrorMessage);

                            return metadata.ToActionResult();
                        }

                        // Labels show display names but the stored value is the template key. Both
                        // arrays come from the same sequence in the same order, so the chosen
                        // index picks the matching key: choosing the second label stores
                        // values[1].
                        var values = metadata.Value.Select(x => x.TemplateKey).ToArray();
                        var labels = metadata.Value.Select(x => x.DisplayName).ToList();

                        if (context.GetService<IFormTools>().ShowChooseFromListForm(
                            "Choose Metadata Type", "", labels, null, false,
                            out var selected_ddindex, owner_window: context.OwnerWindowHandle) == ActionResult.Success)
                        {
                            field_value = values[selected_ddindex.First()];
                            context.Logger.LogInformation("Item returned = " + field_value);
                            return ActionResult.Success;
                        }
                        break;

                    default:
                        // Other fields get a picker only when their selected type is single or
                        // multi select; the options come from the template named in the Metadata
                        // Type field.
                        switch (current_field_set.Fields[field_name].SelectedType)
                        {
                            case FIELD_TYPE_SINGLE_SELECT:
                                var single_metadata = client.GetEnterpriseMetadataTemplateAsync(fields.MetadataType).GetAwaiter().GetResult();
                                if (single_metadata.Success)
                                {
                                    // Matches the template field by key, which equals field_name
                                    // because GetCustomUploadFieldsAsync names fields by key.
                                    // First() throws when nothing matches, and the catch below
                                    // turns that into Error.
                                    var fd = single_metadata.Value.Fields.Where(x => x.Key == field_name).First();
                                    if (fd?.Options?.Any() == true)
                                    {
                                        // Option keys are both shown in the list and stored as the
                                        // value.
                                        var options = fd.Options.Select(x => x.Key).ToArray();
                                        if (context.GetService<IFormTools>().ShowChooseFromListForm(
                                            "Choose Enum value", "", options, null, false,
                                            out var selected_index, owner_window: context.OwnerWindowHandle) == ActionResult.Success)
                                        {
                                            field_value = options[selected_index.First()];
                                            context.Logger.LogInformation("Item returned = " + field_value);
                                            return ActionResult.Success;
                                        }
                                    }
                                }
                                break;

                            case FIELD_TYPE_MULTI_SELECT:
                                var multi_metadata = client.GetEnterpriseMetadataTemplateAsync(fields.MetadataType).GetAwaiter().GetResult();
                                if (multi_metadata.Success)
                                {
                                    var fd = multi_metadata.Value.Fields.Where(x => x.Key == field_name).First();
                                    if (fd?.Options?.Any() == true)
                                    {
                                        var options = fd.Options.Select(x => x.Key).ToArray();
                                        if (context.GetService<IFormTools>().ShowChooseFromListForm(
                                                "Choose Multi Select value", "", options, null, true,
                                                out var selected_index, owner_window: context.OwnerWindowHandle) == ActionResult.Success)
                                        {
                                            // Selected options are joined with the same delimiter
                                            // that ReadActionFields splits on, so picking options
                                            // A and C is stored as A, delimiter, C and read back
                                            // as a two-item list.
                                            var selected_values = selected_index.Select(x => options[x]);
                                            field_value = string.Join(BoxConstants.UPLOAD_MULTI_FIELD_DELIMITER, selected_values);
                                            context.Logger.LogInformation("Item returned = " + field_value);
                                            return ActionResult.Success;
                                        }
                                    }
                                }
                                break;
                        }
                        break;
                }

                return ActionResult.NoAction;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Resolves the target folder, uploads the document with its name and metadata, and records
        /// the new Box file id as a document reference.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path,
            IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out var client))
                    return ActionResult.Error;

                ClientResult<BoxFile> retval = null;

                // Total number of steps given to the progress item.
                var progress_increments = 2;
                var settings = LoadSettings(upload_settings);
                var fields = LoadFields(upload_field_set);
                // Starts as the chosen folder and is replaced by the sub-folder id when a
                // sub-folder name is given.
                var parent_folder_id = fields.Folder.Id;
                // LoadFields turns an empty Sub Folder Name into null, so only a non-empty name
                // triggers the lookup.
                if (fields.SubFolderName != null)
                {
                    var items = await client.GetFolderChildrenAsync(fields.Folder.Id).ConfigureAwait(false);
                    if (!items.Success)
                    {
                        if (!items.Cancelled)
                            context.LogUserErrorMessage(items?.ErrorMessage);

                        return items.ToActionResult();
                    }

                    // Only direct children of the chosen folder are searched, only folders match,
                    // and names compare ignoring case, so an existing folder differing only in
                    // case is reused.
                    var subfolder_item = items.Value.Where(x => x is BoxFolder)
                        .FirstOrDefault(x => string.Equals(x.Name, fields.SubFolderName, StringComparison.InvariantCultureIgnoreCase));

                    if (subfolder_item == null)
                    {
                        if (settings.CreateMissingFolders)
                        {
                            // Created directly under the chosen folder; its new id becomes the
                            // upload parent.
                            var create_result = await client.CreateFolderAsync(fields.SubFolderName, fields.Folder.Id).ConfigureAwait(false);
                            if (!create_result.Success)
                            {
                                if (!create_result.Cancelled)
                                    context.LogUserErrorMessage(create_result?.ErrorMessage);

                                return create_result.ToActionResult();
                            }

                            parent_folder_id = create_result.Value.Id;
                        }
                        else
                        {
                            // With the setting unchecked, a missing sub-folder fails the upload
                            // before any file is sent.
                            context.LogUserErrorMessage("Unable to create the missing subfolder as 'Create Missing Folders' setting is not checked");
                            return ActionResult.Error;
                        }
                    }
                    else
                    {
                        parent_folder_id = subfolder_item.Id;
                    }
                }

                using (var progress = context.ProgressItems.CreateItem("Uploading file to Box ... Please wait", "", progress_increments))
                {
                    progress.StatusMessage = "Uploading document to Box";

                    // Carries the file name and the resolved parent folder id.
                    var item_data = LoadDocument(fields, parent_folder_id);
                    // Null when no custom field set matches the metadata type. A value that cannot
                    // be converted throws FormatException, which the catch below reports as Error.
                    var extra_fields = ReadActionFields(fields.MetadataType, upload_field_set);

                    retval = await client.UploadFileAsync(document_path, item_data, fields.Folder?.Id, fields.MetadataType, extra_fields)
                        .ConfigureAwait(false);

                    if (retval.Success)
                    {
                        progress.Complete("Uploading document completed");

                        context.Logger.LogDebug("Adding document reference: DocumentId=" + retval.Value.Id);
                        // The DOCID reference holds the new Box file id.
                        document_references.Add("DOCID", "Document ID", retval.Value.Id, retval.Value.Id, retval.Value.Id);
                    }
                    else
                    {
                        if (!retval.Cancelled)
                            context.LogUserErrorMessage(retval.ErrorMessage);
                    }
                }

                // Every path reaching here has assigned retval from the upload call, so it is not
                // null.
                return retval.ToActionResult();
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("UploadDocumentAsync Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Built-in fields live on the root field set, so walking up the Parent chain lets this
        /// work whether it is given the action's own set or a nested one. Each value is trimmed,
        /// and empty values become null.
        /// </summary>
        private static DocumentUploadFields LoadFields(IFieldSet action_field_set)
        {
            var root_field_set = action_field_set;

            while (root_field_set.Parent != null)
                root_field_set = root_field_set.Parent;

            var folder = GetFieldValue(root_field_set, FIELD_NAME_FOLDER, null)?.Trim();
            return new DocumentUploadFields
            {
                Folder = ItemMoniker.DeserialiseOrNull(folder),
                SubFolderName = GetFieldValue(root_field_set, FIELD_NAME_SUB_FOLDER_NAME, null)?.Trim(),
                Name = GetFieldValue(root_field_set, FIELD_NAME_NAME, null)?.Trim(),
                MetadataType = GetFieldValue(root_field_set, FIELD_NAME_METADATA_TYPE, null)?.Trim()
            };
        }

        /// <summary>
        /// Both null and empty values are replaced by default_value; every caller here passes null.
        /// </summary>
        private static string GetFieldValue(IFieldSet root_field_set, string field_name, string default_value = "")
        {
            string retval = root_field_set.Fields[field_name].Value;

            if (string.IsNullOrEmpty(retval))
                retval = default_value;

            return retval;
        }

        /// <summary>
        /// Builds the metadata values for the upload from the custom field set named after the
        /// metadata type, skipping ignored sets and empty values, and converts each value by its
        /// selected type. A new dictionary is made for each matching set, so if several share the
        /// name only the last one's values are returned.
        /// </summary>
        private static Dictionary<string, object> ReadActionFields(string metadata_type, IFieldSet field_set)
        {
            Dictionary<string, object> retval = null;

            foreach (var custom_field_set in field_set.CustomFieldSets)
            {
                if (custom_field_set.IsIgnored || custom_field_set.Name != metadata_type)
                    continue;

                retval = new Dictionary<string, object>();

                foreach (var field in custom_field_set.Fields)
                {
                    if (string.IsNullOrEmpty(field.Value))
                        continue;

                    switch (field.SelectedType)
                    {
                        case FIELD_TYPE_DATETIME:
                            if (TryConvertToDate(field.Value, out var converted_date_time_value))
                            {
                                // Every date accepted by TryConvertToDate is rewritten into this
                                // one pattern before upload.
                                retval.Add(field.Name, converted_date_time_value.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ssZ"));
                                break;
                            }

                            throw new FormatException(field.Value + " is not in the valid format of yyyy-MM-dd'T'HH:mm:ssZ");

                        case FIELD_TYPE_MULTI_SELECT:
                            // StringSplitOptions.None keeps empty entries, so two adjacent
                            // delimiters give an empty item in the list.
                            var items = field.Value.Split(new[] { BoxConstants.UPLOAD_MULTI_FIELD_DELIMITER }, StringSplitOptions.None).ToList();
                            retval.Add(field.Name, items);
                            break;

                        case FIELD_TYPE_FLOAT:
                            // Parsed as decimal with the current culture, since no format provider
                            // is passed.
                            if (decimal.TryParse(field.Value, out var converted_decimal_value))
                            {
                                retval.Add(field.Name, converted_decimal_value);
                                break;
                            }

                            throw new FormatException(field.Value + " is not readable as a floating point number");

                        case FIELD_TYPE_INTEGER:
                            // Stored as a 64-bit integer; values outside that range fail parsing
                            // and throw.
                            if (Int64.TryParse(field.Value, out var converted_integer_value))
                            {
                                retval.Add(field.Name, converted_integer_value);
                                break;
                            }

                            throw new FormatException(field.Value + " is not readable as an integer number");

                        default:
                            // String, single select and any other type are passed through as
                            // entered.
                            retval.Add(field.Name, field.Value);
                            break;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Tries the compact eight-digit year-month-day form first, then the dashed form, both
        /// culture-invariant and read as local time, and only then a general parse using the
        /// current culture. An eight-digit value is read by the first pattern as four year digits,
        /// two month digits and two day digits.
        /// </summary>
        private static bool TryConvertToDate(string input_value, out DateTime date)
        {
            if (DateTime.TryParseExact(input_value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date))
                return true;

            if (DateTime.TryParseExact(input_value, "yyyy'-'MM'-'dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date))
                return true;

            if (DateTime.TryParse(input_value, out date))
                return true;

            // Resets the out value so a failed conversion always reports default(DateTime).
            date = default(DateTime);
            return false;
        }

        /// <summary>
        /// Only the name and parent are set here; metadata travels separately as extra_fields.
        /// </summary>
        private static BoxFileRequest LoadDocument(DocumentUploadFields fields, string parent_folder_id)
        {
            var retval = new BoxFileRequest
            {
                Name = fields.Name,
                Parent = new BoxRequestEntity { Id = parent_folder_id },
            };

            return retval;
        }
    }
}
