/*
 * Carries out the connector's upload action: it declares the upload settings and fields, lists a
 * category's attributes as custom fields, shows pickers for field values, and performs the upload.
 * UploadDocumentAsync reads settings and field values into an UploadProperties object through
 * FieldReader. It then resolves the parent node, may build a chain of sub folders or compound
 * documents with BuildSubFolderPathAsync, and checks for an item with the same name. Next it
 * either adds a version to an existing document or creates a new one, and
 * ApplyPostDocumentSaveOperations applies nickname, records management, security and workflow
 * steps in a fixed order. Field names are the shared contract: the names registered in
 * GetBuiltinUploadFields and GetCustomUploadFieldsAsync are the ones FieldReader matches. The
 * public upload, custom-field and browse methods catch exceptions and report them to the user as
 * NonFatalError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.Rest.Api.Clients;
using AlraVia.ContentServer.Rest.Api.Models.Ecm;
using AlraVia.ContentServer.Rest.Api.Models.Base;
using AlraVia.ContentServer.Rest.Api.Models.Upload;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Sdk.Client.Actions.Hyperlink;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using System.Windows.Forms;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms;
using AlraVia.ContentServer.Rest.Api.Models.Admin;
using PriraTor.Connectors.Shared.Core;


namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions
{
    /// <summary>
    /// Besides the type-name arrays, its only instance state is the Connector from the constructor;
    /// each public method creates its own API clients from it and the connection settings on every
    /// call.
    /// </summary>
    internal class UploadDocument : IAsyncUploadDocument
    {
        /// <summary>
        /// Separator between several values in one attribute field. ParseAttributeFieldValue splits
        /// on the whole string, both spaces included, so 'a||b' stays one value while 'a || b'
        /// becomes two.
        /// </summary>
        private const string MULTIVALUE_SEPARATOR = " || ";

        /// <summary>
        /// Kind of node that BuildSubFolderPathAsync creates for a missing level. Folder is the
        /// default value, so a level is a Folder unless its name came from a CompoundDocumentN
        /// field.
        /// </summary>
        private enum ContainerTypes
        {
            Folder,
            CompoundDocument
        }

        /// <summary>
        /// Result of GetCustomFieldType for names that match no built-in field; Unknown makes
        /// ReadFieldsAsync throw and stops the whole read.
        /// </summary>
        private enum CustomFieldTypes
        {
            DocumentAttribute,
            SubFolderName,
            SubFolderNickname,
            SubFolderClassification,
            SubFolderMarkOfficial,
            SubFolderAttribute,
            Unknown
        }

        /// <summary>
        /// Settings for one level of the sub folder path, filled from SubFolderN or
        /// CompoundDocumentN fields and their bracketed companions. Apart from DisplayName and
        /// ContainerType, these values are used only when BuildSubFolderPathAsync creates the
        /// level, never when a level with that name already exists.
        /// </summary>
        private class ContainerProperties
        {
            public ContainerTypes ContainerType { get; set; }
            public string DisplayName { get; set; }
            public long? ClassificationId { get; set; }
            /// <summary>
            /// Only true triggers marking; null, the state when no MarkOfficial field was given,
            /// and false both leave the new level unmarked.
            /// </summary>
            public bool? MarkOffical { get; set; }
            public string Nickname { get; set; }
            public List<CategoryValue> CategoryValues { get; set; }
        }

        /// <summary>
        /// Everything one upload needs, built once by FieldReader.ReadAsync and then only read by
        /// the upload path. A field with an empty value leaves its property at the default, null or
        /// false.
        /// </summary>
        private class UploadProperties
        {
            public bool UpdateExistingDocument { get; set; }
            public bool BypassDocumentUpload { get; set; }
            public bool CreateMissingFolders { get; set; }
            public bool RemoveOfficialBeforeUpdate { get; set; }
            /// <summary>
            /// Never null after ReadFieldsAsync; its values are copied into every classification
            /// request in ApplyPostDocumentSaveOperations.
            /// </summary>
            public ClassifyInfo RecordsManagementFields { get; set; }
            /// <summary>
            /// Tri-state: null when the field was empty, otherwise the converted value. Any
            /// non-null value adds a progress step, but only true triggers the official request.
            /// </summary>
            public bool? MarkOfficial { get; set; }
            public string DocumentName { get; set; }
            public string Description { get; set; }
            public string Nickname { get; set; }
            public List<CategoryValue> CategoryValues { get; set; }
            /// <summary>
            /// Null when the field was empty; each ID is sent as its own classification request.
            /// </summary>
            public List<long> ClassificationIds { get; set; }
            /// <summary>
            /// Overrides the node type of a newly created document; null falls back to
            /// NodeTypes.Document. It has no effect when a version is added to an existing
            /// document.
            /// </summary>
            public int? NodeTypeId { get; set; }
            /// <summary>
            /// Applied only when greater than zero and the connection uses security clearance.
            /// </summary>
            public int? SecurityLevel { get; set; }
            public List<string> SupplementalMarkings { get; set; }
            /// <summary>
            /// Target from the Document/Folder field, either a container to upload into or a
            /// document to add a version to; null if the field was empty.
            /// </summary>
            public ObjectHandle ParentNode { get; set; }
            public ObjectHandle WorkflowMap { get; set; }
            /// <summary>
            /// Levels in path order, index 0 first; after reading, only levels that received a name
            /// remain.
            /// </summary>
            public List<ContainerProperties> SubFolders { get; set; }
            public bool InheritCategories { get; set; }
        }

        /// <summary>
        /// Translates an upload's settings, flat fields and attribute-set field sets into
        /// UploadProperties. Every category attribute value goes through one CategoryValueBuilder
        /// together with the list it belongs to, either the document's list or a sub folder level's
        /// list.
        /// </summary>
        private class FieldReader
        {
            private readonly ILogger _logger;
            private readonly CategoryValueBuilder _categoryValueBuilder;

            /// <summary>
            /// The category definition query is only passed on to CategoryValueBuilder;
            /// UploadDocumentAsync supplies a cached query here.
            /// </summary>
            public FieldReader(ILogger logger, ICategoryDefinitionQuery category_definition_query)
            {
                _logger = logger;
                _categoryValueBuilder = new CategoryValueBuilder(logger, category_definition_query);
            }

            /// <summary>
            /// Settings are read first and fields second. Parse errors such as an unknown field
            /// name, a non-numeric ID or a wrong template are thrown to the caller, which reports
            /// them as NonFatalError.
            /// </summary>
            public async Task<UploadProperties> ReadAsync(ISettings upload_settings, IFieldSet upload_field_set, CancellationToken cancellation_token)
            {
                UploadProperties upload_properties = new UploadProperties();

                ReadSettings(upload_properties, upload_settings);

                await ReadFieldsAsync(upload_properties, upload_field_set.Fields, upload_field_set.CustomFieldSets, cancellation_token).ConfigureAwait(false);

                return upload_properties;
            }

            /// <summary>
            /// Indexes the settings by the same constants SettingDefinitions declares them with, so
            /// the key strings must stay identical in both places.
            /// </summary>
            private void ReadSettings(UploadProperties upload_properties, ISettings upload_settings)
            {
                upload_properties.UpdateExistingDocument = upload_settings[UPDATE_EXISTING_DOCUMENT].Checked;
                upload_properties.BypassDocumentUpload = upload_settings[BYPASS_DOCUMENT_UPLOAD].Checked;
                upload_properties.CreateMissingFolders = upload_settings[CREATE_MISSING_FOLDERS].Checked;
                upload_properties.RemoveOfficialBeforeUpdate = upload_settings[REMOVE_OFFICIAL_BEFORE_UPDATE].Checked;
            }

            /// <summary>
            /// Tests the patterns in order, all case-insensitive. Examples: '123::1::Title' is a
            /// DocumentAttribute, 'subfolder3' is a SubFolderName, '[CompoundDocument2]Nickname' is
            /// a SubFolderNickname, '[SubFolder1]123::1::Title' is a SubFolderAttribute. Level
            /// numbers have at most two digits, so 'SubFolder100' is Unknown.
            /// </summary>
            private static CustomFieldTypes GetCustomFieldType(string field_name)
            {
                if (Regex.IsMatch(field_name, "^[0-9]{1,12}::[0-9]{1,3}::.*$", RegexOptions.IgnoreCase))
                {
                    return CustomFieldTypes.DocumentAttribute;
                }

                if (Regex.IsMatch(field_name, "^(SubFolder|CompoundDocument)[0-9]{1,2}$", RegexOptions.IgnoreCase))
                {
                    // SubFolder{number} or CompoundDocument{number}
                    return CustomFieldTypes.SubFolderName;
                }

                if (Regex.IsMatch(field_name, "^\\[(SubFolder|CompoundDocument)[0-9]{1,2}\\]Classification$", RegexOptions.IgnoreCase))
                {
                    // [SubFolder{number}]Classification or [CompoundDocument{number}]Classification
                    return CustomFieldTypes.SubFolderClassification;
                }

                if (Regex.IsMatch(field_name, "^\\[(SubFolder|CompoundDocument)[0-9]{1,2}\\]Nickname$", RegexOptions.IgnoreCase))
                {
                    // [SubFolder{number}]Nickname or [CompoundDocument{number}]Nickname
                    return CustomFieldTypes.SubFolderNickname;
                }

                if (Regex.IsMatch(field_name, "^\\[(SubFolder|CompoundDocument)[0-9]{1,2}\\]MarkOfficial$", RegexOptions.IgnoreCase))
                {
                    // [SubFolder{number}]MarkOfficial or [CompoundDocument{number}]MarkOfficial
                    return CustomFieldTypes.SubFolderMarkOfficial;
                }

                // The part after the bracketed prefix has the same shape as a DocumentAttribute
                // name, so it can be decoded as an attribute handle once the prefix is stripped.
                if (Regex.IsMatch(field_name, "^\\[(SubFolder|CompoundDocument)[0-9]{1,2}\\][0-9]{1,12}::[0-9]{1,3}::.*$", RegexOptions.IgnoreCase))
                {
                    return CustomFieldTypes.SubFolderAttribute;
                }

                return CustomFieldTypes.Unknown;
            }

            /// <summary>
            /// The first pass handles the flat fields in their given order, the second pass the
            /// attribute-set field sets. The three collections are created here, so they are never
            /// null afterwards, even when no field fills them.
            /// </summary>
            private async Task ReadFieldsAsync(UploadProperties upload_properties, IEnumerable<ITargetField> fields, IEnumerable<IFieldSet> custom_field_sets, CancellationToken cancellation_token)
            {
                upload_properties.CategoryValues = new List<CategoryValue>();
                upload_properties.RecordsManagementFields = new ClassifyInfo();
                upload_properties.SubFolders = new List<ContainerProperties>();

                foreach (ITargetField field in fields)
                {
                    // Empty values are skipped before any name check, so an unrecognised field
                    // name with no value never raises the unknown-field error.
                    if (string.IsNullOrEmpty(field.Value))
                    {
                        continue;
                    }
                    _logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");
                    // Built-in names are matched exactly and case-sensitively here. Any other name
                    // falls to the default branch, and that includes SubFolder1, even though it is
                    // registered as a built-in field.
                    switch (field.Name)
                    {
                        // Category only tells GetCustomUploadFieldsAsync which category's
                        // attributes to list; its value takes no part in the upload.
                        case UPLOAD_FIELD_CATEGORY:
                            continue;
                        case UPLOAD_FIELD_TITLE:
                            upload_properties.DocumentName = field.Value;
                            continue;
                        case UPLOAD_FIELD_CLASSIFICATION:
                            // Example: '12,,34' gives [12, 34]. Any non-numeric entry makes
                            // long.Parse throw, which aborts the read.
                            var classification_ids = field.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            upload_properties.ClassificationIds = classification_ids.Select(classification_id => long.Parse(classification_id)).ToList();
                            continue;
                        case UPLOAD_FIELD_DOCUMENT_OR_FOLDER:
                            // The field value is the serialised ObjectHandle that
                            // BrowseStaticFieldValue writes for this field.
                            upload_properties.ParentNode = ObjectHandle.Deserialise(field.Value);
                            continue;
                        case UPLOAD_FIELD_DESCRIPTION:
                            upload_properties.Description = field.Value;
                            continue;
                        case NODE_TYPE:
                            // Unlike the other numeric fields, a bad value here gets an error
                            // message that names the field.
                            if (int.TryParse(field.Value, out int node_type_id))
                            {
                                upload_properties.NodeTypeId = node_type_id;
                            }
                            else
                            {
                                throw new Exception($"Node Type {field.Value} is not a valid identifier");
                            }
                            continue;
                        case UPLOAD_FIELD_NICKNAME:
                            upload_properties.Nickname = field.Value;
                            continue;
                        case UPLOAD_FIELD_SECURITY_LEVEL:
                            // int.Parse throws on non-numeric text; the picker for this field
                            // writes a plain number.
                            upload_properties.SecurityLevel = int.Parse(field.Value);
                            continue;
                        case UPLOAD_FIELD_SUPPLEMENTAL_MARKINGS:
                            // Entries are split on commas and not trimmed, so 'A, B' yields 'A'
                            // and ' B'. The picker joins markings with commas and no spaces.
                            upload_properties.SupplementalMarkings = field.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            continue;
                        case UPLOAD_FIELD_RM_RECORD_DATE:
                            // Every date field here goes through StringConverter.ConvertToDate, so
                            // all of them share one accepted input format.
                            upload_properties.RecordsManagementFields.DocDate = StringConverter.ConvertToDate(field.Value);
                            continue;
                        case UPLOAD_FIELD_RM_OFFICIAL:
                            // Stored on UploadProperties rather than in RecordsManagementFields;
                            // it drives the separate official step after classification.
                            upload_properties.MarkOfficial = StringConverter.ConvertToBoolean(field.Value);
                            continue;
                        case UPLOAD_FIELD_RM_ACCESSION:
                            upload_properties.RecordsManagementFields.Accession = field.Value;
                            continue;
                        case UPLOAD_FIELD_RM_ADDRESSEE:
                            upload_properties.RecordsManagementFields.Addressee = field.Value;
                            continue;
                        case UPLOAD_FIELD_RM_CYCLE_PERIOD:
                            upload_properties.RecordsManagementFields.CyclePeriod = StringConverter.ConvertToInteger(field.Value);
                            continue;
                        case UPLOAD_FIELD_RM_ESSENTIAL:
                            upload_properties.RecordsManagementFields.Essential = field.Value;
                            continue;
                        case UPLOAD_FIELD_RM_ESTABLISHMENT:
                            upload_properties.RecordsManagementFields.Establishment = field.Value;
                            continue;
                        case UPLOAD_FIELD_RM_LAST_REVIEW_DATE:
                            upload_properties.RecordsManagementFields.LastReviewDate = StringConverter.ConvertToDate(field.Value);
                            continue;
                        case UPLOAD_FIELD_RM_NEXT_REVIEW_DATE:
                            upload_properties.RecordsManagementFields.NextReviewDate = StringConverter.ConvertToDate(field.Value);
                            continue;
                        case UPLOAD_FIELD_RM_ORIGINATOR:
                            upload_properties.RecordsManagementFields.Originator = field.Value;
                            continue;
                        case UPLOAD_FIELD_RM_RECEVIED_DATE:
                            upload_properties.RecordsManagementFields.ReceivedDate = StringConverter.ConvertToDate(field.Value);
                            continue;
                        case UPLOAD_FIELD_RM_RSI:
                            upload_properties.RecordsManagementFields.RSI = field.Value;
                            continue;
                        case UPLOAD_FIELD_RM_SENT_TO:
                            upload_properties.RecordsManagementFields.SentTo = field.Value;
                            continue;
                        case UPLOAD_FIELD_RM_STATUS:
                            upload_properties.RecordsManagementFields.Status = field.Value;
                            continue;
                        case UPLOAD_FIELD_RM_STATUS_DATE:
                            upload_properties.RecordsManagementFields.StatusDate = StringConverter.ConvertToDate(field.Value);
                            continue;
                        case UPLOAD_FIELD_RM_STORAGE:
                            upload_properties.RecordsManagementFields.Storage = field.Value;
                            continue;
                        case UPLOAD_FIELD_RM_SUBJECT:
                            upload_properties.RecordsManagementFields.Subject = field.Value;
                            continue;
                        case UPLOAD_FIELD_WORKFLOW:
                            upload_properties.WorkflowMap = ObjectHandle.Deserialise(field.Value);
                            continue;
                        case UPLOAD_FIELD_INHERIT_CATEGORIES:
                            // Accepts y, yes, t, true or 1 in any letter case. Any other non-empty
                            // text, such as 'no' or 'on', gives false.
                            upload_properties.InheritCategories = Regex.IsMatch(field.Value, "^(y(es)?|t(rue)?|1)$", RegexOptions.IgnoreCase);
                            continue;
                        default:
                            // Detect custom fields
                            var custom_field_type = GetCustomFieldType(field.Name);
                            switch (custom_field_type)
                            {
                                case CustomFieldTypes.Unknown:
                                    // Reached for every non-empty field whose name matches no
                                    // pattern, so one stray field fails the whole upload.
                                    throw new Exception($"Unknown field detected - {field.Name}");
                                case CustomFieldTypes.DocumentAttribute:
                                    // A document-level attribute; the field's selected type
                                    // decides how its text is parsed.
                                    await AppendCategoryAttributeValue(upload_properties.CategoryValues, field.Name, field.SelectedType, field.Value, cancellation_token).ConfigureAwait(false);
                                    break;
                                case CustomFieldTypes.SubFolderName:
                                case CustomFieldTypes.SubFolderNickname:
                                case CustomFieldTypes.SubFolderClassification:
                                case CustomFieldTypes.SubFolderMarkOfficial:
                                case CustomFieldTypes.SubFolderAttribute:
                                    // Keeps only the one- or two-digit level number. Example:
                                    // '[CompoundDocument12]Nickname' gives '12'.
                                    string sub_folder_number_string = Regex.Replace(field.Name, "^\\[?(SubFolder|CompoundDocument)([0-9]{1,2}).*$", "$2", RegexOptions.IgnoreCase);
                                    // Strips the prefix and its brackets, leaving the attribute
                                    // handle for SubFolderAttribute fields. For a plain name field
                                    // such as 'SubFolder2' the result is empty, and it is not
                                    // used.
                                    string sub_folder_name = Regex.Replace(field.Name, "^\\[?(SubFolder|CompoundDocument)[0-9]{1,2}\\]?", "", RegexOptions.IgnoreCase);
                                    // Matches 'SubFolder' anywhere in the name,
                                    // case-insensitively. The value is stored only by the name
                                    // case, so SubFolder2 and CompoundDocument2 share index 1, and
                                    // whichever of them comes later sets both the name and the
                                    // kind.
                                    ContainerTypes folder_type = Regex.IsMatch(field.Name, "SubFolder", RegexOptions.IgnoreCase) ? ContainerTypes.Folder : ContainerTypes.CompoundDocument;

                                    // Level numbers are 1-based, so SubFolder1 is index 0. A
                                    // number of 0 gives -1, and the list indexer below then
                                    // throws.
                                    var sub_folder_index = int.Parse(sub_folder_number_string) - 1;

                                    // SubFolderList is made with enough empty members to pad it to the expected length for the requested index
                                    var list_length = Math.Max(sub_folder_index + 1, upload_properties.SubFolders.Count);

                                    // Example: with two levels so far and a '[SubFolder5]Nickname'
                                    // field, list_length is 5, so three empty entries are added
                                    // and index 4 exists. Entries that never get a name are
                                    // removed after the loop.
                                    while (upload_properties.SubFolders.Count < list_length)
                                    {
                                        upload_properties.SubFolders.Add(new ContainerProperties { CategoryValues = new List<CategoryValue>() });
                                    }

                                    ContainerProperties sub_folder = upload_properties.SubFolders[sub_folder_index];

                                    switch (custom_field_type)
                                    {
                                        case CustomFieldTypes.SubFolderName:
                                            sub_folder.DisplayName = field.Value;
                                            sub_folder.ContainerType = folder_type;
                                            break;
                                        case CustomFieldTypes.SubFolderClassification:
                                            sub_folder.ClassificationId = long.Parse(field.Value);
                                            break;
                                        case CustomFieldTypes.SubFolderMarkOfficial:
                                            // Same yes/true/1 rule as InheritCategories; once the
                                            // field has a value, the level holds true or false,
                                            // never null.
                                            sub_folder.MarkOffical = Regex.IsMatch(field.Value, "^(y(es)?|t(rue)?|1)$", RegexOptions.IgnoreCase);
                                            break;
                                        case CustomFieldTypes.SubFolderNickname:
                                            sub_folder.Nickname = field.Value;
                                            break;
                                        case CustomFieldTypes.SubFolderAttribute:
                                            // Passes the stripped name so the handle decodes
                                            // without the bracketed level prefix.
                                            await AppendCategoryAttributeValue(sub_folder.CategoryValues, sub_folder_name, field.SelectedType, field.Value, cancellation_token).ConfigureAwait(false);
                                            break;
                                    }
                                    break;
                            }
                            continue;
                    }
                }

                // Levels that never received a name are dropped, so the path holds only named
                // sub folders in index order.
                upload_properties.SubFolders.RemoveAll(sub_folder => string.IsNullOrEmpty(sub_folder.DisplayName));

                // Runs after all flat fields, so attribute-set values are added to the document's
                // category list after any flat attribute fields.
                foreach (IFieldSet custom_field_set in custom_field_sets)
                {
                    if (custom_field_set.IsIgnored) {
                        continue;
                    }
                    // Ordinal, case-sensitive match against the template name registered in
                    // GetBuiltinUploadFields; any other template aborts the whole read.
                    if (string.Equals(custom_field_set.Definition.TemplateName, ATTRIBUTE_SET_TEMPLATE))
                    {
                        _logger.LogInformation("Processing attribute set '{SetName}'", custom_field_set.Name);
                        await AppendCategoryAttributeSet(upload_properties.CategoryValues, custom_field_set, cancellation_token).ConfigureAwait(false);
                    }
                    else
                    {
                        throw new NotSupportedException($"Field set '{custom_field_set.Name}' has an unsupported template '{custom_field_set.Definition.TemplateName}'");
                    }
                }
            }

            /// <summary>
            /// Parses the text into the type named by SelectedType, decodes the field name as an
            /// attribute handle, and hands both to the builder together with the target list. A
            /// value split on MULTIVALUE_SEPARATOR arrives as an array.
            /// </summary>
            private async Task AppendCategoryAttributeValue(List<CategoryValue> category_values, string field_name, string selected_type, string field_value, CancellationToken cancellation_token)
            {
                ContentServer.Rest.Library.Models.AttributeTypes attribute_type = ConvertTypeNameToEnum(selected_type);
                CategoryAttributeHandle category_attribute_handle = CategoryAttributeHandle.Deserialise(field_name);
                var field_value_or_null = ParseAttributeFieldValue(attribute_type, field_value);
                await _categoryValueBuilder.UpdateAttributeValueAsync(category_values, category_attribute_handle, field_value_or_null, cancellation_token).ConfigureAwait(false);
            }

            /// <summary>
            /// The set field set's own name is a serialised handle giving the category and the set.
            /// Each child field set is one row, and rows are numbered by their position in the set.
            /// </summary>
            private async Task AppendCategoryAttributeSet(List<CategoryValue> category_values, IFieldSet field_set, CancellationToken cancellation_token)
            {
                CategoryAttributeHandle attribute_set_handle = CategoryAttributeHandle.Deserialise(field_set.Name);

                // Ignored rows still use up an index, so each row keeps its position. Example:
                // rows A (ignored), B and C give B index 1 and C index 2.
                int row_index = 0;
                foreach (var field_set_row in field_set.FieldSets)
                {
                    if (field_set_row.IsIgnored) {
                        ++row_index;
                        continue;
                    }
                    // Every non-ignored child of an attribute set must use the row template,
                    // otherwise the whole read fails.
                    if (!string.Equals(field_set_row.Definition.TemplateName, ATTRIBUTE_SET_ROW_TEMPLATE))
                    {
                        throw new Exception($"Field set '{field_set_row.Name}' is not an attribute set row");
                    }

                    _logger.LogInformation("Processing attribute set row '{RowName}'. CategoryId={CategoryId}, SetName='{SetName}', RowIndex='{RowIndex}'", field_set_row.Name, attribute_set_handle.CategoryId, attribute_set_handle.Name, row_index);
                    await AppendCategoryAttributeSetRow(category_values, attribute_set_handle, row_index++, field_set_row, cancellation_token).ConfigureAwait(false);
                }
            }
 
            /// <summary>
            /// Inside a row, field names are plain attribute names, not handles; the handle is
            /// rebuilt from the set handle, the row index and the field name. Ignored or empty
            /// fields send nothing for that attribute.
            /// </summary>
            private async Task AppendCategoryAttributeSetRow(List<CategoryValue> category_values, CategoryAttributeHandle attribute_set_handle, int row_index, IFieldSet row_field_set, CancellationToken cancellation_token)
            {
                foreach (ITargetField field in row_field_set.Fields)
                {
                    if (field.IsIgnored || string.IsNullOrEmpty(field.Value))
                    {
                        continue;
                    }
                    _logger.LogInformation("Setting attribute '{AttributeName}' = '{AttributeValue}'. CategoryId={CategoryId}, SetName='{SetName}', RowIndex='{RowIndex}'", field.Name, field.Value, attribute_set_handle.CategoryId, attribute_set_handle.SetName, row_index);

                    ContentServer.Rest.Library.Models.AttributeTypes attribute_type = ConvertTypeNameToEnum(field.SelectedType);
                    object? field_value_or_null = ParseAttributeFieldValue(attribute_type, field.Value);

                    // The category ID, version and set name come from the set handle; only the row
                    // index and the attribute name differ between fields.
                    CategoryAttributeHandle category_attribute_handle = new CategoryAttributeHandle
                    {
                        CategoryId = attribute_set_handle.CategoryId,
                        CategoryVersion = attribute_set_handle.CategoryVersion,
                        SetName = attribute_set_handle.SetName,
                        RowIndex = row_index,
                        Name = field.Name,
                    };
                    await _categoryValueBuilder.UpdateAttributeValueAsync(category_values, category_attribute_handle, field_value_or_null, cancellation_token).ConfigureAwait(false);
                }
            }

            /// <summary>
            /// Returns either one parsed value or an object array of parsed values. StringMulti
            /// values are never split, so text containing ' || ' stays intact there.
            /// </summary>
            private object? ParseAttributeFieldValue(ContentServer.Rest.Library.Models.AttributeTypes type, string value)
            {
                // Example for an Integer field: '1 ||  || 3' splits into '1', '' and '3', which
                // become [1, null, 3].
                if (type != ContentServer.Rest.Library.Models.AttributeTypes.StringMulti && !string.IsNullOrEmpty(value) && value.Contains(MULTIVALUE_SEPARATOR))
                {
                    _logger.LogInformation("Detected multi-value separator, splitting field value: " + value);
                    return value.Split(new string[] { MULTIVALUE_SEPARATOR }, StringSplitOptions.None).Select((string v) => ParseAttributeFieldValueOrNull(v, type)).ToArray();
                }
                return ParseAttributeFieldValueOrNull(value, type);
            }

            /// <summary>
            /// Empty text becomes null; this keeps a blank entry in a multi-value list as an empty
            /// slot. The parse rules for each kind of text are those of StringConverter.
            /// </summary>
            private object? ParseAttributeFieldValueOrNull(string input, ContentServer.Rest.Library.Models.AttributeTypes attribute_type)
            {
                if (string.IsNullOrEmpty(input))
                {
                    return null;
                }

                switch (attribute_type)
                {
                    case ContentServer.Rest.Library.Models.AttributeTypes.Boolean:
                        return StringConverter.ConvertToBoolean(input);
                    case ContentServer.Rest.Library.Models.AttributeTypes.Date:
                    case ContentServer.Rest.Library.Models.AttributeTypes.DatePopup:
                        return StringConverter.ConvertToDate(input);
                    case ContentServer.Rest.Library.Models.AttributeTypes.Integer:
                    case ContentServer.Rest.Library.Models.AttributeTypes.IntegerPopup:
                    // User values are parsed as integers, so a user is given by numeric ID, the
                    // same form the user picker writes.
                    case ContentServer.Rest.Library.Models.AttributeTypes.User:
                        return StringConverter.ConvertToInteger(input);
                    case ContentServer.Rest.Library.Models.AttributeTypes.RealPopup:
                    case ContentServer.Rest.Library.Models.AttributeTypes.Real:
                        return StringConverter.ConvertToDecimal(input);
                    // String types, and any type without its own case, pass the input through
                    // unchanged.
                    case ContentServer.Rest.Library.Models.AttributeTypes.StringField:
                    case ContentServer.Rest.Library.Models.AttributeTypes.StringPopup:
                    case ContentServer.Rest.Library.Models.AttributeTypes.StringMulti:
                    default:
                        return input;
                }
            }
        }

        /// <summary>
        /// Declares the four check boxes that ReadSettings reads, keyed by the same constants;
        /// always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddCheckBoxSetting(UPDATE_EXISTING_DOCUMENT, "Update Existing Documents", "Allows the upload to add a new version to an existing document with the same name when uploading to a folder.", "true", "false", false);
            // When on, UploadDocumentAsync still resolves the parent and builds the sub folder
            // path, then returns OK before the duplicate check and before any upload.
            setting_definitions.AddCheckBoxSetting(BYPASS_DOCUMENT_UPLOAD, "Bypass Document Upload", "When set to Yes the document upload will be bypassed allowing this Upload to only create a sub folder structure.", "true", "false", false);
            // When off, a missing Folder level ends the upload with an error; missing compound
            // documents are still created.
            setting_definitions.AddCheckBoxSetting(CREATE_MISSING_FOLDERS, "Create Missing Folders", "Set this option to No to prevent upload from creating missing sub folders.", "true", "false", true);
            setting_definitions.AddCheckBoxSetting(REMOVE_OFFICIAL_BEFORE_UPDATE, "Remove Official Before Update", "If the target document has been marked official, remove official before updating the document.", "true", "false", false);
            return true;
        }

        private readonly Connector _connector;

        /// <summary>
        /// A null connector is rejected here, so the other methods can use _connector without a
        /// check.
        /// </summary>
        public UploadDocument(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Setting keys shared by SettingDefinitions and ReadSettings.
        /// </summary>
        private const string UPDATE_EXISTING_DOCUMENT = "UpdateExistingDocuments";
        private const string BYPASS_DOCUMENT_UPLOAD = "BypassDocumentUpload";
        private const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";
        private const string REMOVE_OFFICIAL_BEFORE_UPDATE = "RemoveOfficialBeforeUpdate";

        /// <summary>
        /// Built-in field names. GetBuiltinUploadFields registers them and FieldReader compares
        /// against them exactly and case-sensitively.
        /// </summary>
        private const string UPLOAD_FIELD_DOCUMENT_OR_FOLDER = "Document/Folder";
        /// <summary>
        /// Only the first level is registered as a built-in field. SubFolder2 and later,
        /// CompoundDocumentN and the bracketed level fields are entered as arbitrary names and
        /// recognised by GetCustomFieldType, which also handles this name.
        /// </summary>
        private const string UPLOAD_FIELD_SUB_FOLDER1 = "SubFolder1";
        private const string UPLOAD_FIELD_DESCRIPTION = "Description";
        private const string UPLOAD_FIELD_NICKNAME = "Nickname";
        private const string UPLOAD_FIELD_TITLE = "Title";
        private const string UPLOAD_FIELD_WORKFLOW = "WorkflowMap";
        private const string UPLOAD_FIELD_CATEGORY = "Category";
        private const string UPLOAD_FIELD_CLASSIFICATION = "Classification";
        private const string UPLOAD_FIELD_SUPPLEMENTAL_MARKINGS = "SupplementalMarkings";
        private const string UPLOAD_FIELD_SECURITY_LEVEL = "SecurityLevel";
        private const string NODE_TYPE = "Node Type";
        private const string UPLOAD_FIELD_RM_RECORD_DATE = "Record Date";
        private const string UPLOAD_FIELD_RM_OFFICIAL = "MarkOfficial";
        private const string UPLOAD_FIELD_RM_ACCESSION = "RMAccession";
        private const string UPLOAD_FIELD_RM_ADDRESSEE = "RMAddressee";
        private const string UPLOAD_FIELD_RM_CYCLE_PERIOD = "RMCyclePeriod";
        private const string UPLOAD_FIELD_RM_ESSENTIAL = "RMEssential";
        private const string UPLOAD_FIELD_RM_ESTABLISHMENT = "RMEstablishment";
        private const string UPLOAD_FIELD_RM_LAST_REVIEW_DATE = "RMLastReviewDate";
        private const string UPLOAD_FIELD_RM_NEXT_REVIEW_DATE = "RMNextReviewDate";
        private const string UPLOAD_FIELD_RM_ORIGINATOR = "RMOriginator";
        private const string UPLOAD_FIELD_RM_RECEVIED_DATE = "RMReceivedDate";
        private const string UPLOAD_FIELD_RM_RSI = "RMRSI";
        private const string UPLOAD_FIELD_RM_SENT_TO = "RMSentTo";
        private const string UPLOAD_FIELD_RM_STATUS = "RMStatus";
        private const string UPLOAD_FIELD_RM_STATUS_DATE = "RMStatusDate";
        private const string UPLOAD_FIELD_RM_STORAGE = "RMStorage";
        private const string UPLOAD_FIELD_RM_SUBJECT = "RMSubject";

        private const string UPLOAD_FIELD_INHERIT_CATEGORIES = "InheritCategories";

        /// <summary>
        /// Type names offered for custom fields. ConvertTypeNameToEnum maps each one to an
        /// attribute type, and ConvertAttributeTypeToFieldType maps back.
        /// </summary>
        private const string UPLOAD_DATA_TYPE_BOOL = "Boolean";
        private const string UPLOAD_DATA_TYPE_DATE = "Date";
        private const string UPLOAD_DATA_TYPE_DATEPOPUP = "Date (Popup)";
        private const string UPLOAD_DATA_TYPE_INT = "Integer";
        private const string UPLOAD_DATA_TYPE_INTPOPUP = "Integer (Popup)";
        private const string UPLOAD_DATA_TYPE_STRFIELD = "String";
        private const string UPLOAD_DATA_TYPE_STRMULTI = "String (Multi-Line)";
        private const string UPLOAD_DATA_TYPE_STRPOPUP = "String (Popup)";
        private const string UPLOAD_DATA_TYPE_USER = "User";

        /// <summary>
        /// Names of the nested field-set templates; FieldReader checks set and row field sets
        /// against exactly these strings.
        /// </summary>
        private const string ATTRIBUTE_SET_TEMPLATE = "Attribute Set";
        private const string ATTRIBUTE_SET_ROW_TEMPLATE = "Attribute Set Row";

        /// <summary>
        /// Single-entry type lists used when the built-in fields are registered.
        /// </summary>
        private readonly string[] DATE_FIELD_TYPES = new string[] { "Date" };
        private readonly string[] INTEGER_FIELD_TYPES = new string[] { "Integer" };
        private readonly string[] STRING_FIELD_TYPES = new string[] { "String" };
        /// <summary>
        /// All nine type names; offered for custom fields, for attribute set rows and for
        /// arbitrarily named fields.
        /// </summary>
        private readonly string[] FIELD_TYPES = new string[] { UPLOAD_DATA_TYPE_BOOL, UPLOAD_DATA_TYPE_DATE, UPLOAD_DATA_TYPE_DATEPOPUP, UPLOAD_DATA_TYPE_INT, UPLOAD_DATA_TYPE_INTPOPUP, UPLOAD_DATA_TYPE_STRFIELD, UPLOAD_DATA_TYPE_STRMULTI, UPLOAD_DATA_TYPE_STRPOPUP, UPLOAD_DATA_TYPE_USER };

        /// <summary>
        /// Registers the fixed fields and the nested Attribute Set and Attribute Set Row templates,
        /// and turns on arbitrary field names. Arbitrary names are how sub folder levels beyond the
        /// first and category attribute handles get entered. Makes no server call and always
        /// returns OK.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            // Title becomes the new document's name and the name checked for duplicates; Title and
            // Document/Folder are the fields registered as Required.
            upload_field_set.AddField(UPLOAD_FIELD_TITLE, "new document", true, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.Required, false);
            // Holds a serialised ObjectHandle, as written by the picker in BrowseStaticFieldValue
            // and read with ObjectHandle.Deserialise.
            upload_field_set.AddField(UPLOAD_FIELD_DOCUMENT_OR_FOLDER, "2000||-2000", true, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 50, 50, ValueRequiredTypes.Required, true);
            upload_field_set.AddField(UPLOAD_FIELD_SUB_FOLDER1, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, true);
            upload_field_set.AddField(UPLOAD_FIELD_DESCRIPTION, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_NICKNAME, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(NODE_TYPE, string.Empty, false, INTEGER_FIELD_TYPES, UPLOAD_DATA_TYPE_INT, 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_WORKFLOW, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, true);
            upload_field_set.AddField(UPLOAD_FIELD_CATEGORY, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, true);
            upload_field_set.AddField(UPLOAD_FIELD_CLASSIFICATION, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, true);
            upload_field_set.AddField(UPLOAD_FIELD_RM_RECORD_DATE, "", false, DATE_FIELD_TYPES, UPLOAD_DATA_TYPE_DATE, 255, 255, ValueRequiredTypes.NotRequired, true);
            upload_field_set.AddField(UPLOAD_FIELD_RM_OFFICIAL, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_BOOL, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ACCESSION, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ADDRESSEE, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_CYCLE_PERIOD, "", false, INTEGER_FIELD_TYPES, UPLOAD_DATA_TYPE_INT, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ESSENTIAL, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ESTABLISHMENT, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_LAST_REVIEW_DATE, "", false, DATE_FIELD_TYPES, UPLOAD_DATA_TYPE_DATE, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_NEXT_REVIEW_DATE, "", false, DATE_FIELD_TYPES, UPLOAD_DATA_TYPE_DATE, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ORIGINATOR, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_RECEVIED_DATE, "", false, DATE_FIELD_TYPES, UPLOAD_DATA_TYPE_DATE, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_RSI, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_SENT_TO, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_STATUS, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_STATUS_DATE, "", false, DATE_FIELD_TYPES, UPLOAD_DATA_TYPE_DATE, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_STORAGE, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_RM_SUBJECT, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(UPLOAD_FIELD_SUPPLEMENTAL_MARKINGS, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, true);
            upload_field_set.AddField(UPLOAD_FIELD_SECURITY_LEVEL, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.NotRequired, true);
            upload_field_set.AddField(UPLOAD_FIELD_INHERIT_CATEGORIES, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_BOOL, 255, 255, ValueRequiredTypes.NotRequired, false);
            // The row template sits inside the set template, which matches what FieldReader
            // expects: a set whose children are rows.
            upload_field_set.Templates
             .AddFieldSet(ATTRIBUTE_SET_TEMPLATE, Array.Empty<string>(), true)
             .Templates
             .AddFieldSet(ATTRIBUTE_SET_ROW_TEMPLATE, FIELD_TYPES, true);
            // Lets users type names such as 'SubFolder2' or '[SubFolder1]Nickname', which only
            // GetCustomFieldType recognises.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;

            return ActionResult.OK;
        }

        /// <summary>
        /// Lists the selected category's attributes as custom fields. The Category value must be
        /// set first; its node ID is used to query the category definition. Each plain attribute,
        /// and each attribute inside a set, becomes one field named by a serialised attribute
        /// handle.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(
            IContext context,
            ISettings connection_settings,
            ISettings upload_settings,
            IFieldSet current_field_set,
            ICustomFields custom_fields,
            CancellationToken cancellation_token)
        {
            try
            {
                // A failed client creation is returned unchanged, so the caller sees the
                // connector's own result.
                var (result, base_client) = _connector.CreateBaseApiClient(context, connection_settings);
                if (result != ActionResult.OK)
                {
                    return result;
                }

                string category = current_field_set.BuiltinFields[UPLOAD_FIELD_CATEGORY].Value;
                // Without a category nothing can be listed; the user gets two messages and no
                // fields are added.
                if (string.IsNullOrEmpty(category))
                {
                    context.LogUserErrorMessage($"Unable to populate custom fields");
                    context.LogUserErrorMessage($"Please specify the Category and then try again.");
                    return ActionResult.NonFatalError;
                }

                ObjectHandle category_handle = ObjectHandle.Deserialise(category);

                CategoryDefinitionQuery category_query = new CategoryDefinitionQuery(context.Logger, base_client);
                var category_attribute_info_result = await category_query.QueryByIdAsync(category_handle.NodeId).ConfigureAwait(false);
                if (!category_attribute_info_result.Success)
                {
                    context.LogUserErrorMessage(category_attribute_info_result.ErrorMessage);
                    return ActionResult.NonFatalError;
                }

                // A category with no attribute list returns OK with no fields added.
                if (category_attribute_info_result.Value.Attributes != null)
                {
                    foreach (AttributeInfo attribute in category_attribute_info_result.Value.Attributes)
                    {
                        // Set attributes are expanded into their row attributes, each tagged with
                        // the set's display name.
                        if (attribute.Type == AttributeTypes.Set)
                        {
                            AddAttributeSetToCustomFields(context.Logger, attribute, category_handle.NodeId, custom_fields);
                        }
                        else
                        {
                            AddAttributeToCustomFields(context.Logger, attribute, category_handle.NodeId, custom_fields);
                        }
                    }
                }

                return ActionResult.OK;
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage(e.Message);
                return ActionResult.NonFatalError;
            }
        }

        /// <summary>
        /// Adds one field per attribute in the set's row definition, each carrying the set's
        /// display name in its handle.
        /// </summary>
        private void AddAttributeSetToCustomFields(ILogger logger, AttributeInfo attribute_set, long category_id, ICustomFields custom_fields)
        {
            foreach (AttributeInfo attribute in attribute_set.RowInfo.Attributes)
            {
                AddAttributeToCustomFields(logger, attribute, category_id, custom_fields, attribute_set.DisplayName);
            }
        }

        /// <summary>
        /// Builds the field name from a handle with version 0 and row 0, so the name depends only
        /// on the category ID, the set name and the attribute name. A field that already has that
        /// name is kept, and the attribute is skipped.
        /// </summary>
        private void AddAttributeToCustomFields(ILogger logger, AttributeInfo attribute, long category_id, ICustomFields custom_fields, string? set_name = null)
        {
            string field_name = new CategoryAttributeHandle
            {
                CategoryId = category_id,
                CategoryVersion = 0,
                SetName = set_name,
                RowIndex = 0,
                Name = attribute.DisplayName,
            }.Serialise();
            if (custom_fields.Contains(field_name))
            {
                logger.LogInformation("Skipping attribute, a custom field with the same name already exists. Name='{Name}'", field_name);
                return; // don't add the same attribute twice
            }

            string attribute_data_type = ConvertAttributeTypeToFieldType(attribute.Type);

            bool is_option_list = attribute.IsPopup();
            // A negative MaxLength becomes 0; for example -1 gives a field length of 0.
            int field_length = Math.Max(attribute.MaxLength, 0);
            // Required attributes become AtLeastOneRequired rather than Required.
            ValueRequiredTypes required = attribute.Required ? ValueRequiredTypes.AtLeastOneRequired : ValueRequiredTypes.NotRequired;
            custom_fields.AddField(field_name, string.Empty, false, FIELD_TYPES, attribute_data_type, 0, field_length, required, is_option_list);
        }

        /// <summary>
        /// Types without an arm here, such as Real and RealPopup, are offered as String fields, so
        /// their values pass through FieldReader as text.
        /// </summary>
        private static string ConvertAttributeTypeToFieldType(AttributeTypes attribute_type)
        {
            string type_name = attribute_type switch
            {
                AttributeTypes.Date => UPLOAD_DATA_TYPE_DATE,
                AttributeTypes.DatePopup => UPLOAD_DATA_TYPE_DATEPOPUP,
                AttributeTypes.Integer => UPLOAD_DATA_TYPE_INT,
                AttributeTypes.IntegerPopup => UPLOAD_DATA_TYPE_INTPOPUP,
                AttributeTypes.StringField => UPLOAD_DATA_TYPE_STRFIELD,
                AttributeTypes.StringMulti => UPLOAD_DATA_TYPE_STRMULTI,
                AttributeTypes.StringPopup => UPLOAD_DATA_TYPE_STRPOPUP,
                AttributeTypes.User => UPLOAD_DATA_TYPE_USER,
                AttributeTypes.Boolean => UPLOAD_DATA_TYPE_BOOL,
                _ => UPLOAD_DATA_TYPE_STRFIELD,
            };
            return type_name;
        }

        /// <summary>
        /// Shows a picker for the named field and, on OK, writes the choice into field_value in the
        /// format FieldReader reads. A dismissed dialog, or a field with no picker, leaves
        /// field_value unchanged and returns Cancelled.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                // Both clients are created before the field is known, so a failure of either one
                // blocks every picker.
                var (result, base_client) = _connector.CreateBaseApiClient(context, connection_settings);
                if (result != ActionResult.OK)
                {
                    return result;
                }

                var (result2, ecm_client) = _connector.CreateEcmApiClient(context, connection_settings);
                if (result2 != ActionResult.OK)
                {
                    return result2;
                }

                switch (field_name)
                {
                    case UPLOAD_FIELD_DOCUMENT_OR_FOLDER:
                        {
                            // Documents, compound documents, folders and shortcuts can be chosen,
                            // so the target may be a container to upload into or a document to add
                            // a version to.
                            BrowseFolders_Form.BrowseSettings browse_settings = new BrowseFolders_Form.BrowseSettings();
                            browse_settings.ShowHiddenItems = true;
                            browse_settings.SelectableNodeTypes.Add(NodeTypes.Document);
                            browse_settings.SelectableNodeTypes.Add(NodeTypes.CompoundDocument);
                            browse_settings.SelectableNodeTypes.Add(NodeTypes.Folder);
                            browse_settings.SelectableNodeTypes.Add(NodeTypes.Shortcut);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.Document);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.CompoundDocument);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.Folder);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.Shortcut);
                            browse_settings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.EnterpriseWorkspace);
                            browse_settings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.PersonalWorkspace);

                            using (BrowseFolders_Form browse_form = new BrowseFolders_Form(context.Logger, base_client, browse_settings))
                            {
                                if (browse_form.ShowDialog(new SimpleNativeWindow(context.OwnerWindowHandle)) == DialogResult.OK)
                                {
                                    var node = browse_form.SelectedNode;
                                    // The picked node's ID and volume are serialised into the
                                    // handle format that ObjectHandle.Deserialise reads back.
                                    field_value = new ObjectHandle(node.Id, node.VolumeId).Serialise();
                                    return ActionResult.OK;
                                }
                            }
                        }
                        break;
                    case UPLOAD_FIELD_WORKFLOW:
                        {
                            // Only workflow maps can be chosen; folders and shortcuts are shown
                            // for navigation, with the enterprise workspace as the only root.
                            BrowseFolders_Form.BrowseSettings browse_settings = new BrowseFolders_Form.BrowseSettings();
                            browse_settings.ShowHiddenItems = true;
                            browse_settings.SelectableNodeTypes.Add(NodeTypes.WorkflowMap);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.WorkflowMap);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.Folder);
                            browse_settings.VisibleNodeTypes.Add(NodeTypes.Shortcut);
                            browse_settings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.EnterpriseWorkspace);

                            using (BrowseFolders_Form browse_form = new BrowseFolders_Form(context.Logger, base_client, browse_settings))
                            {
                                if (browse_form.ShowDialog(new SimpleNativeWindow(context.OwnerWindowHandle)) == DialogResult.OK)
                                {
                                    var node = browse_form.SelectedNode;
                                    field_value = new ObjectHandle(node.Id, node.VolumeId).Serialise();
                                    return ActionResult.OK;
                                }
                            }
                        }
                        break;
                    case UPLOAD_FIELD_CATEGORY:
                        {
                            // Categories are browsed from the category workspace; the chosen
                            // handle is what GetCustomUploadFieldsAsync later deserialises.
                            BrowseFolders_Form.BrowseSettings browseSettings = new BrowseFolders_Form.BrowseSettings();
                            browseSettings.ShowHiddenItems = true;
                            browseSettings.SelectableNodeTypes.Add(NodeTypes.Category);
                            browseSettings.VisibleNodeTypes.Add(NodeTypes.Category);
                            browseSettings.VisibleNodeTypes.Add(NodeTypes.CategoryFolder);
                            browseSettings.VisibleNodeTypes.Add(NodeTypes.Folder);
                            browseSettings.VisibleNodeTypes.Add(NodeTypes.Shortcut);
                            browseSettings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.CategoryWorkspace);

                            using (BrowseFolders_Form browse_form = new BrowseFolders_Form(context.Logger, base_client, browseSettings))
                            {
                                if (browse_form.ShowDialog(new SimpleNativeWindow(context.OwnerWindowHandle)) == DialogResult.OK)
                                {
                                    var node = browse_form.SelectedNode;
                                    field_value = new ObjectHandle(node.Id, node.VolumeId).Serialise();
                                    return ActionResult.OK;
                                }
                            }
                        }
                        break;
                    case UPLOAD_FIELD_CLASSIFICATION:
                        {
                            using (BrowseClassifications_Form browse_form = new BrowseClassifications_Form(context.Logger, base_client))
                            {
                                if (browse_form.ShowDialog(new SimpleNativeWindow(context.OwnerWindowHandle)) == DialogResult.OK)
                                {
                                    var selected_classification = browse_form.SelectedClassification;
                                    // Writes one ID; FieldReader also accepts a comma-separated
                                    // list typed by hand.
                                    field_value = selected_classification.Id.ToString();
                                    return ActionResult.OK;
                                }
                            }
                        }
                        break;
                    case UPLOAD_FIELD_SUPPLEMENTAL_MARKINGS:
                        using (ChooseFromList_Form form = new ChooseFromList_Form(context, base_client, ecm_client))
                        {
                            if (form.ShowDialog(ChooseFromList_Form.LookupType.SupplementalMarkings, "Supplemental Markings - Lookup List", false) == DialogResult.OK)
                            {
                                // Joined with commas and no spaces, so markings A and B give
                                // 'A,B', which FieldReader splits back into two entries.
                                field_value = string.Empty;
                                foreach (var marking in form.SelectedSuppMarkings)
                                {
                                    field_value += (string.IsNullOrEmpty(field_value) ? marking.SupplementalMarking1 : "," + marking.SupplementalMarking1);
                                }
                                return ActionResult.OK;
                            }
                        }
                        break;
                    case UPLOAD_FIELD_SECURITY_LEVEL:
                        using (ChooseFromList_Form form = new ChooseFromList_Form(context, base_client, ecm_client))
                        {
                            if (form.ShowDialog(ChooseFromList_Form.LookupType.SecurityLevels, "Security Levels", false) == DialogResult.OK)
                            {
                                // Written as a plain number, which FieldReader reads back with
                                // int.Parse.
                                field_value = form.SelectedSecurityLevel.SecurityLevel.ToString();
                                return ActionResult.OK;
                            }
                        }
                        break;
                    default:
                        // Any other field is treated as a category attribute: its name is decoded
                        // as a handle, and its selected type chooses the picker.
                        AttributeTypes attribute_type = ConvertTypeNameToEnum(current_field_set.Fields[field_name].SelectedType);
                        CategoryAttributeHandle attribute_handle = CategoryAttributeHandle.Deserialise(field_name);
                        string dialog_title = $"{attribute_handle.Name} - Lookup List";
                        switch (attribute_type)
                        {
                            case AttributeTypes.StringPopup:
                            case AttributeTypes.IntegerPopup:
                            // Popup types list the attribute's allowed values, looked up by
                            // attribute name, category ID and category version.
                            case AttributeTypes.DatePopup:
                                {
                                    using (ChooseFromList_Form form = new ChooseFromList_Form(context, base_client, ecm_client))
                                    {
                                        form.AttributeName = attribute_handle.Name;
                                        form.CategoryId = attribute_handle.CategoryId;
                                        form.CategoryVersion = attribute_handle.CategoryVersion;
                                        if (form.ShowDialog(ChooseFromList_Form.LookupType.AttributeValues, dialog_title, true) == DialogResult.OK)
                                        {
                                            field_value = form.SelectedAttributeValue;
                                            return ActionResult.OK;
                                        }
                                    }
                                }
                                break;
                            case AttributeTypes.User:
                                {
                                    using (ChooseFromList_Form form = new ChooseFromList_Form(context, base_client, ecm_client))
                                    {
                                        if (form.ShowDialog(ChooseFromList_Form.LookupType.Users, dialog_title, true) == DialogResult.OK)
                                        {
                                            // The user ID is written as text, matching the integer
                                            // parsing FieldReader applies to User attributes.
                                            field_value = form.SelectedUser.ID.ToString();
                                            return ActionResult.OK;
                                        }
                                    }
                                }
                                break;
                        }
                        break;
                }

                // Reached when a dialog is dismissed or when the field has no picker, for example
                // a plain String attribute.
                return ActionResult.Cancelled;
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage(e.Message);
                return ActionResult.NonFatalError;
            }
        }

        /// <summary>
        /// Walks properties.SubFolders from the given parent downwards. Each level is looked up by
        /// name under the current parent, and the walk either descends into the match or creates
        /// the level. Returns the deepest node on success. The first failed call ends the walk with
        /// an error result, and levels already created stay in place.
        /// </summary>
        private async Task<ClientResult<NodesV2Properties>> BuildSubFolderPathAsync(
            ILogger logger, 
            IContentServerClient base_client,
            IRecordsManagementClient ecm_client,
            ApiSettings api_settings,
            UploadProperties properties, 
            NodesV2Properties parent_node)
        {
            foreach (var sub_folder in properties.SubFolders)
            {
                logger.LogInformation("Searching for node {name} in parent node {parent}", sub_folder.DisplayName, parent_node.Name);

                // A match is used as it is: nickname, classification, official marking and
                // category values are applied only to levels created here.
                var existing_node_result = await base_client.GetNodeByNameOrNull(parent_node.Id, sub_folder.DisplayName).ConfigureAwait(false);
                if (!existing_node_result.Success) 
                {
                    return existing_node_result;
                }

                var found_node = existing_node_result.Value;
                if (found_node != null)
                {
                    logger.LogInformation($"Using existing node '{found_node.Name}' ID:{found_node.Id}");
                    parent_node = found_node;
                }
                else
                {
                    ClientResult<NodesV2ResponseElement> create_folder_result;
                    // Missing folders need CreateMissingFolders; the compound document branch
                    // below creates missing levels without that check.
                    if (sub_folder.ContainerType == ContainerTypes.Folder)
                    {
                        if (!properties.CreateMissingFolders)
                        {
                            logger.LogWarning($"Sub folder '{sub_folder.DisplayName}' was not found.");
                            return ClientResult.Error($"Sub folder '{sub_folder.DisplayName}' was not found.");
                        }

                        logger.LogInformation($"Sub folder '{sub_folder.DisplayName}' was not found. Attempting to create sub folder");
                        UploadRequest create_folder_request = new UploadRequest()
                        {
                            ParentId = parent_node.Id,
                            Name = sub_folder.DisplayName,
                            Roles = GenerateRoles(sub_folder.CategoryValues),
                            Type = (int)NodeTypes.Folder,
                        };

                        create_folder_result = await base_client.CreateFolderAsync(create_folder_request).ConfigureAwait(false);
                        if (!create_folder_result.Success)
                        {
                            // A create rejected because the name already exists triggers one more
                            // lookup. If that finds the node, it becomes the parent and the loop
                            // moves on without applying nickname or records settings; if it finds
                            // nothing, the create error is returned.
                            if (create_folder_result.ErrorMessage.StartsWith("An item with the name ") && create_folder_result.ErrorMessage.EndsWith(" already exists."))
                            {
                                logger.LogWarning("An item already exists, retrying search for {name} in parent node {parent}", sub_folder.DisplayName, parent_node.Name);

                                existing_node_result = await base_client.GetNodeByNameOrNull(parent_node.Id, sub_folder.DisplayName).ConfigureAwait(false);
                                if (!existing_node_result.Success)
                                {
                                    return existing_node_result;
                                }

                                found_node = existing_node_result.Value;
                                if (found_node != null)
                                {
                                    logger.LogInformation($"Using existing node '{found_node.Name}' ID:{found_node.Id}");
                                    parent_node = found_node;
                                    continue;
                                }
                            }
                            logger.LogWarning("Create sub folder failed. Error = " + create_folder_result.ErrorMessage + ".");
                            return ClientResult.Error("Create sub folder failed. Error = " + create_folder_result.ErrorMessage + ".");
                        }
                    }
                    else 
                    {
                        logger.LogInformation($"Compound document '{sub_folder.DisplayName}' was not found. Attempting to create compound document");
                        UploadRequest create_folder_request = new UploadRequest()
                        {
                            ParentId = parent_node.Id,
                            Name = sub_folder.DisplayName,
                            Roles = GenerateRoles(sub_folder.CategoryValues),
                            Type = (int)NodeTypes.CompoundDocument
                        };

                        create_folder_result = await base_client.CreateFolderAsync(create_folder_request).ConfigureAwait(false);
                        if (!create_folder_result.Success)
                        {
                            if (create_folder_result.ErrorMessage.StartsWith("An item with the name ") && create_folder_result.ErrorMessage.EndsWith(" already exists."))
                            {
                                logger.LogWarning("An item already exists, retrying search for {name} in parent node {parent}", sub_folder.DisplayName, parent_node.Name);

                                existing_node_result = await base_client.GetNodeByNameOrNull(parent_node.Id, sub_folder.DisplayName).ConfigureAwait(false);
                                if (!existing_node_result.Success)
                                {
                                    return existing_node_result;
                                }

                                found_node = existing_node_result.Value;
                                if (found_node != null)
                                {
                                    logger.LogInformation($"Using existing node '{found_node.Name}' ID:{found_node.Id}");
                                    parent_node = found_node;
                                    continue;
                                }
                            }
                            logger.LogWarning("Create compound document failed. Error = " + create_folder_result.ErrorMessage + ".");
                            return ClientResult.Error("Create compound document failed. Error = " + create_folder_result.ErrorMessage + ".");
                        }
                    }

                    // The new node's ID is taken from the create response.
                    var new_node_id = create_folder_result.Value.Results.Data.Properties.Id;

                    logger.LogInformation($"Created node '{sub_folder.DisplayName}' Id:{new_node_id}");
                    ClientResult<NodesV2ResponseElement> response;
                    // The node is fetched again so that parent_node holds a NodesV2Properties for
                    // the next level, the same type the lookups return.
                    response = await base_client.GetNode2Async(new_node_id).ConfigureAwait(false);
                    if (!response.Success)
                    {
                        logger.LogWarning("Fetch node failed. Error = " + response.ErrorMessage + ".");
                        return ClientResult.Error("Fetch node failed. Error = " + response.ErrorMessage + ".");
                    }
                    found_node = response.Value.Results.Data.Properties;

                    // The nickname is set before any classification, and a failure stops the walk
                    // with the node already created.
                    if (!string.IsNullOrEmpty(sub_folder.Nickname))
                    {
                        logger.LogInformation("Updating node nickname to '" + sub_folder.Nickname + "'");
                        var nickname_request = new UpdateNicknameRequest()
                        {
                            Nickname = sub_folder.Nickname
                        };
                        var nickname_result = await base_client.UpdateNicknameAsync(found_node.Id, nickname_request).ConfigureAwait(false);
                        if (!nickname_result.Success)
                        {
                            logger.LogWarning("Update nickname failed. Error = " + nickname_result.ErrorMessage + ".");
                            return ClientResult.Error("Update nickname failed. Error = " + nickname_result.ErrorMessage + ".");
                        }
                    }

                    // Classification and official marking are two separate requests, both skipped
                    // when the connection does not use records management.
                    if (api_settings.UseRecordsManagement)
                    {
                        if (sub_folder.ClassificationId.HasValue)
                        {
                            logger.LogInformation("Assigning classification to node '" + sub_folder.DisplayName + "'");
                            var classify_request = new ApplyRmClassificationRequest()
                            {
                                ClassId = sub_folder.ClassificationId.Value,
                            };
                            var classify_result = await ecm_client.AddRMClassificationsAsync(found_node.Id, classify_request).ConfigureAwait(false);
                            if (!classify_result.Success)
                            {
                                logger.LogWarning("Assign classification failed. Error = " + classify_result.ErrorMessage + ".");
                                return ClientResult.Error("Update classification failed. Error = " + classify_result.ErrorMessage + ".");
                            }
                        }
                        if (sub_folder.MarkOffical == true)
                        {
                            logger.LogInformation("Marking node '" + sub_folder.DisplayName + "' as official");
                            var official_request = new ApplyRmClassificationRequest()
                            {
                                Official = true
                            };
                            var official_result = await ecm_client.AddRMClassificationsAsync(found_node.Id, official_request).ConfigureAwait(false);
                            if (!official_result.Success)
                            {
                                logger.LogWarning("Mark official failed. Error = " + official_result.ErrorMessage + ".");
                                return ClientResult.Error("Mark official failed. Error = " + official_result.ErrorMessage + ".");
                            }
                        }
                    }
                    // The created node becomes the parent of the next level.
                    parent_node = found_node;
                }
            }
            // With an empty level list, the given parent is returned unchanged.
            return ClientResult.Ok(parent_node);
        }

        /// <summary>
        /// Exact, case-sensitive match on the nine type names; any other name, null included, maps
        /// to StringField.
        /// </summary>
        private static AttributeTypes ConvertTypeNameToEnum(string type_name) => type_name switch
        {
            UPLOAD_DATA_TYPE_BOOL => AttributeTypes.Boolean,
            UPLOAD_DATA_TYPE_DATE => AttributeTypes.Date,
            UPLOAD_DATA_TYPE_DATEPOPUP => AttributeTypes.DatePopup,
            UPLOAD_DATA_TYPE_INT => AttributeTypes.Integer,
            UPLOAD_DATA_TYPE_INTPOPUP => AttributeTypes.IntegerPopup,
            UPLOAD_DATA_TYPE_STRFIELD => AttributeTypes.StringField,
            UPLOAD_DATA_TYPE_STRMULTI => AttributeTypes.StringMulti,
            UPLOAD_DATA_TYPE_STRPOPUP => AttributeTypes.StringPopup,
            UPLOAD_DATA_TYPE_USER => AttributeTypes.User,
            _ => AttributeTypes.StringField,
        };

        /// <summary>
        /// Runs one upload. It creates both API clients, reads the properties, resolves the target,
        /// then hands off to UploadNewVersionAsync or UploadNewDocumentAsync. Any exception,
        /// including parse errors from FieldReader, is logged, shown to the user and returned as
        /// NonFatalError.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                var (result, base_client) = _connector.CreateBaseApiClient(context, connection_settings);
                if (result != ActionResult.OK)
                {
                    return result;
                }
                var (result2, ecm_client) = _connector.CreateEcmApiClient(context, connection_settings);
                if (result2 != ActionResult.OK)
                {
                    return result2;
                }

                var api_settings = _connector.CreateApiSettings(context, connection_settings);
                // The progress item is disposed when this block exits, whichever return path is
                // taken.
                using (IProgressItem upload_status = context.ProgressItems.CreateItem("Uploading to " + _connector.DisplayName, "", 2, 0))
                {
                    context.Logger.LogInformation( "Gathering Upload Field Values");
                    // One cached query is shared by every attribute field read for this upload.
                    var base_cached_client = new CachedCategoryDefinitionQuery(new CategoryDefinitionQuery(context.Logger, base_client));

                    // Parse errors are thrown out of ReadAsync. An empty Document/Folder value
                    // leaves ParentNode null, which makes the parent lookup throw. Both end in the
                    // catch below.
                    var properties = await new FieldReader(context.Logger, base_cached_client)
                        .ReadAsync(upload_settings, upload_field_set, cancellation_token)
                        .ConfigureAwait(false);

                    // Resolve the containing node
                    var parent_result = await base_client.GetNode2Async(properties.ParentNode.NodeId, cancellation_token: cancellation_token).ConfigureAwait(false);
                    // A failed parent lookup ends the upload before anything is created.
                    if (!parent_result.Success)
                    {
                        context.LogUserErrorMessage("Get parent document or folder failed. Error = " + parent_result.ErrorMessage);
                        return ActionResult.NonFatalError;
                    }
                    var parent_node = parent_result.Value.Results.Data.Properties;
                    context.Logger.LogInformation($"Retrieved parent node information. Id:{parent_node.Id}");

                    // A document target skips the sub folders, the duplicate check and the extra
                    // progress steps; the upload then becomes a new version of that document.
                    if (parent_node.Type != (int)NodeTypes.Document)
                    {
                        // Set progress bar max value for each additional step
                        if (properties.SubFolders != null && properties.SubFolders.Any())
                        {
                            // StatusMax grows by one for each optional step expected, so the bar's
                            // end roughly matches the updates made later in the helpers.
                            upload_status.StatusMax++;
                        }
                        if (properties.ClassificationIds != null && properties.ClassificationIds.Any())
                        {
                            upload_status.StatusMax++;
                        }
                        if (properties.MarkOfficial != null)
                        {
                            upload_status.StatusMax++;
                        }
                        if (properties.SupplementalMarkings != null && properties.SupplementalMarkings.Any())
                        {
                            upload_status.StatusMax++;
                        }
                        if (properties.SecurityLevel != null)
                        {
                            upload_status.StatusMax++;
                        }
                        if (properties.WorkflowMap != null)
                        {
                            upload_status.StatusMax++;
                        }
                        if (!string.IsNullOrEmpty(properties.Nickname))
                        {
                            upload_status.StatusMax++;
                        }

                        if (properties.SubFolders != null && properties.SubFolders.Any())
                        {
                            context.Logger.LogInformation($"Searching for existing SubFolder(s)");
                            upload_status.Update($"Searching for existing SubFolder(s)", upload_status.StatusValue + 1);
                            var sub_folder_path_result = await BuildSubFolderPathAsync(context.Logger, base_client, ecm_client, api_settings, properties, parent_node).ConfigureAwait(false);
                            // parent_node becomes the deepest level of the path, the container the
                            // document goes into.
                            parent_node = sub_folder_path_result.Value;
                            if (!sub_folder_path_result.Success)
                            {
                                context.LogUserErrorMessage(sub_folder_path_result.ErrorMessage);
                                return ActionResult.NonFatalError;
                            }
                        }

                        // With BypassDocumentUpload set, no duplicate check runs, because nothing
                        // will be uploaded.
                        if (!properties.BypassDocumentUpload)
                        {
                            // Check if the document already exists in the target
                            context.Logger.LogInformation("Checking if a document with the same name already exists");
                            // Looks for an item named like the new document in the final
                            // container. The Type check below decides the outcome: a Document
                            // match gets a new version, while any other node type becomes the
                            // container of a new document.
                            var existing_document_result = await base_client.GetNodeByNameOrNull(parent_node.Id, properties.DocumentName, cancellation_token).ConfigureAwait(false);
                            if (!existing_document_result.Success)
                            {
                                context.LogUserErrorMessage(existing_document_result.ErrorMessage);
                                return ActionResult.NonFatalError;
                            }

                            var existing_document = existing_document_result.Value;
                            if (existing_document != null)
                            {
                                // Without UpdateExistingDocument, a name clash ends the upload
                                // with nothing uploaded, though any sub folders created above
                                // remain.
                                if (properties.UpdateExistingDocument)
                                {
                                    context.Logger.LogInformation($"Found document with same name. ID:{existing_document.Id}");
                                    parent_node = existing_document;
                                }
                                else
                                {
                                    upload_status.Complete("Upload document failed");
                                    context.Logger.LogWarning("Unable to upload new document. Duplicate document name detected in upload folder.");
                                    context.LogUserErrorMessage("Unable to upload new document. Duplicate document name detected in upload folder.");
                                    return ActionResult.NonFatalError;
                                }
                            }
                        }
                    }

                    // Returns OK without adding document references, since no document was created
                    // or changed.
                    if (properties.BypassDocumentUpload)
                    {
                        context.Logger.LogInformation("Bypass document upload detected. Exiting upload");
                        return ActionResult.OK;
                    }
                    else
                    {
                        // The file is opened only inside the helpers; a missing file throws there
                        // and is reported by their catch blocks.
                        var document_file_info = new FileInfo(document_path);
                        // True both for a document chosen as the target and for a same-named
                        // document found above.
                        if (parent_node.Type == (int)NodeTypes.Document)
                        {
                            return await UploadNewVersionAsync(context, base_client, ecm_client, api_settings, document_file_info, properties, parent_node, upload_status, document_references).ConfigureAwait(false);
                        }
                        return await UploadNewDocumentAsync(context, base_client, ecm_client, api_settings, document_file_info, properties, parent_node, upload_status, document_references).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage(e.Message);
                return ActionResult.NonFatalError;
            }
        }

        /// <summary>
        /// Adds the file as a new version of parent_node, sending the description and category
        /// roles with it, then applies the post-save steps. Unlike UploadNewDocumentAsync, nothing
        /// is rolled back on failure, so an added version stays.
        /// </summary>
        private async Task<ActionResult> UploadNewVersionAsync(IContext context, IContentServerClient base_client, IRecordsManagementClient ecm_client, ApiSettings api_settings, FileInfo file, UploadProperties properties, NodesV2Properties parent_node, IProgressItem upload_status, IDocumentReferenceCollection document_references)
        {
            try
            {
                // Not gated by UseRecordsManagement, unlike the classification and official steps
                // in ApplyPostDocumentSaveOperations.
                if (properties.RemoveOfficialBeforeUpdate)
                {
                    var official_request = new ApplyRmClassificationRequest()
                    {
                        Official = false
                    };
                    var remove_official_result = await ecm_client.AddRMClassificationsAsync(parent_node.Id, official_request).ConfigureAwait(false);
                    if (!remove_official_result.Success)
                    {
                        upload_status.Complete("Remove official from existing document failed");
                        context.LogUserErrorMessage("Remove official from existing document failed. Error = " + remove_official_result.ErrorMessage);
                        return ActionResult.NonFatalError;
                    }
                }

                context.Logger.LogInformation($"Adding new version to existing document '{parent_node.Id}'");
                upload_status.Update($"Adding version to existing document", upload_status.StatusValue + 1);
                // No name is sent, so Title does not rename the existing document.
                var upload_request = new UploadRequest()
                {
                    Description = properties.Description,
                    Roles = GenerateRoles(properties.CategoryValues),
                };
                // The stream stays open through the post-save steps and is disposed when this
                // block exits.
                using (var file_stream = file.OpenRead())
                {
                    var file_form_data = new UploadFile()
                    {
                        FileName = file.Name,
                        MimeType = MimeTypeMapper.Instance.QueryMimeType(file.Extension),
                        FileStream = file_stream
                    };

                    var response = await base_client.UpdateDocumentAsync(parent_node.Id, upload_request, file_form_data).ConfigureAwait(false);
                    if (!response.Success)
                    {
                        upload_status.Complete("Updating Categories of new document version failed");
                        context.LogUserErrorMessage("Updating Categories of new document version failed. Error = " + response.ErrorMessage);
                        return ActionResult.NonFatalError;
                    }
                    context.Logger.LogInformation("Add new version to existing document completed");
                    upload_status.Update("Add version completed", upload_status.StatusValue + 1);

                    // The post-save steps target the existing document's ID, so nickname,
                    // classifications and workflow apply to it.
                    var post_upload_result = await ApplyPostDocumentSaveOperations(context, base_client, ecm_client, api_settings, properties, parent_node.Id, upload_status).ConfigureAwait(false);
                    if (post_upload_result != ActionResult.OK)
                    {
                        return post_upload_result;
                    }

                    // References are recorded only after every step has succeeded.
                    document_references.AddDocumentId(parent_node.Id);
                    document_references.AddVolumeId(parent_node.VolumeId);
                    upload_status.Complete("Upload completed");
                    return ActionResult.OK;
                }
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage(e.Message);
                return ActionResult.NonFatalError;
            }
        }

        /// <summary>
        /// Returns null when there are no category values, so the request's Roles stays unset.
        /// </summary>
        private static NodeV2Roles GenerateRoles(List<CategoryValue> category_values)
        {
            NodeV2Roles? roles = null;
            if (category_values.Any())
            {
                roles = new NodeV2Roles()
                {
                    Categories = CategoryValueBuilder.FlattenValues(category_values)
                };
            }
            return roles;
        }

        /// <summary>
        /// Creates the document under parent_node with its name, description, node type and
        /// category roles in one call, then applies the post-save steps. If those steps fail or
        /// throw, the new document is deleted again.
        /// </summary>
        private async Task<ActionResult> UploadNewDocumentAsync(IContext context, IContentServerClient base_client, IRecordsManagementClient ecm_client, ApiSettings api_settings, FileInfo file, UploadProperties properties, NodesV2Properties parent_node, IProgressItem upload_status, IDocumentReferenceCollection document_references)
        {
            try
            {
                context.Logger.LogInformation("Uploading new document.");
                upload_status.Update($"Uploading new document.", upload_status.StatusValue + 1);

                context.Logger.LogDebug($"Inherit Categories: {properties.InheritCategories}");

                var upload_request = new UploadRequest()
                {
                    Name = properties.DocumentName,
                    Description = properties.Description,
                    ParentId = parent_node.Id,
                    Type = properties.NodeTypeId ?? (int)NodeTypes.Document,
                    Roles = GenerateRoles(properties.CategoryValues)
                };
                using (var file_stream = file.OpenRead())
                {
                    var file_form_data = new UploadFile()
                    {
                        FileName = file.Name,
                        MimeType = MimeTypeMapper.Instance.QueryMimeType(file.Extension),
                        FileStream = file_stream
                    };

                    // Nothing exists on the server before this call succeeds, so a failure here
                    // needs no cleanup.
                    var create_result = await base_client.CreateDocumentAsync(upload_request, file_form_data).ConfigureAwait(false);
                    if (!create_result.Success)
                    {
                        upload_status.Complete("Upload document failed");
                        context.LogUserErrorMessage("Upload document failed. Error = " + create_result.ErrorMessage);
                        return ActionResult.NonFatalError;
                    }

                    context.Logger.LogInformation($"Successfully upload document: Id={create_result.Value}");
                    var new_document_id = create_result.Value.Results.Data.Properties.Id;
                    // Set only after all post-save steps succeed. The finally block deletes the
                    // document on any other exit, including an exception, which still reaches the
                    // outer catch afterwards. Example: a failed nickname update returns
                    // NonFatalError, the new node is deleted, and the user sees both messages.
                    var keep_document = false;

                    try
                    {
                        var post_upload_result = await ApplyPostDocumentSaveOperations(context, base_client, ecm_client, api_settings, properties, new_document_id, upload_status).ConfigureAwait(false);
                        if (post_upload_result != ActionResult.OK)
                        {
                            return post_upload_result;
                        }

                        keep_document = true;
                        document_references.AddDocumentId(new_document_id);
                        document_references.AddVolumeId(parent_node.VolumeId);
                        upload_status.Complete("Upload completed");
                        return ActionResult.OK;
                    }
                    finally
                    {
                        // The ID guard skips deletion when no positive ID came back; a failed
                        // delete is not reported to the user.
                        if (!keep_document && new_document_id > 0)
                        {
                            context.Logger.LogInformation("Attempting to delete incomplete document");
                            var delete_result = await base_client.DeleteNode2Async(new_document_id).ConfigureAwait(false);
                            if (delete_result.Success)
                            {
                                context.LogUserErrorMessage("The uploaded document has been deleted from the server.");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage(e.Message);
                return ActionResult.NonFatalError;
            }
        }

        /// <summary>
        /// Steps run in this order: nickname; with records management, one classification per ID
        /// and then official marking; with security clearance, the security level and then
        /// supplemental markings; last, a workflow. The first failure stops the remaining steps and
        /// returns NonFatalError.
        /// </summary>
        private async Task<ActionResult> ApplyPostDocumentSaveOperations(IContext context, IContentServerClient base_client, IRecordsManagementClient ecm_client, ApiSettings api_settings, UploadProperties properties, long document_id, IProgressItem upload_status)
        {
            try
            {
                // The nickname runs before any records or security step, so its failure leaves the
                // node with none of them.
                if (!string.IsNullOrEmpty(properties.Nickname))
                {
                    context.Logger.LogInformation("Updating document nickname to '" + properties.Nickname + "'");
                    upload_status.Update($"Updating document nickname", upload_status.StatusValue + 1);
                    var nickname_request = new UpdateNicknameRequest()
                    {
                        Nickname = properties.Nickname
                    };
                    var nickname_result = await base_client.UpdateNicknameAsync(document_id, nickname_request).ConfigureAwait(false);
                    if (!nickname_result.Success)
                    {
                        upload_status.Complete("Update nickname failed");
                        context.LogUserErrorMessage("Update nickname failed. Error = " + nickname_result.ErrorMessage);
                        return ActionResult.NonFatalError;
                    }
                }

                // Classification and official marking run only when the connection uses records
                // management; otherwise both are skipped without a message.
                if (api_settings.UseRecordsManagement)
                {
                    if (properties.ClassificationIds != null && properties.ClassificationIds.Any())
                    {
                        context.Logger.LogInformation("Adding classification(s) to uploaded document");
                        upload_status.Update($"Adding classification(s) to uploaded document", upload_status.StatusValue + 1);
                        foreach (var classification_id in properties.ClassificationIds)
                        {
                            // Each request repeats all the records field values, so every
                            // classification gets the same records data.
                            var classify_request = new ApplyRmClassificationRequest()
                            {
                                ClassId = classification_id,
                                Accession = properties.RecordsManagementFields.Accession,
                                Addressee = properties.RecordsManagementFields.Addressee,
                                CyclePeriod = properties.RecordsManagementFields.CyclePeriod.ToString(),
                                RecordDate = properties.RecordsManagementFields.DocDate.HasValue ? new DateTimeOffset?(properties.RecordsManagementFields.DocDate.GetValueOrDefault()) : null,
                                Essential = properties.RecordsManagementFields.Essential,
                                Establishment = properties.RecordsManagementFields.Establishment,
                                LastReviewDate = properties.RecordsManagementFields.LastReviewDate.HasValue ? new DateTimeOffset?(properties.RecordsManagementFields.LastReviewDate.GetValueOrDefault()) : null,
                                NextReviewDate = properties.RecordsManagementFields.NextReviewDate.HasValue ? new DateTimeOffset?(properties.RecordsManagementFields.NextReviewDate.GetValueOrDefault()) : null,
                                Official = properties.RecordsManagementFields.Official,
                                Originator = properties.RecordsManagementFields.Originator,
                                Rsi = properties.RecordsManagementFields.RSI,
                                ReceivedDate = properties.RecordsManagementFields.ReceivedDate.HasValue ? new DateTimeOffset?(properties.RecordsManagementFields.ReceivedDate.GetValueOrDefault()) : null,
                                SentTo = properties.RecordsManagementFields.SentTo,
                                Status = properties.RecordsManagementFields.Status,
                                StatusDate = properties.RecordsManagementFields.StatusDate.HasValue ? new DateTimeOffset?(properties.RecordsManagementFields.StatusDate.GetValueOrDefault()) : null,
                                Storage = properties.RecordsManagementFields.Storage,
                                Subject = properties.RecordsManagementFields.Subject,
                            };
                            var apply_classification_result = await ecm_client.AddRMClassificationsAsync(document_id, classify_request).ConfigureAwait(false);
                            if (!apply_classification_result.Success)
                            {
                                upload_status.Complete("Apply classification failed");
                                context.LogUserErrorMessage("Apply classification failed. Error = " + apply_classification_result.ErrorMessage);
                                return ActionResult.NonFatalError;
                            }
                        }
                    }
                    // Only true sends a request; false does not remove an existing official mark
                    // here.
                    if (properties.MarkOfficial == true)
                    {
                        context.Logger.LogInformation("Marking uploaded document as official");
                        upload_status.Update($"Marking uploaded document as official", upload_status.StatusValue + 1);
                        var official_request = new ApplyRmClassificationRequest()
                        {
                            Official = true
                        };
                        var official_result = await ecm_client.AddRMClassificationsAsync(document_id, official_request).ConfigureAwait(false);
                        if (!official_result.Success)
                        {
                            upload_status.Complete("Mark document as official failed");
                            context.LogUserErrorMessage("Mark document as official failed. Error = " + official_result.ErrorMessage);
                            return ActionResult.NonFatalError;
                        }
                    }
                }

                if (api_settings.UseSecurityClearance)
                {
                    if (properties.SecurityLevel.HasValue)
                    {
                        // Levels of 0 or below are skipped without a request.
                        if (properties.SecurityLevel.Value > 0)
                        {
                            context.Logger.LogInformation("Setting security level on uploaded document");
                            upload_status.Update($"Setting security level on uploaded document", upload_status.StatusValue + 1);
                            var security_request = new UpdateSecurityLevelRequest()
                            {
                                CurrentSecurity = properties.SecurityLevel,
                                Ids = new List<long>() { document_id },
                            };
                            var security_result = await ecm_client.UpdateSecurityClearanceLevelAsync(security_request).ConfigureAwait(false);
                            if (!security_result.Success)
                            {
                                upload_status.Complete("Set document security level failed");
                                context.LogUserErrorMessage("Set document security level failed. Error = " + security_result.ErrorMessage);
                                return ActionResult.NonFatalError;
                            }
                        }
                    }

                    // All markings go to the server in one request for this single document.
                    if (properties.SupplementalMarkings != null && properties.SupplementalMarkings.Any())
                    {
                        context.Logger.LogInformation("Adding supplemental marking(s) to uploaded document");
                        upload_status.Update($"Adding supplemental marking(s) to uploaded document", upload_status.StatusValue + 1);
                        var supp_marks_request = new UpdateSupplementalMarkingsRequest()
                        {
                            Action = 2, // Add
                            Ids = new List<long>() { document_id },
                            SupplementalMarkings = properties.SupplementalMarkings
                        };
                        var supp_marks_result = await ecm_client.UpdateSupplementalMarkingsAsync(supp_marks_request).ConfigureAwait(false);
                        if (!supp_marks_result.Success)
                        {
                            upload_status.Complete("Apply supplemental markings to document failed");
                            context.LogUserErrorMessage("Apply supplemental markings to document failed. Error = " + supp_marks_result.ErrorMessage);
                            return ActionResult.NonFatalError;
                        }
                    }
                }

                // Two calls: a draft process is created for the document from the workflow map,
                // and then that draft is initiated.
                if (properties.WorkflowMap != null)
                {
                    context.Logger.LogInformation($"Starting workflow map ID:{properties.WorkflowMap.NodeId}");
                    upload_status.Update($"Initiating document workflow", upload_status.StatusValue + 1);
                    var create_process_request = new CreateDraftProcessRequest()
                    {
                        DocIds = document_id.ToString(),
                        WorkflowId = properties.WorkflowMap.NodeId,
                    };
                    var create_process_result = await base_client.CreateDraftProcessAsync(create_process_request).ConfigureAwait(false);
                    if (!create_process_result.Success)
                    {
                        upload_status.Complete("Failed to create draft process");
                        context.LogUserErrorMessage("Failed to create draft process. Error = " + create_process_result.ErrorMessage);
                        return ActionResult.NonFatalError;
                    }

                    // First() throws when no result is returned; the catch below turns that into
                    // NonFatalError.
                    var new_process_id = create_process_result.Value.Results.First().DraftprocessId;
                    var initiate_request = new InitiateProcessRequest()
                    {
                        Action = "initiate"
                    };
                    var initiate_result = await base_client.InitiateProcessAsync(new_process_id, initiate_request).ConfigureAwait(false);
                    if (initiate_result.Success)
                    {
                        var new_instance_id = initiate_result.Value.Results.First().ProcessId;
                        context.Logger.LogInformation($"Workflow instance started. Process ID={new_instance_id}");
                    }
                    else
                    {
                        upload_status.Complete("Start workflow failed");
                        context.LogUserErrorMessage("Start workflow failed. Error = " + initiate_result.ErrorMessage);
                        return ActionResult.NonFatalError;
                    }
                }

                // OK here means every requested step succeeded; UploadNewDocumentAsync keeps the
                // document only on this result.
                return ActionResult.OK;
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage(e.Message);
                return ActionResult.NonFatalError;
            }
        }
    }
}
