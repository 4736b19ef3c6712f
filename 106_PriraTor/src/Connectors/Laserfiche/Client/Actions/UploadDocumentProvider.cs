/*
 * Implements the upload action of a document repository connector: it registers the upload
 * settings, declares the built-in upload fields, adds custom fields from a chosen template, opens
 * pick dialogs for field values, and performs the upload. Each public operation opens its own
 * pooled connection through the shared connector and disposes it with using. Exceptions are turned
 * into a logged warning, a user error message and a Failure result. UploadDocument reads the
 * built-in fields into CreateDocumentOptions plus a target path or ID. It turns custom fields into
 * typed multi-value lists and resolves the target entry. It then creates, versions, replaces,
 * appends or prepends depending on whether the target is a folder or a document and which target
 * field was filled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PriraTor.Connectors.Laserfiche.Forms;
using PriraTor.Connectors.Laserfiche.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core.Environment;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Laserfiche.Client.Actions
{
    /// <summary>
    /// The only state is the connector, so the methods may be called in any order. UploadDocument
    /// indexes upload_settings by the three keys registered in SettingDefinitions, so those
    /// settings must exist when an upload runs.
    /// </summary>
    internal class UploadDocumentProvider : IUploadDocument
    {
        /// <summary>
        /// These field names serve both as the names in the field set and as the case labels in
        /// BrowseStaticFieldValue and UploadDocument; renaming one means a stored field under the
        /// old name no longer matches any case.
        /// </summary>
        private const string DOCUMENT_NAME_FIELD_NAME = "Document Name";

        /// <summary>
        /// The value may be a full path or an all-digit entry ID; ParseEntryFieldValue decides
        /// which.
        /// </summary>
        private const string PARENT_FIELD_NAME = "Parent Folder/Document";

        /// <summary>
        /// Unlike the parent field, this value is always read as a number with int.Parse.
        /// </summary>
        private const string PARENT_ENTRY_ID_FIELD_NAME = "Parent Entry ID";

        /// <summary>
        /// Filling one of the append, prepend or replace fields selects that upload method and also
        /// names the target entry.
        /// </summary>
        private const string APPEND_DOCUMENT_FIELD_NAME = "Document To Append To";

        private const string PREPEND_DOCUMENT_FIELD_NAME = "Document To Prepend To";

        private const string REPLACE_DOCUMENT_FIELD_NAME = "Document To Replace";

        private const string VOLUME_FIELD_NAME = "Volume";

        private const string TEMPLATE_FIELD_NAME = "Template";

        private const string TAGS_FIELD_NAME = "Tags";

        private const string LINK_TYPE_FIELD_NAME = "Link Type";

        private const string LINK_TO_FIELD_NAME = "Link To";

        private const string IS_ELECTRONIC_FILE_FIELD_NAME = "Is Electronic File";

        private const string GENERATE_SEARCHABLE_TEXT_FIELD_NAME = "Generate Searchable Text";

        private const string OCR_DECOLUMNISE = "Decolumnise the OCR layout";

        private const string OCR_PERFORMANCE = "OCR Performance";

        /// <summary>
        /// The setting's stored value must be one of NAMING_CONFLICT_ACTIONS, otherwise
        /// NamingConflictActionFromName throws during upload.
        /// </summary>
        private const string NAMING_CONFLICT_ACTION = "NamingConflictAction";

        private const string NAMING_CONFLICT_ACTION_NEW_VERSION = "New Version";

        private const string NAMING_CONFLICT_ACTION_AUTO_RENAME = "Auto Rename";

        /// <summary>
        /// The field type names are converted to and from TemplateFieldTypes by the two switch
        /// methods at the end; each name must appear in both switches.
        /// </summary>
        private const string FIELD_TYPE_STRING = "String";

        private const string FIELD_TYPE_DATE = "Date";

        private const string FIELD_TYPE_DATETIME = "Date/Time";

        private const string FIELD_TYPE_LIST = "List";

        private const string FIELD_TYPE_LONG = "Long";

        private const string FIELD_TYPE_NUMBER = "Number";

        private const string FIELD_TYPE_SHORT = "Short";

        private const string FIELD_TYPE_TIME = "Time";

        private const string FIELD_TYPE_DATA = "Data";

        private const string FIELD_TYPE_UNKNOWN = "Unknown";

        /// <summary>
        /// Chosen by which target field is filled; it only decides the call made once the target
        /// resolves to a document.
        /// </summary>
        private enum DocumentUploadMethods
        {
            NewDocument, AppendDocument, PrependDocument, ReplaceDocument
        }

        /// <summary>
        /// Parsed from the NamingConflictAction setting; it decides whether a same-named document
        /// in the target folder becomes the upload target.
        /// </summary>
        private enum NamingConflictActions
        {
            NewVersion, AutoRename
        }

        private readonly Connector _connector;

        /// <summary>
        /// Options offered by the naming conflict list setting, with New Version as the default.
        /// </summary>
        private readonly string[] NAMING_CONFLICT_ACTIONS = new[]
        {
            NAMING_CONFLICT_ACTION_NEW_VERSION,
            NAMING_CONFLICT_ACTION_AUTO_RENAME
        };

        /// <summary>
        /// Built-in fields can only be typed as String.
        /// </summary>
        private readonly string[] BUILTIN_FIELD_TYPES = new[] 
        {
            FIELD_TYPE_STRING
        };

        /// <summary>
        /// Also published as the field set's AvailableFieldTypes; the order here is the order
        /// offered to the user.
        /// </summary>
        private readonly string[] CUSTOM_FIELD_TYPES = new[]
        {
            FIELD_TYPE_STRING,
            FIELD_TYPE_DATA,
            FIELD_TYPE_DATE,
            FIELD_TYPE_DATETIME,
            FIELD_TYPE_LIST,
            FIELD_TYPE_LONG,
            FIELD_TYPE_NUMBER,
            FIELD_TYPE_SHORT,
            FIELD_TYPE_TIME,
            FIELD_TYPE_UNKNOWN
        };

        /// <summary>
        /// Keeps the connector so every operation can open its own pooled connection.
        /// </summary>
        public UploadDocumentProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the naming conflict list, the decolumnise checkbox and the OCR performance
        /// list, and reports success unconditionally.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddListSetting(NAMING_CONFLICT_ACTION,
                "Naming Conflict Action",
                "Select the action to use for document naming conflicts. Use New Version to upload a new version to the existing document, or Auto Rename to auto rename the upload document.",
                PriraTor.Connectors.Sdk.Client.ConnectorEditModes.Developer, NAMING_CONFLICT_ACTION_NEW_VERSION, NAMING_CONFLICT_ACTIONS);

            // The checkbox stores "true" or "false" and starts unchecked; UploadDocument reads it
            // through Checked.
            upload_settings.AddCheckBoxSetting(OCR_DECOLUMNISE, "OCR Decolumnise",
                "Enable this option to make the Laserfiche OCR engine to remove column layout during OCR.",
                "true", "false", false);

            // The chosen name is later converted with OcrOptions.PerformanceNameToEnum, so the
            // options come from the same OcrOptions class.
            upload_settings.AddListSetting(OCR_PERFORMANCE, OCR_PERFORMANCE, "Select the Performance option for the Laserfiche OCR engine.",
                PriraTor.Connectors.Sdk.Client.ConnectorEditModes.Developer, "Default", OcrOptions.OCR_OPTIONS);

            return true;
        }

        /// <summary>
        /// Declares the fixed upload fields; arbitrary field names are allowed so template fields
        /// can be added beside them.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES.ToList();
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            // Document Name is the only required field; when it is blank at upload time the file
            // name is used instead. The last argument is the item-list flag, set true exactly for
            // the fields that have their own case in BrowseStaticFieldValue.
            upload_field_set.AddField(DOCUMENT_NAME_FIELD_NAME, "", true, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Always, false);
            upload_field_set.AddField(PARENT_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Never, true);
            upload_field_set.AddField(PARENT_ENTRY_ID_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Never, true);
            upload_field_set.AddField(APPEND_DOCUMENT_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Never, true);
            upload_field_set.AddField(PREPEND_DOCUMENT_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Never, true);
            upload_field_set.AddField(REPLACE_DOCUMENT_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Never, true);
            upload_field_set.AddField(VOLUME_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Never, true);
            upload_field_set.AddField(TEMPLATE_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Never, true);
            upload_field_set.AddField(TAGS_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Never, true);
            upload_field_set.AddField(LINK_TYPE_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Never, true);
            upload_field_set.AddField(LINK_TO_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Never, true);
            // Free text read by its first letter in UploadDocument, so it gets no pick dialog.
            upload_field_set.AddField(IS_ELECTRONIC_FILE_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Never, false);
            upload_field_set.AddField(GENERATE_SEARCHABLE_TEXT_FIELD_NAME, "", false, BUILTIN_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
                PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Never, false);

            return ActionResult.Success;
        }

        /// <summary>
        /// Adds one custom field per field of the template named in the current field set, leaving
        /// existing names alone.
        /// </summary>
        public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
        {
            try
            {
                // reads custom fields for specified template
                if (!_connector.CreateConnection(context, connection_settings, out var pooledConnection))
                {
                    return ActionResult.Failure;
                }

                using (pooledConnection)
                {
                    // The template must be chosen first; without it the method fails before
                    // touching the repository.
                    var templateName = current_field_set.Fields[TEMPLATE_FIELD_NAME].Value;
                    if (string.IsNullOrEmpty(templateName))
                    {
                        context.Logger.LogWarning("Template name is required to get custom fields");
                        context.LogUserErrorMessage("Template name is required to get custom fields");

                        return ActionResult.Failure;
                    }

                    var templateFields = pooledConnection.Instance.GetTemplateFields(templateName);
                    foreach (var field in templateFields)
                    {
                        // Names already present are skipped, so repeated calls do not duplicate
                        // fields or overwrite the user's edits.
                        if (!custom_fields.Contains(field.Name))
                        {
                            var requiredType = field.Required
                                ? PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Always
                                : PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.Never;
                            // List fields get an item list, which sends their browse request to
                            // the default case of BrowseStaticFieldValue.
                            var hasItemList = field.Type == TemplateFieldTypes.List;

                            // The template's type is preselected and its size is passed on; an
                            // unmapped type makes TemplateFieldTypeToName throw, which the catch
                            // below turns into Failure.
                            custom_fields.AddField(field.Name, "", false, CUSTOM_FIELD_TYPES,
                                TemplateFieldTypeToName(field.Type), 0, field.Size, requiredType, hasItemList);
                        }
                    }

                    return ActionResult.Success;
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Fills field_value from a dialog chosen by field name; field_value is left unchanged when
        /// nothing is picked.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                // Step 1: Check field name to show browse folders/templates/volumes/others
                // Step 2: Return if selected value or cancel is clicked

                if (!_connector.CreateConnection(context, connection_settings, out var pooledConnection))
                {
                    return ActionResult.Failure;
                }

                using (pooledConnection)
                {
                    switch (field_name)
                    {
                        // These four fields share one folder browser and store the selected
                        // entry's full path, which ParseEntryFieldValue later reads as a path.
                        case PARENT_FIELD_NAME:
                        case APPEND_DOCUMENT_FIELD_NAME:
                        case PREPEND_DOCUMENT_FIELD_NAME:
                        case REPLACE_DOCUMENT_FIELD_NAME:
                            using (var form = new BrowseFolder_Form())
                            {
                                // Cancelling the dialog still returns Success, just without
                                // changing field_value.
                                if (form.ShowDialog("", pooledConnection.Instance, true) == DialogResult.OK)
                                {
                                    field_value = form.SelectedItemInfo.FullPath;
                                    return ActionResult.Success;
                                }

                                return ActionResult.Success;
                            }

                        // Same browser, but the entry ID is stored so UploadDocument can int.Parse
                        // it.
                        case PARENT_ENTRY_ID_FIELD_NAME:
                            using (var form = new BrowseFolder_Form())
                            {
                                if (form.ShowDialog("", pooledConnection.Instance, true) == DialogResult.OK)
                                {
                                    field_value = form.SelectedItemInfo.ID.ToString();
                                    return ActionResult.Success;
                                }

                                return ActionResult.Success;
                            }

                        case VOLUME_FIELD_NAME:
                            // List-based picks return the form's own result, so a cancel there may
                            // not count as Success the way it does for the folder browser.
                            var volumeNames = pooledConnection.Instance.GetVolumeNames();
                            var volumeResult = context.GetService<IFormTools>().ShowChooseFromListForm("Select a Volume", "", volumeNames, null, out string selectedVolumeName, "", context.OwnerWindowHandle);
                            if (volumeResult == ActionResult.Success)
                            {
                                field_value = selectedVolumeName;
                            }

                            return volumeResult;

                        case TEMPLATE_FIELD_NAME:
                            var templateNames = pooledConnection.Instance.GetTemplateNames();
                            var templateResult = context.GetService<IFormTools>().ShowChooseFromListForm("Select a Template", "", templateNames, null, out string selectedTemplateName, "", context.OwnerWindowHandle);
                            if (templateResult == ActionResult.Success)
                            {
                                field_value = selectedTemplateName;
                            }

                            return templateResult;

                        case TAGS_FIELD_NAME:
                            // The null-conditional operator stops a missing tag list from throwing
                            // here. Only one tag can be picked, and it replaces the whole field
                            // value even though upload accepts a comma-separated list.
                            var tagNames = pooledConnection.Instance.GetAllTags()?.Select(tag => tag.Name);
                            var tagResult = context.GetService<IFormTools>().ShowChooseFromListForm("Select a Tag", "", tagNames, null, out string selectedTagName, "", context.OwnerWindowHandle);
                            if (tagResult == ActionResult.Success)
                            {
                                field_value = selectedTagName;
                            }

                            return tagResult;

                        case LINK_TYPE_FIELD_NAME:
                            var linkTypes = pooledConnection.Instance.GetLinkTypes();
                            var linkTypeResult = context.GetService<IFormTools>().ShowChooseFromListForm("Select a Link Type", "", linkTypes, null, out string selectedLinkType, "", context.OwnerWindowHandle);
                            if (linkTypeResult == ActionResult.Success)
                            {
                                field_value = selectedLinkType;
                            }

                            return linkTypeResult;

                        // Link To stores a full path, which is passed unchanged to
                        // LinkValue.LinkTo at upload time.
                        case LINK_TO_FIELD_NAME:
                            using (var form = new BrowseFolder_Form())
                            {
                                if (form.ShowDialog("", pooledConnection.Instance, true) == DialogResult.OK)
                                {
                                    field_value = form.SelectedItemInfo.FullPath;
                                    return ActionResult.Success;
                                }

                                return ActionResult.Success;
                            }

                        // Any other name, including every custom template field, is treated as a
                        // list field of the selected template.
                        default:
                            var templateName = current_field_set.Fields[TEMPLATE_FIELD_NAME].Value;
                            // A whitespace-only template name is rejected here as well as an empty
                            // one.
                            if (string.IsNullOrWhiteSpace(templateName))
                            {
                                context.Logger.LogWarning("Template name is required to browse field");
                                context.LogUserErrorMessage("Template name is required to browse field");

                                return ActionResult.Failure;
                            }

                            context.Logger.LogInformation("Getting list field values");

                            var listValues = pooledConnection.Instance.GetFieldListValues(templateName, field_name);
                            var listResult = context.GetService<IFormTools>().ShowChooseFromListForm("Select a List Value", "", listValues, null, out string selectedFieldValue, "", context.OwnerWindowHandle);
                            if (listResult == ActionResult.Success)
                            {
                                field_value = selectedFieldValue;
                            }

                            return listResult;
                    }
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Logs the whole process's working set, formatted with thousands separators, tagged with
        /// the given method name.
        /// </summary>
        private static void LogMemoryUsage(IContext context, string method_name)
        {
            var memoryUsage = ByteFormatter.FormatValue(Process.GetCurrentProcess().WorkingSet64,
                ByteFormats.Bytes, "#,##0", "#,##0.0");
            context.Logger.LogInformation(method_name + ": MemoryUsage=" + memoryUsage);
        }

        /// <summary>
        /// Reads the field set into options and a target, resolves the target entry, and runs the
        /// matching repository call, adding the new entry's ID as a DOCID reference on success.
        /// </summary>
        public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings,
            IFieldSet upload_field_set, string document_path, string index_file_path,
            IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            // The combiner service is only requested when an append or prepend actually runs.
            IDocumentCombiner CreateDocumentCombiner()
            {
                return context.GetService<IDocumentCombiner>();
            }

            // Paired with the exit log in finally, so every return path logs memory before and
            // after.
            LogMemoryUsage(context, "UploadDocument (Enter)");

            try
            {
                if (!_connector.CreateConnection(context, connection_settings, out var pooledConnection))
                {
                    return ActionResult.Failure;
                }

                using (pooledConnection)
                {
                    // Step 1: Prepare create document options
                    // Step 2: Prepare field values
                    // Step 3: Init entry by name and id
                    // Step 4: Validate folders
                    // Step 5: Create/Update entry
                    // Step 6: Set output document ID

                    var errMessage = "";

                    // Step 1
                    var parentEntryPath = "";
                    // Stays 0 when no target field is filled, and that ID is then looked up as the
                    // target.
                    var parentEntryId = 0;
                    var linkType = "";
                    var linkTo = "";
                    var options = new CreateDocumentOptions();
                    var uploadMethod = DocumentUploadMethods.NewDocument;
                    // An unrecognised setting value throws here, and the outer catch turns it into
                    // Failure.
                    var conflictAction = NamingConflictActionFromName(upload_settings[NAMING_CONFLICT_ACTION].Value);
                    // Target fields overwrite uploadMethod and the parent path or ID, so when
                    // several are filled the one enumerated last decides the upload.
                    foreach (var field in upload_field_set.BuiltinFields)
                    {
                        // Empty values are skipped, so the defaults set above remain in place.
                        if (!string.IsNullOrEmpty(field.Value))
                        {
                            switch (field.Name)
                            {
                                case DOCUMENT_NAME_FIELD_NAME:
                                    options.DocumentName = field.Value;
                                    break;
                                case PARENT_FIELD_NAME:
                                    uploadMethod = DocumentUploadMethods.NewDocument;
                                    // AutoRename is only set for new documents, and only when the
                                    // setting is Auto Rename; the append, prepend and replace
                                    // cases clear it.
                                    options.AutoRename = conflictAction == NamingConflictActions.AutoRename;
                                    ParseEntryFieldValue(field.Value, out parentEntryPath, out parentEntryId);
                                    break;
                                case PARENT_ENTRY_ID_FIELD_NAME:
                                    uploadMethod = DocumentUploadMethods.NewDocument;
                                    options.AutoRename = conflictAction == NamingConflictActions.AutoRename;
                                    // A non-numeric value throws FormatException, which the outer
                                    // catch turns into Failure.
                                    parentEntryId = int.Parse(field.Value);
                                    break;
                                case APPEND_DOCUMENT_FIELD_NAME:
                                    uploadMethod = DocumentUploadMethods.AppendDocument;
                                    options.AutoRename = false;
                                    ParseEntryFieldValue(field.Value, out parentEntryPath, out parentEntryId);
                                    break;
                                case PREPEND_DOCUMENT_FIELD_NAME:
                                    uploadMethod = DocumentUploadMethods.PrependDocument;
                                    options.AutoRename = false;
                                    ParseEntryFieldValue(field.Value, out parentEntryPath, out parentEntryId);
                                    break;
                                case REPLACE_DOCUMENT_FIELD_NAME:
                                    uploadMethod = DocumentUploadMethods.ReplaceDocument;
                                    options.AutoRename = false;
                                    ParseEntryFieldValue(field.Value, out parentEntryPath, out parentEntryId);
                                    break;
                                case VOLUME_FIELD_NAME:
                                    options.VolumeName = field.Value;
                                    break;
                                case TEMPLATE_FIELD_NAME:
                                    options.TemplateName = field.Value;
                                    break;
                                case TAGS_FIELD_NAME:
                                    // Tags split on commas with empty entries dropped but no
                                    // trimming: "a,,b" gives ["a","b"], while "a, b" gives ["a","
                                    // b"].
                                    options.TagNames = field.Value.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
                                    break;
                                case LINK_TYPE_FIELD_NAME:
                                    linkType = field.Value;
                                    break;
                                case LINK_TO_FIELD_NAME:
                                    linkTo = field.Value;
                                    break;
                                case IS_ELECTRONIC_FILE_FIELD_NAME:
                                    // Case-sensitive prefix test: "Yes", "True" and "1..." give
                                    // true; "yes", "No" or "0" give false.
                                    options.ImportAsElectronicFile = field.Value.StartsWith("Y")
                                                                     || field.Value.StartsWith("T")
                                                                     || field.Value.StartsWith("1");
                                    break;
                                case GENERATE_SEARCHABLE_TEXT_FIELD_NAME:
                                    // Same first-letter rule as the electronic-file flag, applied
                                    // to the OCR page option.
                                    options.OcrPages = field.Value.StartsWith("Y")
                                                       || field.Value.StartsWith("T")
                                                       || field.Value.StartsWith("1");
                                    break;
                            }
                        }
                    }

                    // Add OCR settings
                    var ocrOptions = options.OcrOptions ?? new OcrOptions();
                    // The OCR settings are applied whether or not searchable text was requested.
                    ocrOptions.Performance =
                        OcrOptions.PerformanceNameToEnum(upload_settings[OCR_PERFORMANCE].Value);
                    ocrOptions.Decolumnise = upload_settings[OCR_DECOLUMNISE].Checked;
                    options.OcrOptions = ocrOptions;

                    // Step 2: Prepare field values
                    var customFields = new List<FieldValue>();
                    // Custom fields with empty values are left out of the list entirely.
                    foreach (var field in upload_field_set.CustomFields)
                    {
                        if (!string.IsNullOrEmpty(field.Value))
                        {
                            customFields.Add(
                                new FieldValue
                                {
                                    Name = field.Name,
                                    Type = TemplateFieldTypeFromName(field.SelectedType),
                                    StringValues = Regex.Split(field.Value, " ?\\|\\| ?")
                                });
                        }
                    }

                    // Step 3: Init entry by name and id
                    if (string.IsNullOrWhiteSpace(options.DocumentName))
                    {
                        // Without a document name the file name is used without its extension:
                        // "C:\scans\invoice.pdf" gives "invoice".
                        options.DocumentName = Path.GetFileNameWithoutExtension(document_path);
                    }

                    // Add link
                    if (!string.IsNullOrEmpty(linkTo))
                    {
                        var links = new List<LinkValue>();
                        links.Add(new LinkValue {LinkTo = linkTo, LinkType = linkType});
                        options.Links = links;
                    }

                    // Apply custom fields
                    if (!string.IsNullOrEmpty(options.TemplateName))
                    {
                        // Validation runs before the values are attached; if it throws, the outer
                        // catch returns Failure.
                        pooledConnection.Instance.ValidateFieldValues(options.TemplateName,
                            customFields);
                        options.FieldValues = customFields;
                    }

                    // folder entry
                    EntryInfo entryInfo = null;

                    // Get destination folder
                    if (!string.IsNullOrEmpty(parentEntryPath))
                    {
                        entryInfo = pooledConnection.Instance.GetEntryByPath(parentEntryPath, true);
                    }
                    else
                    {
                        entryInfo = pooledConnection.Instance.GetEntryById(parentEntryId);
                    }

                    // Step 4: Validate folders
                    if (entryInfo.EntryType == EntryTypes.Folder)
                    {
                        // replace, append, prepend and new version target an existing document when it exists
                        if (uploadMethod != DocumentUploadMethods.NewDocument ||
                            conflictAction == NamingConflictActions.NewVersion)
                        {
                            if (pooledConnection.Instance.ChildEntryExists(entryInfo.ID,
                                options.DocumentName))
                            {
                                var existingEntryInfo =
                                    pooledConnection.Instance.GetEntryByName(entryInfo.ID,
                                        options.DocumentName);
                                entryInfo = existingEntryInfo;
                            }
                        }
                    }

                    // The resolved entry type picks the branch: a folder gets a new document and a
                    // document gets the upload method's operation.
                    switch (entryInfo.EntryType)
                    {
                        // Step 5: Create/Update entry
                        case EntryTypes.Folder:
                        {
                            // This is also reached by append, prepend or replace when the folder
                            // had no same-named child, so a new document is created there.
                            if (pooledConnection.Instance.CreateDocument(entryInfo.ID, document_path,
                                options, out var outputEntryInfo, out errMessage))
                            {
                                // upload success
                                context.Logger.LogInformation("Uploaded successfully to Laserfiche");

                                // Step 6: Set ouput document ID
                                document_references.Add("DOCID", "Document ID", outputEntryInfo.ID.ToString(),
                                        outputEntryInfo.ID.ToString(), outputEntryInfo.ID.ToString(), DocumentReferenceTypes.Web);

                                return ActionResult.Success;
                            }
                            else
                            {
                                // upload failed
                                context.Logger.LogWarning("Create document failed - " + errMessage);
                                context.LogUserErrorMessage(errMessage);
                                return ActionResult.Failure;
                            }
                        }
                        // NewDocument here means a new version of the existing document, since it
                        // only lands on a document through the naming conflict lookup or a target
                        // that is itself a document.
                        case EntryTypes.Document:
                        {
                            var isUploaded = false;
                            EntryInfo outputEntryInfo = null;

                            switch (uploadMethod)
                            {
                                case DocumentUploadMethods.NewDocument:
                                    isUploaded = pooledConnection.Instance.UploadRevision(entryInfo.ID, document_path,
                                            options, out outputEntryInfo, out errMessage);
                                    break;
                                case DocumentUploadMethods.ReplaceDocument:
                                    isUploaded = pooledConnection.Instance.ReplaceDocument(entryInfo.ID, document_path,
                                        options, out outputEntryInfo, out errMessage);
                                    break;
                                case DocumentUploadMethods.AppendDocument:
                                    // Append and prepend need a combiner to merge the new file
                                    // with the existing pages; replace and revision do not.
                                    isUploaded = pooledConnection.Instance.AppendDocument(entryInfo.ID, document_path,
                                            options, CreateDocumentCombiner(), out outputEntryInfo, out errMessage);
                                    break;
                                case DocumentUploadMethods.PrependDocument:
                                    isUploaded = pooledConnection.Instance.PrependDocument(entryInfo.ID, document_path,
                                            options, CreateDocumentCombiner(), out outputEntryInfo, out errMessage);
                                    break;
                            }

                            if (isUploaded)
                            {
                                // upload success
                                context.Logger.LogInformation("Uploaded successfully to Laserfiche");

                                // Step 6: Set ouput document ID
                                document_references.Add("DOCID", "Document ID", outputEntryInfo.ID.ToString(),
                                        outputEntryInfo.ID.ToString(), outputEntryInfo.ID.ToString(), DocumentReferenceTypes.Web);

                                return ActionResult.Success;
                            }
                            else
                            {
                                // upload failed
                                context.Logger.LogWarning("Create document failed - " + errMessage);
                                context.LogUserErrorMessage(errMessage);
                                return ActionResult.Failure;
                            }
                        }
                        // Every entry type other than folder and document ends here.
                        default:
                            // invalid entry type
                            context.Logger.LogWarning("Cannot upload into entry of type Series or Shortcut");
                            context.LogUserErrorMessage("Cannot upload into entry of type Series or Shortcut");

                            return ActionResult.Failure;
                    }
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Failure;
            }
            finally
            {
                // Runs on every path, including early Failure returns, before the exit log, so the
                // logged figure is taken after a forced full collection.
                GC.Collect(2, GCCollectionMode.Forced);
                GC.WaitForPendingFinalizers();

                LogMemoryUsage(context, "UploadDocument (Exit)");
            }
        }

        /// <summary>
        /// Maps each of the ten named template types to its shared string; any other value throws
        /// ArgumentException.
        /// </summary>
        private static string TemplateFieldTypeToName(TemplateFieldTypes field_type)
        {
            switch (field_type)
            {
                case TemplateFieldTypes.Data:
                    return FIELD_TYPE_DATA;
                case TemplateFieldTypes.Date:
                    return FIELD_TYPE_DATE;
                case TemplateFieldTypes.DateTime:
                    return FIELD_TYPE_DATETIME;
                case TemplateFieldTypes.List:
                    return FIELD_TYPE_LIST;
                case TemplateFieldTypes.Long:
                    return FIELD_TYPE_LONG;
                case TemplateFieldTypes.Number:
                    return FIELD_TYPE_NUMBER;
                case TemplateFieldTypes.Short:
                    return FIELD_TYPE_SHORT;
                case TemplateFieldTypes.String:
                    return FIELD_TYPE_STRING;
                case TemplateFieldTypes.Time:
                    return FIELD_TYPE_TIME;
                case TemplateFieldTypes.Unknown:
                    return FIELD_TYPE_UNKNOWN;
                default:
                    throw new ArgumentException($"Template field type '{field_type}' is not valid");
            }
        }

        /// <summary>
        /// Inverse of TemplateFieldTypeToName; the match is exact and case-sensitive, and any other
        /// string throws.
        /// </summary>
        private static TemplateFieldTypes TemplateFieldTypeFromName(string field_type)
        {
            switch (field_type)
            {
                case FIELD_TYPE_DATA:
                    return TemplateFieldTypes.Data;
                case FIELD_TYPE_DATE:
                    return TemplateFieldTypes.Date;
                case FIELD_TYPE_DATETIME:
                    return TemplateFieldTypes.DateTime;
                case FIELD_TYPE_LIST:
                    return TemplateFieldTypes.List;
                case FIELD_TYPE_LONG:
                    return TemplateFieldTypes.Long;
                case FIELD_TYPE_NUMBER:
                    return TemplateFieldTypes.Number;
                case FIELD_TYPE_SHORT:
                    return TemplateFieldTypes.Short;
                case FIELD_TYPE_STRING:
                    return TemplateFieldTypes.String;
                case FIELD_TYPE_TIME:
                    return TemplateFieldTypes.Time;
                case FIELD_TYPE_UNKNOWN:
                    return TemplateFieldTypes.Unknown;
                default:
                    throw new ArgumentException($"Template field type name '{field_type}' is not valid");
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the two setting values; null, empty or any other text
        /// throws ArgumentException.
        /// </summary>
        private static NamingConflictActions NamingConflictActionFromName(string naming_conflict_action)
        {
            switch (naming_conflict_action)
            {
                case NAMING_CONFLICT_ACTION_AUTO_RENAME:
                    return NamingConflictActions.AutoRename;
                case NAMING_CONFLICT_ACTION_NEW_VERSION:
                    return NamingConflictActions.NewVersion;
                default:
                    throw new ArgumentException($"Naming conflict action name '{naming_conflict_action}' is not valid");
            }
        }

        /// <summary>
        /// An all-digit value is an entry ID and anything else is a path; the other output is set
        /// to "" or 0. Example: "123" gives ID 123 and no path, so an entry whose name is only
        /// digits cannot be targeted by name.
        /// </summary>
        private static void ParseEntryFieldValue(string field_value, out string entry_path, out int entry_id)
        {
            if (Regex.IsMatch(field_value, @"^[0-9]+$"))
            {
                // Digits beyond the int range make int.Parse throw OverflowException, which
                // UploadDocument turns into Failure.
                entry_id = int.Parse(field_value);
                entry_path = "";
            }
            else
            {
                entry_path = field_value;
                entry_id = 0;
            }
        }
    }
}
