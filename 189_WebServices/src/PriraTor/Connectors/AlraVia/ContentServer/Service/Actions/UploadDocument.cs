/*
 * Implements an upload action for a document-repository connector. It declares the action's
 * settings and built-in fields, turns a chosen category's attributes into custom fields, and
 * uploads a file. During an upload, FieldReader converts the settings and field values into one
 * UploadProperties object, and UploadDocumentAsync then fetches the parent node. When the parent
 * is not a document, it optionally walks or creates a chain of sub-folders and compound documents,
 * then checks for a document with the same name. It then either adds a version to an existing
 * document or creates a new one, and ApplyPostDocumentSaveOperations applies nickname,
 * classification, official, security and workflow steps in a fixed order. Each public entry point
 * opens its own pooled connection, disposes it through a using block, and turns any exception into
 * a Failed result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.AlraVia.ContentServer.Client;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.AlraVia.ContentServer.UI.Controls;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using AttributeTypes = PriraTor.Connectors.AlraVia.ContentServer.Library.Models.AttributeTypes;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.AlraVia.ContentServer.Service.Actions
{
    /// <summary>
    /// The only instance state is the connector supplied to the constructor. Every helper is static
    /// and receives the client, properties and logger as parameters, so one instance can serve
    /// several uploads.
    /// </summary>
    internal class UploadDocument : IUpload

    {
        /// <summary>
        /// AppendCategoryAttributeValue splits a custom field's value on this separator into
        /// several attribute values, except for multi-line string attributes. The surrounding
        /// spaces are part of the separator: "A || B" becomes ["A", "B"], while "A||B" stays a
        /// single value.
        /// </summary>
        private const string MULTIVALUE_SEPARATOR = " || ";

        // Settings for Behaviour
        private const string UPDATE_EXISTING_DOCUMENT = "UpdateExistingDocuments";
        /// <summary>
        /// These keys are registered in SettingDefinitions and read back by the indexer in
        /// ReadSettings. Both places use the same constants, so a key renamed here changes both
        /// sides together.
        /// </summary>
        private const string BYPASS_DOCUMENT_UPLOAD = "BypassDocumentUpload";
        private const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";
        private const string REMOVE_OFFICIAL_BEFORE_UPDATE = "RemoveOfficialBeforeUpdate";

        // Upload Fields
        private const string UPLOAD_FIELD_DOCUMENT_OR_FOLDER = "Document/Folder";
        /// <summary>
        /// Built-in field names are matched exactly by the switch in ReadFields. SubFolder1 has no
        /// case of its own there: it falls into the default branch, where GetCustomFieldType
        /// classifies it as a SubFolderName entry for index 1.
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
        /// <summary>
        /// Unlike the other names, this one contains a space. It is matched literally, so the field
        /// name must include that space.
        /// </summary>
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
        /// <summary>
        /// Parsed with the same yes/true/1 regex as the sub-folder MarkOfficial field, not with
        /// StringConverter.
        /// </summary>
        private const string UPLOAD_FIELD_INHERIT_CATEGORIES = "InheritCategories";

        // Upload Data Types
        private const string UPLOAD_DATA_TYPE_BOOL = "Boolean";
        /// <summary>
        /// These display names are used in three places. The built-in and custom field definitions
        /// offer them as types, ConvertTypeNameToEnum maps a field's selected type back to
        /// AttributeTypes, and GetCustomUploadFieldsAsync maps attribute types to them. Changing a
        /// string here therefore changes what all three accept and produce.
        /// </summary>
        private const string UPLOAD_DATA_TYPE_DATE = "Date";
        private const string UPLOAD_DATA_TYPE_DATEPOPUP = "Date (Popup)";
        private const string UPLOAD_DATA_TYPE_INT = "Integer";
        private const string UPLOAD_DATA_TYPE_INTPOPUP = "Integer (Popup)";
        private const string UPLOAD_DATA_TYPE_STRFIELD = "String";
        private const string UPLOAD_DATA_TYPE_STRMULTI = "String (Multi-Line)";
        private const string UPLOAD_DATA_TYPE_STRPOPUP = "String (Popup)";
        private const string UPLOAD_DATA_TYPE_USER = "User";

        /// <summary>
        /// Supplies a pooled client connection at the start of each upload or field lookup. The
        /// constructor guarantees it is non-null.
        /// </summary>
        private readonly Connector _connector;

        /// <summary>
        /// Decides what BuildSubFolderPathAsync creates when a path entry is missing: a folder, or
        /// a compound document. ReadFields sets it from whether the field name contains
        /// "SubFolder".
        /// </summary>
        private enum ContainerTypes
        {
            Folder,
            CompoundDocument
        }

        /// <summary>
        /// Result of GetCustomFieldType for any field name not handled by a built-in case. Unknown
        /// makes ReadFields throw and abort the upload.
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

        // Upload Data Types
        private readonly string[] DATE_FIELD_TYPES = new [] { UPLOAD_DATA_TYPE_DATE };
        /// <summary>
        /// Single-element arrays restrict each built-in field to one type. FIELD_TYPES lists all
        /// nine types and is offered both for custom fields and as the field set's available types.
        /// </summary>
        private readonly string[] INTEGER_FIELD_TYPES = new [] { UPLOAD_DATA_TYPE_INT };
        private readonly string[] STRING_FIELD_TYPES = new [] { UPLOAD_DATA_TYPE_STRFIELD };
        /// <summary>
        /// Its order is also the order of the type choices offered to the user.
        /// ConvertTypeNameToEnum covers each of these nine names.
        /// </summary>
        private readonly string[] FIELD_TYPES = new [] { UPLOAD_DATA_TYPE_BOOL, UPLOAD_DATA_TYPE_DATE, UPLOAD_DATA_TYPE_DATEPOPUP, UPLOAD_DATA_TYPE_INT, UPLOAD_DATA_TYPE_INTPOPUP, UPLOAD_DATA_TYPE_STRFIELD,
                UPLOAD_DATA_TYPE_STRMULTI, UPLOAD_DATA_TYPE_STRPOPUP, UPLOAD_DATA_TYPE_USER};

        /// <summary>
        /// Describes one level of the sub-folder path, addressed by the N in SubFolderN or
        /// CompoundDocumentN. ReadFields may create entries as empty padding, so an entry can end
        /// up with no DisplayName if only other fields named its index.
        /// </summary>
        private class ContainerProperties
        {
            /// <summary>
            /// Keeps the enum's default, Folder, unless a SubFolderName or CompoundDocumentName
            /// field for the same index sets it.
            /// </summary>
            public ContainerTypes ContainerType { get; set; }
            public string DisplayName { get; set; }
            /// <summary>
            /// Applied only to a node that BuildSubFolderPathAsync creates, and only when records
            /// management is enabled on the session.
            /// </summary>
            public long? ClassificationId { get; set; }
            /// <summary>
            /// Only a value of true triggers marking. Null and false both skip the step, and, like
            /// the classification, it applies only to newly created nodes.
            /// </summary>
            public bool? MarkOffical { get; set; }
            public string Nickname { get; set; }
            /// <summary>
            /// Passed to the create call for a new folder or compound document. Existing nodes
            /// found by name are not updated with these values.
            /// </summary>
            public List<CategoryValue> CategoryValues { get; set; }
        }

        /// <summary>
        /// Built by FieldReader.Read for each upload and read by every later step. Nothing changes
        /// it once the upload path starts using it.
        /// </summary>
        private class UploadProperties
        {
            public bool UpdateExistingDocument { get; set; }
            public bool BypassDocumentUpload { get; set; }
            public bool CreateMissingFolders { get; set; }
            public bool RemoveOfficialBeforeUpdate { get; set; }
            /// <summary>
            /// ReadFields always replaces this with a new ClassifyInfo, so it is never null
            /// afterwards. The same object is sent with every classification applied to the
            /// uploaded document.
            /// </summary>
            public ClassifyInfo RecordsManagementFields { get; set; }
            /// <summary>
            /// Nullable, so an absent field differs from false. Only true marks the document
            /// official.
            /// </summary>
            public bool? MarkOfficial { get; set; }
            public string DocumentName { get; set; }
            public string Description { get; set; }
            public string Nickname { get; set; }
            public List<CategoryValue> CategoryValues { get; set; }
            /// <summary>
            /// Stays null unless a non-empty Classification field was supplied.
            /// ApplyPostDocumentSaveOperations checks for null and for emptiness.
            /// </summary>
            public List<long> ClassificationIds { get; set; }
            /// <summary>
            /// ApplyPostDocumentSaveOperations sends the level only when it is greater than zero,
            /// so 0 or a negative value is parsed but ignored.
            /// </summary>
            public int? SecurityLevel { get; set; }
            public List<string> SupplementalMarkings { get; set; }
            /// <summary>
            /// Filled from the Document/Folder field, which is declared always required.
            /// UploadDocumentAsync reads its VolumeId and NodeId directly to fetch the parent.
            /// </summary>
            public ObjectHandle ParentNode { get; set; }
            public ObjectHandle WorkflowMap { get; set; }
            /// <summary>
            /// Kept in index order: element 0 is index 1. BuildSubFolderPathAsync nests each
            /// element inside the node reached by the one before it.
            /// </summary>
            public List<ContainerProperties> SubFolders { get; set; }
            /// <summary>
            /// Defaults to false when the field is absent or empty. It is passed to both the
            /// create-document and add-version calls.
            /// </summary>
            public bool InheritCategories { get; set; }
        }

        /// <summary>
        /// Converts the raw settings and field values into UploadProperties. Invalid input throws
        /// rather than returning a status: unparsable numbers, unknown field names and malformed
        /// category attribute names all escape to the caller, and UploadDocumentAsync turns that
        /// into a Failed result.
        /// </summary>
        private static class FieldReader
        {
            /// <summary>
            /// Returns a new object on each call. Settings are read first, then fields; neither
            /// step depends on the other's results.
            /// </summary>
            public static UploadProperties Read(ILogger logger, ISettings upload_settings, IFieldSet upload_field_set)
            {
                UploadProperties upload_properties = new UploadProperties();
                ReadSettings(upload_properties, upload_settings);
                ReadFields(logger, upload_properties, upload_field_set.Fields);
                return upload_properties;
            }

            /// <summary>
            /// Each lookup uses a key registered in SettingDefinitions and copies its Checked
            /// state.
            /// </summary>
            private static void ReadSettings(UploadProperties upload_properties, ISettings upload_settings)
            {
                upload_properties.UpdateExistingDocument = upload_settings[UPDATE_EXISTING_DOCUMENT].Checked;
                upload_properties.BypassDocumentUpload = upload_settings[BYPASS_DOCUMENT_UPLOAD].Checked;
                upload_properties.CreateMissingFolders = upload_settings[CREATE_MISSING_FOLDERS].Checked;
                upload_properties.RemoveOfficialBeforeUpdate = upload_settings[REMOVE_OFFICIAL_BEFORE_UPDATE].Checked;
            }

            /// <summary>
            /// Initialises the three collections before the loop, so they are non-null even when no
            /// field has a value. For scalar properties, a later field with the same name
            /// overwrites an earlier one.
            /// </summary>
            private static void ReadFields(ILogger logger, UploadProperties upload_properties, IEnumerable<ITargetField> fields)
            {
                upload_properties.CategoryValues = new List<CategoryValue>();
                upload_properties.RecordsManagementFields = new ClassifyInfo();
                upload_properties.SubFolders = new List<ContainerProperties>();

                foreach (var field in fields)
                {
                    // Null or empty values are skipped entirely. An empty field therefore neither
                    // sets nor clears a property, and an empty custom field is never classified,
                    // so even an unknown name passes when its value is empty.
                    if (!string.IsNullOrEmpty(field.Value))
                    {
                        // Logs every non-empty field name and value at information level.
                        logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");

                        switch (field.Name)
                        {
                            // The Category value is only used by GetCustomUploadFieldsAsync to
                            // look up attributes, so the upload ignores it.
                            case UPLOAD_FIELD_CATEGORY:
                                break;

                            case UPLOAD_FIELD_TITLE:
                                upload_properties.DocumentName = field.Value;
                                break;

                            case UPLOAD_FIELD_CLASSIFICATION:
                                // Split out a list of classification ID's
                                var classification_ids = field.Value.Split(new [] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                // long.Parse with default styles allows spaces around each piece.
                                // "12, 34" splits into "12" and " 34" and gives [12, 34], and
                                // "12,,34" loses its empty piece. Any non-numeric piece throws
                                // FormatException.
                                upload_properties.ClassificationIds = classification_ids
                                    .Select(classification_id => long.Parse(classification_id))
                                    .ToList();
                                break;

                            case UPLOAD_FIELD_DOCUMENT_OR_FOLDER:
                                // The handle supplies the VolumeId and NodeId that
                                // UploadDocumentAsync uses to fetch the parent node.
                                upload_properties.ParentNode = ObjectHandle.Deserialise(field.Value);
                                break;

                            case UPLOAD_FIELD_DESCRIPTION:
                                upload_properties.Description = field.Value;
                                break;

                            case UPLOAD_FIELD_NICKNAME:
                                upload_properties.Nickname = field.Value;
                                break;

                            case UPLOAD_FIELD_SECURITY_LEVEL:
                                // int.Parse throws on non-numeric text. A parsed 0 or negative
                                // level is later skipped.
                                upload_properties.SecurityLevel = int.Parse(field.Value);
                                break;

                            case UPLOAD_FIELD_SUPPLEMENTAL_MARKINGS:
                                // Pieces are not trimmed: "SECRET, NOFORN" yields "SECRET" and "
                                // NOFORN", with the leading space kept. The list is sent to the
                                // server exactly as split.
                                upload_properties.SupplementalMarkings = field.Value
                                    .Split(new [] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                    .ToList();
                                break;

                            case UPLOAD_FIELD_RM_RECORD_DATE:
                                // All date fields of the records-management info go through the
                                // same StringConverter call. Integers and booleans use its
                                // matching methods.
                                upload_properties.RecordsManagementFields.DocDate = StringConverter.ConvertToDate(field.Value);
                                break;

                            case UPLOAD_FIELD_RM_OFFICIAL:
                                // Sets the document-level official flag, which
                                // ApplyPostDocumentSaveOperations acts on only when records
                                // management is enabled.
                                upload_properties.MarkOfficial = StringConverter.ConvertToBoolean(field.Value);
                                break;

                            case UPLOAD_FIELD_RM_ACCESSION:
                                upload_properties.RecordsManagementFields.Accession = field.Value;
                                break;

                            case UPLOAD_FIELD_RM_ADDRESSEE:
                                upload_properties.RecordsManagementFields.Addressee = field.Value;
                                break;

                            case UPLOAD_FIELD_RM_CYCLE_PERIOD:
                                upload_properties.RecordsManagementFields.CyclePeriod = StringConverter.ConvertToInteger(field.Value);
                                break;

                            case UPLOAD_FIELD_RM_ESSENTIAL:
                                upload_properties.RecordsManagementFields.Essential = field.Value;
                                break;

                            case UPLOAD_FIELD_RM_ESTABLISHMENT:
                                upload_properties.RecordsManagementFields.Establishment = field.Value;
                                break;

                            case UPLOAD_FIELD_RM_LAST_REVIEW_DATE:
                                upload_properties.RecordsManagementFields.LastReviewDate = StringConverter.ConvertToDate(field.Value);
                                break;

                            case UPLOAD_FIELD_RM_NEXT_REVIEW_DATE:
                                upload_properties.RecordsManagementFields.NextReviewDate = StringConverter.ConvertToDate(field.Value);
                                break;

                            case UPLOAD_FIELD_RM_ORIGINATOR:
                                upload_properties.RecordsManagementFields.Originator = field.Value;
                                break;

                            case UPLOAD_FIELD_RM_RECEVIED_DATE:
                                upload_properties.RecordsManagementFields.ReceivedDate = StringConverter.ConvertToDate(field.Value);
                                break;

                            case UPLOAD_FIELD_RM_RSI:
                                upload_properties.RecordsManagementFields.RSI = field.Value;
                                break;

                            case UPLOAD_FIELD_RM_SENT_TO:
                                upload_properties.RecordsManagementFields.SentTo = field.Value;
                                break;

                            case UPLOAD_FIELD_RM_STATUS:
                                upload_properties.RecordsManagementFields.Status = field.Value;
                                break;

                            case UPLOAD_FIELD_RM_STATUS_DATE:
                                upload_properties.RecordsManagementFields.StatusDate = StringConverter.ConvertToDate(field.Value);
                                break;

                            case UPLOAD_FIELD_RM_STORAGE:
                                upload_properties.RecordsManagementFields.Storage = field.Value;
                                break;

                            case UPLOAD_FIELD_RM_SUBJECT:
                                upload_properties.RecordsManagementFields.Subject = field.Value;
                                break;

                            case UPLOAD_FIELD_WORKFLOW:
                                // A non-empty value starts a workflow on the saved document as the
                                // final post-save step.
                                upload_properties.WorkflowMap = ObjectHandle.Deserialise(field.Value);
                                break;

                            case UPLOAD_FIELD_INHERIT_CATEGORIES:
                                // Matches y, yes, t, true or 1, ignoring case, and nothing else.
                                // "on" and "Yes " with a trailing space both give false.
                                upload_properties.InheritCategories = Regex.IsMatch(field.Value, "^(y(es)?|t(rue)?|1)$", RegexOptions.IgnoreCase);
                                break;

                            default:
                                // Any name not listed above is classified by pattern. Because
                                // AllowArbitraryFieldNameEntry is set, user-typed names reach this
                                // branch.
                                var field_type = GetCustomFieldType(field.Name);
                                switch (field_type)
                                {
                                    case CustomFieldTypes.DocumentAttribute:
                                        // The name has the form id::version::rest, for example
                                        // "1234::0::Owner", and is passed whole to the attribute
                                        // parser.
                                        AppendCategoryAttributeValue(logger, upload_properties.CategoryValues, field.Name, field.SelectedType, field.Value);
                                        break;

                                    case CustomFieldTypes.SubFolderName:
                                    case CustomFieldTypes.SubFolderNickname:
                                    case CustomFieldTypes.SubFolderClassification:
                                    case CustomFieldTypes.SubFolderMarkOfficial:
                                    case CustomFieldTypes.SubFolderAttribute:
                                        // Keeps only the captured one- or two-digit index.
                                        // "[SubFolder2]Nickname" gives "2" and
                                        // "CompoundDocument10" gives "10", because the trailing .*
                                        // lets the whole name be replaced by group 2.
                                        var index_string = Regex.Replace(field.Name, @"^\[?(SubFolder|CompoundDocument)([0-9]{1,2}).*$", "$2", RegexOptions.IgnoreCase);
                                        // Strips the optional bracketed prefix.
                                        // "[SubFolder2]45::1::Owner" leaves "45::1::Owner", which
                                        // is what SubFolderAttribute needs; for the other kinds
                                        // the remainder is not used.
                                        var sub_field = Regex.Replace(field.Name, @"^\[?(SubFolder|CompoundDocument)[0-9]{1,2}\]?", "", RegexOptions.IgnoreCase);
                                        // The match is case-insensitive and anywhere in the name.
                                        // Only the SubFolderName case stores the result, so the
                                        // kind of an index is decided by its name field.
                                        var container_type = Regex.IsMatch(field.Name, "SubFolder", RegexOptions.IgnoreCase) ?
                                                ContainerTypes.Folder : ContainerTypes.CompoundDocument;
                                        // Indexes start at 1. "SubFolder0" gives -1, and the list
                                        // access below then throws ArgumentOutOfRangeException.
                                        var container_index = int.Parse(index_string) - 1;
                                        // Pads the list so the index exists. If the first
                                        // sub-folder field seen is "[SubFolder3]Nickname",
                                        // container_index is 2 and max_count is 3, so three blank
                                        // entries are added, and entries 0 and 1 stay blank unless
                                        // later fields fill them.
                                        var max_count = Math.Max(container_index + 1, upload_properties.SubFolders.Count);
                                        while (upload_properties.SubFolders.Count < max_count)
                                        {
                                            // Each padded entry gets its own empty CategoryValues
                                            // list, so attribute fields can append to it without a
                                            // null check.
                                            upload_properties.SubFolders.Add(
                                                new ContainerProperties { CategoryValues = new List<CategoryValue>() });
                                        }

                                        // The slot is chosen by number only, so SubFolder2 and
                                        // CompoundDocument2 address the same entry, and whichever
                                        // name field comes last decides its kind.
                                        ContainerProperties sub_folder = upload_properties.SubFolders[container_index];
                                        switch (field_type)
                                        {
                                            case CustomFieldTypes.SubFolderName:
                                                sub_folder.DisplayName = field.Value;
                                                sub_folder.ContainerType = container_type;
                                                break;

                                            case CustomFieldTypes.SubFolderClassification:
                                                // long.Parse throws on non-numeric text. Unlike the
                                                // document Classification field, only one ID is
                                                // accepted here.
                                                sub_folder.ClassificationId = long.Parse(field.Value);
                                                break;

                                            case CustomFieldTypes.SubFolderMarkOfficial:
                                                sub_folder.MarkOffical = Regex.IsMatch(field.Value, "^(y(es)?|t(rue)?|1)$", RegexOptions.IgnoreCase);
                                                break;

                                            case CustomFieldTypes.SubFolderNickname:
                                                sub_folder.Nickname = field.Value;
                                                break;

                                            case CustomFieldTypes.SubFolderAttribute:
                                                // The stripped name is passed, so the category ID
                                                // comes from the part after the bracketed prefix.
                                                AppendCategoryAttributeValue(logger, sub_folder.CategoryValues, sub_field, field.SelectedType, field.Value);
                                                break;
                                        }
                                        break;

                                    default:
                                        // Aborts the whole upload. ReadFields does not catch this,
                                        // and UploadDocumentAsync reports the message as a Failed
                                        // result.
                                        throw new Exception($"Unknown field detected - {field.Name}");
                                }
                                break;
                        }
                    }
                }
            }

            /// <summary>
            /// Groups attribute values by category, keeping one CategoryValue per category ID in
            /// the given list. This is done either for the document or for one sub-folder entry,
            /// and the split values are handed to CategoryValueBuilder.
            /// </summary>
            private static void AppendCategoryAttributeValue(ILogger logger, List<CategoryValue> category_values, string field_name, string selected_type, string field_value)
            {
                // Maps the user-selected type name. Unrecognised names become StringField.
                var type = UploadDocument.ConvertTypeNameToEnum(selected_type);
                // The name is split on "::" into category ID, version and attribute details. A
                // category ID of 0 is treated as unparsable and rejected just below.
                var attribute_link = CategoryValueBuilder.ParseAttributeInfoString(field_name, "::", type);
                if (attribute_link.CategoryId == 0)
                {
                    throw new Exception("Custom upload field name is invalid! Should be in format '[CategoryID]::[Version]::[AttributeName]'");
                }

                // Reuses an existing entry for the same category ID. The version is recorded only
                // when the entry is first created, so a later field naming the same category with
                // another version does not change it.
                var category_value = category_values.FirstOrDefault(c => c.Id == attribute_link.CategoryId);
                if (category_value == null)
                {
                    logger.LogDebug($"Adding category: ID={attribute_link.CategoryId}");
                    category_value = new CategoryValue
                    {
                        Id = attribute_link.CategoryId,
                        Version = attribute_link.CategoryVersion
                    };
                    category_values.Add(category_value);
                }

                string[] attribute_values = null;
                // Multi-line strings are never split, so their text may contain the separator. The
                // null check guards callers that pass null; ReadFields itself passes only
                // non-empty values.
                if (type != AttributeTypes.StringMulti
                    && field_value != null
                    && field_value.Contains(MULTIVALUE_SEPARATOR))
                {
                    logger.LogInformation("Detected multi-value separator, splitting field value: " + field_value);
                    // StringSplitOptions.None keeps empty pieces: "A || B || " gives ["A", "B",
                    // ""].
                    attribute_values = field_value.Split(new[] { MULTIVALUE_SEPARATOR }, StringSplitOptions.None);
                }
                else
                {
                    // A single value, or a multi-line value, is still wrapped in a one-element
                    // array for the builder.
                    attribute_values = new[] { field_value };
                }

                CategoryValueBuilder.UpdateCategoryWithAttributeValue(category_value,
                    attribute_link.SetName, attribute_link.RowIndex, attribute_link.Name, attribute_link.Type, attribute_values);
            }

            /// <summary>
            /// Patterns are tried in order and the first match wins, all ignoring case. A document
            /// attribute needs a 1–12 digit ID and a 1–3 digit version. A bare "SubFolder7" or
            /// "CompoundDocument7" is a name field, while the other sub-folder kinds need the
            /// brackets, as in "[SubFolder7]Nickname". A three-digit index such as "SubFolder100"
            /// matches nothing and returns Unknown.
            /// </summary>
            private static CustomFieldTypes GetCustomFieldType(string field_name)
            {
                if (Regex.IsMatch(field_name, @"^[0-9]{1,12}::[0-9]{1,3}::.*$", RegexOptions.IgnoreCase))
                {
                    return CustomFieldTypes.DocumentAttribute;
                }

                if (Regex.IsMatch(field_name, "^(SubFolder|CompoundDocument)[0-9]{1,2}$", RegexOptions.IgnoreCase))
                {
                    return CustomFieldTypes.SubFolderName;
                }

                if (Regex.IsMatch(field_name, @"^\[(SubFolder|CompoundDocument)[0-9]{1,2}\]Classification$", RegexOptions.IgnoreCase))
                {
                    return CustomFieldTypes.SubFolderClassification;
                }

                if (Regex.IsMatch(field_name, @"^\[(SubFolder|CompoundDocument)[0-9]{1,2}\]Nickname$", RegexOptions.IgnoreCase))
                {
                    return CustomFieldTypes.SubFolderNickname;
                }

                if (Regex.IsMatch(field_name, @"^\[(SubFolder|CompoundDocument)[0-9]{1,2}\]MarkOfficial$", RegexOptions.IgnoreCase))
                {
                    return CustomFieldTypes.SubFolderMarkOfficial;
                }

                // Combines the bracketed prefix with the same id::version:: pattern as document
                // attributes, so the remainder can be parsed the same way.
                if (Regex.IsMatch(field_name, @"^\[(SubFolder|CompoundDocument)[0-9]{1,2}\][0-9]{1,12}::[0-9]{1,3}::.*$", RegexOptions.IgnoreCase))
                {
                    return CustomFieldTypes.SubFolderAttribute;
                }

                return CustomFieldTypes.Unknown;
            }
        }

        /// <summary>
        /// Rejects a null connector immediately, so every later use can rely on it.
        /// </summary>
        public UploadDocument(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Defines the settings for the action
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // Registers the four checkboxes read by ReadSettings. The keys must match the
            // constants used there, and the method returns true unconditionally.
            setting_definitions.AddCheckBoxSetting(UPDATE_EXISTING_DOCUMENT, "Update Existing Documents",
                                                   "Allows the upload to add a new version to an existing document with the same name when uploading to a folder.",
                                                   "true", "false");
            setting_definitions.AddCheckBoxSetting(BYPASS_DOCUMENT_UPLOAD, "Bypass Document Upload",
                                                   "When set to Yes the document upload will be bypassed allowing this Upload to only create a sub folder structure.",
                                                   "true", "false");
            setting_definitions.AddCheckBoxSetting(CREATE_MISSING_FOLDERS, "Create Missing Folders",
                                                   "Set this option to No to prevent upload from creating missing sub folders.",
                                                   "true", "false", true);
            setting_definitions.AddCheckBoxSetting(REMOVE_OFFICIAL_BEFORE_UPDATE, "Remove Official Before Update",
                                                   "If the target document has been marked official, remove official before updating the document.",
                                                   "true", "false");
            return true;
        }

        /// <summary>
        /// Provides a set of build-in (static) fields for the action.
        /// </summary>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
            ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            // Title becomes DocumentName. It is used both to name a new document and to look for
            // an existing document of the same name in the target container.
            upload_field_set.AddField(UPLOAD_FIELD_TITLE, "new document", true, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 255, 255, ValueRequiredTypes.AlwaysRequired);

            // Its value is deserialised into the parent node handle. Like Title, it is declared
            // always required.
            upload_field_set.AddField(UPLOAD_FIELD_DOCUMENT_OR_FOLDER, "2000||-2000", true, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD, 50, 50, ValueRequiredTypes.AlwaysRequired);

            // Used for defining values if the primary header is a compound document
            upload_field_set.AddField(UPLOAD_FIELD_SUB_FOLDER1, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            // Although declared here, SubFolder1 is handled by the custom sub-folder logic in
            // ReadFields, not by a built-in case.
            upload_field_set.AddField(UPLOAD_FIELD_DESCRIPTION, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            upload_field_set.AddField(UPLOAD_FIELD_NICKNAME, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            // The value is deserialised into a handle and started against the saved document after
            // every other post-save step.
            upload_field_set.AddField(UPLOAD_FIELD_WORKFLOW, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);

            // Category fields
            upload_field_set.AddField(UPLOAD_FIELD_CATEGORY, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            // Takes one or more comma-separated numeric classification IDs, applied one after
            // another after saving when records management is enabled.
            upload_field_set.AddField(UPLOAD_FIELD_CLASSIFICATION, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);

            // Records Management fields
            upload_field_set.AddField(UPLOAD_FIELD_RM_RECORD_DATE, "", false, DATE_FIELD_TYPES, UPLOAD_DATA_TYPE_DATE);
            // The display type is Boolean, but the allowed types are the string-only list. The
            // value is converted by StringConverter in ReadFields.
            upload_field_set.AddField(UPLOAD_FIELD_RM_OFFICIAL, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_BOOL);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ACCESSION, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ADDRESSEE, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            // The only built-in field restricted to the integer type. It becomes the
            // records-management cycle period.
            upload_field_set.AddField(UPLOAD_FIELD_RM_CYCLE_PERIOD, "", false, INTEGER_FIELD_TYPES, UPLOAD_DATA_TYPE_INT);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ESSENTIAL, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ESTABLISHMENT, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            upload_field_set.AddField(UPLOAD_FIELD_RM_LAST_REVIEW_DATE, "", false, DATE_FIELD_TYPES, UPLOAD_DATA_TYPE_DATE);
            upload_field_set.AddField(UPLOAD_FIELD_RM_NEXT_REVIEW_DATE, "", false, DATE_FIELD_TYPES, UPLOAD_DATA_TYPE_DATE);
            upload_field_set.AddField(UPLOAD_FIELD_RM_ORIGINATOR, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            upload_field_set.AddField(UPLOAD_FIELD_RM_RECEVIED_DATE, "", false, DATE_FIELD_TYPES, UPLOAD_DATA_TYPE_DATE);
            upload_field_set.AddField(UPLOAD_FIELD_RM_RSI, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            upload_field_set.AddField(UPLOAD_FIELD_RM_SENT_TO, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            upload_field_set.AddField(UPLOAD_FIELD_RM_STATUS, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            upload_field_set.AddField(UPLOAD_FIELD_RM_STATUS_DATE, "", false, DATE_FIELD_TYPES, UPLOAD_DATA_TYPE_DATE);
            upload_field_set.AddField(UPLOAD_FIELD_RM_STORAGE, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            upload_field_set.AddField(UPLOAD_FIELD_RM_SUBJECT, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);

            // Other Fields
            upload_field_set.AddField(UPLOAD_FIELD_SUPPLEMENTAL_MARKINGS, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            // Offered as a string, but ReadFields parses it with int.Parse, so non-numeric text
            // fails the upload.
            upload_field_set.AddField(UPLOAD_FIELD_SECURITY_LEVEL, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_STRFIELD);
            // Read with the yes/true/1 regex; any other non-empty text means false.
            upload_field_set.AddField(UPLOAD_FIELD_INHERIT_CATEGORIES, "", false, STRING_FIELD_TYPES, UPLOAD_DATA_TYPE_BOOL);

            // Configure this action
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            // Lets users add fields with any name, each choosing one of the nine types. The chosen
            // SelectedType is what ConvertTypeNameToEnum later maps, and together with arbitrary
            // names this is what routes fields through GetCustomFieldType.
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;

            // Create a successful result
            return Task.FromResult(new ActionResult(StatusCodes.OK));
        }

        /// <summary>
        /// Reads the category handle from the Category built-in field, fetches that category, and
        /// adds one custom field per attribute. Each field is named so that GetCustomFieldType
        /// later classifies it as a DocumentAttribute. A new connection is taken for each call.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
            ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)

        {
            // Any exception, including one from deserialising the category handle, is logged and
            // returned as Failed with its message.
            try
            {
                (StatusCodes status_code, IPooledConnection connection, string status_message) =
                        await _connector.CreateClientAsync(context.Logger, connection_settings).ConfigureAwait(false);

                // No connection was obtained, so the status from the connector is returned as is
                // and nothing needs disposing.
                if (status_code != StatusCodes.OK)
                {
                    return new ActionResult(status_code, status_message);
                }

                // Disposes the pooled connection on every return path inside, including the early
                // failures.
                using (connection)
                {
                    // Reads the Category built-in field despite the variable name. The same value
                    // shape is deserialised as an ObjectHandle just below.
                    var document_or_folder = current_field_set.BuiltinFields[UPLOAD_FIELD_CATEGORY].Value;
                    if (string.IsNullOrEmpty(document_or_folder))
                    {
                        context.Logger.LogWarning("A valid Category ID is required to perform this operation.");
                        return new ActionResult(StatusCodes.Failed, "A valid Category ID is required to perform this operation.");
                    }

                    ObjectHandle doc = ObjectHandle.Deserialise(document_or_folder);
                    context.Logger.LogInformation($"Fetching category info: CategoryId={doc.NodeId}");

                    // Only the handle's VolumeId and NodeId are sent, and a failed fetch passes
                    // the client's status and message straight back.
                    ClientResult<CategoryInfo> fetch_result = await connection.Instance.GetCategoryAsync(doc.VolumeId, doc.NodeId).ConfigureAwait(false);

                    if (!fetch_result.Success)
                    {
                        return new ActionResult(fetch_result.StatusCode, fetch_result.ErrorMessage);
                    }

                    var category_info = fetch_result.Value;
                    // A null attribute list is treated as empty, giving OK without adding any
                    // fields.
                    foreach (var attribute in category_info.Attributes ?? new List<AttributeInfo>())
                    {
                        var display_type = "";
                        var length = 0;
                        // Attribute types not listed leave display_type empty and length 0. Only
                        // the two string types set a length.
                        switch (attribute.Type)
                        {
                            case AttributeTypes.Boolean:
                                display_type = UPLOAD_DATA_TYPE_BOOL;
                                break;

                            case AttributeTypes.Date:
                                display_type = UPLOAD_DATA_TYPE_DATE;
                                break;

                            case AttributeTypes.DatePopup:
                                display_type = UPLOAD_DATA_TYPE_DATEPOPUP;
                                break;

                            case AttributeTypes.Integer:
                                display_type = UPLOAD_DATA_TYPE_INT;
                                break;

                            case AttributeTypes.IntegerPopup:
                                display_type = UPLOAD_DATA_TYPE_INTPOPUP;
                                break;

                            case AttributeTypes.StringField:
                                display_type = UPLOAD_DATA_TYPE_STRFIELD;
                                // Single-line strings take the attribute's own length limit.
                                length = attribute.Length;
                                break;

                            case AttributeTypes.StringMulti:
                                display_type = UPLOAD_DATA_TYPE_STRMULTI;
                                // Multi-line strings get rows times columns, for example 5 rows of
                                // 80 columns gives a length of 400.
                                length = attribute.Rows * attribute.Columns;
                                break;

                            case AttributeTypes.StringPopup:
                                display_type = UPLOAD_DATA_TYPE_STRPOPUP;
                                break;

                            case AttributeTypes.User:
                                display_type = UPLOAD_DATA_TYPE_USER;
                                break;
                        }

                        // The version part is always 0. Category 1234 with attribute "Owner" gives
                        // "1234::0::Owner", which matches the DocumentAttribute pattern as long as
                        // the ID has at most 12 digits.
                        var field_name = $"{category_info.Id}::0::{attribute.DisplayName}";

                        // Existing names are left untouched, so running this again adds no
                        // duplicates and does not overwrite a field the user already defined.
                        if (!custom_fields.Contains(field_name))
                        {
                            // Required attributes become MustHaveValue, and all others
                            // MayHaveValue.
                            var field_required = (attribute.Required?
                                ValueRequiredTypes.MustHaveValue : ValueRequiredTypes.MayHaveValue);

                            // The allowed types are all nine, with the mapped type preselected.
                            // Since ConvertTypeNameToEnum reads the chosen type at upload time,
                            // the user's choice, not the server's, drives the conversion.
                            custom_fields.AddField(field_name, "", false, FIELD_TYPES, display_type, 0, length, field_required);
                        }
                        else
                        {
                            context.Logger.LogInformation("Skipping attribute, a custom field with the same name already exists. Name='" + field_name + "'");
                        }
                    }

                    // Return the results
                    return new ActionResult(StatusCodes.OK);
                }
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                return new ActionResult(StatusCodes.Failed, e.Message);
            }
        }

        /// <summary>
        /// Main upload entry point. It reads the properties, resolves the target node, applies the
        /// sub-folder and duplicate rules, and then creates a document or adds a version. Every
        /// outcome, including exceptions, is returned as an ActionResult, never thrown.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
            ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path,
            IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                (StatusCodes status_code, IPooledConnection connection, string status_message) =
                    await _connector.CreateClientAsync(context.Logger, connection_settings).ConfigureAwait(false);

                if (status_code != StatusCodes.OK)
                {
                    return new ActionResult(status_code, status_message);
                }

                using (connection)
                {
                    // Collate document configuration from the given collection of fields
                    context.Logger.LogInformation("Gathering Upload Field Values");
                    // Called inside the try block, so parse errors and unknown field names become
                    // a Failed result with the exception message.
                    UploadProperties upload_properties = FieldReader.Read(context.Logger, upload_settings, upload_field_set);

                    // Get the parent node
                    ClientResult<NodeInfo> parent_node_result = await connection.Instance.GetNodeAsync(
                            upload_properties.ParentNode.VolumeId, upload_properties.ParentNode.NodeId).ConfigureAwait(false);

                    // The target node is fetched by the handle from the Document/Folder field. A
                    // failed fetch stops the upload before anything is created.
                    if (!parent_node_result.Success)
                    {
                        context.Logger.LogWarning("Get parent document or folder failed. Error = " + parent_node_result.ErrorMessage);
                        return new ActionResult(parent_node_result.StatusCode,
                            "Get parent document or folder failed. Error = " + parent_node_result.ErrorMessage);
                    }

                    NodeInfo parent_node = parent_node_result.Value;
                    context.Logger.LogInformation($"Retrieved parent node information. Id:{parent_node.ID}");

                    // If the target is itself a document, sub-folder fields and the duplicate-name
                    // check are skipped and the upload goes straight to adding a version.
                    // UpdateExistingDocument is not consulted in that case.
                    if (parent_node.SubType != NodeTypes.Document)
                    {
                        // Check if the document needs to be nested within any sub folder(s)
                        if (upload_properties.SubFolders != null && upload_properties.SubFolders.Any())
                        {
                            context.Logger.LogInformation("Searching for existing SubFolder(s)");

                            // On success, the deepest node of the sub-folder path becomes the
                            // parent for the rest of the upload.
                            ClientResult<NodeInfo> build_result = await BuildSubFolderPathAsync(
                                context.Logger, connection.Instance, upload_properties, parent_node).ConfigureAwait(false);

                            // The result value is assigned before the success check. On failure
                            // the method returns at once, so the value is never used.
                            parent_node = build_result.Value;
                            if (!build_result.Success)
                            {
                                return new ActionResult(build_result.StatusCode, build_result.ErrorMessage);
                            }
                        }

                        // With bypass set, the name check is skipped as well, since no document
                        // will be written.
                        if (!upload_properties.BypassDocumentUpload)
                        {
                            context.Logger.LogInformation("Checking if a document with the same name already exists");
                            // The lookup runs in the resolved parent, which may be a sub-folder
                            // just created.
                            ClientResult<NodeInfo> document_result = await connection.Instance.GetNodeByNameAsync(
                                        parent_node, upload_properties.DocumentName).ConfigureAwait(false);

                            NodeInfo document_node = document_result.Value;
                            // A failed lookup is treated the same as "not found", and the upload
                            // goes on to create a new document.
                            if (document_result.Success && document_node != null)
                            {
                                if (upload_properties.UpdateExistingDocument)
                                {
                                    context.Logger.LogInformation($"Found document with same name. ID:{document_node.ID}");
                                    // Replacing the parent with the found document makes the
                                    // SubType check below route to UploadNewVersionAsync.
                                    parent_node = document_node;
                                }
                                else
                                {
                                    context.Logger.LogWarning("Unable to upload new document. Duplicate document name detected in upload folder.");
                                    return new ActionResult(StatusCodes.Failed, "Unable to upload new document. Duplicate document name detected in upload folder.");
                                }
                            }
                        }
                    }

                    // Returns OK after any sub-folder work and without touching
                    // document_references. This also applies when the target is a document, where
                    // nothing at all is written.
                    if (upload_properties.BypassDocumentUpload)
                    {
                        // Return successfully as the node creation part has been completed
                        context.Logger.LogInformation("Bypass document upload detected. Exiting upload");
                        return new ActionResult(StatusCodes.OK);
                    }

                    // Upload a new version if the parent node is the document, otherwise add a new document to the specified folder
                    if (parent_node.SubType == NodeTypes.Document)
                    {
                        // The target is a document, either from the field itself or found by name
                        // with UpdateExistingDocument on.
                        return await UploadNewVersionAsync(
                                context, connection.Instance, new System.IO.FileInfo(document_path), upload_properties,
                                parent_node, document_references).ConfigureAwait(false);
                    }

                    // The target is a folder or other container, and no same-name document was
                    // found there.
                    return await UploadNewDocumentAsync(
                            context, connection.Instance, new System.IO.FileInfo(document_path), upload_properties,
                            parent_node, document_references).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                return new ActionResult(StatusCodes.Failed, e.Message);
            }
        }

        /// <summary>
        /// Walks the sub-folder entries in list order. Each name is looked up inside the node
        /// reached so far: an existing node is reused, and a missing one is created. For example,
        /// with entries "Clients" then "Active", if "Clients" exists and "Active" does not,
        /// "Active" is created inside "Clients" and returned. Nickname, classification and official
        /// marking are applied only to nodes created here.
        /// </summary>
        private static async Task<ClientResult<NodeInfo>> BuildSubFolderPathAsync(
            ILogger logger, IContentServerClient client, UploadProperties properties, NodeInfo parent_node)
        {
            // Check if the document needs to be nested within any sub folder(s)
            foreach (var sub_folder in properties.SubFolders)
            {
                logger.LogInformation(string.Format("Searching for node '{0}' in parent node '{1}'",
                    sub_folder.DisplayName, parent_node.Name));
                // Both container types follow the same path. They differ only in which create call
                // is made, and CreateMissingFolders restricts only folders; missing compound
                // documents are always created.
                switch (sub_folder.ContainerType)
                {
                    case ContainerTypes.CompoundDocument:
                    case ContainerTypes.Folder:
                        ClientResult<NodeInfo> node_result = await client.GetNodeByNameAsync(parent_node, sub_folder.DisplayName).ConfigureAwait(false);
                        NodeInfo found_node = node_result.Value;
                        // A failed lookup counts as "not found" and leads to creation, not to an
                        // error.
                        if (node_result.Success && found_node != null)
                        {
                            logger.LogInformation($"Using existing node '{found_node.Name}' ID:{found_node.ID}");
                            parent_node = found_node;
                        }
                        else
                        {
                            long node_id;
                            // node_id is set by whichever create branch runs, and both branches
                            // return on failure before it is used.
                            if (sub_folder.ContainerType == ContainerTypes.Folder)
                            {
                                // Create the sub folder
                                if (!properties.CreateMissingFolders)
                                {
                                    // With CreateMissingFolders off, a missing folder ends the
                                    // walk with an error. Folders created earlier in the same walk
                                    // remain in place.
                                    logger.LogWarning("Sub folder '" + sub_folder.DisplayName + "' was not found.");
                                    return ClientResult.Error<NodeInfo>("Sub folder '" + sub_folder.DisplayName + "' was not found.");
                                }

                                logger.LogInformation(string.Format("Sub folder '{0}' was not found. Attempting to create sub folder",
                                    sub_folder.DisplayName));
                                // The entry's category values are applied at creation.
                                ClientResult<long> folder_node_result = await client.CreateFolderAsync(
                                    parent_node, sub_folder.DisplayName, sub_folder.CategoryValues).ConfigureAwait(false);
                                node_id = folder_node_result.Value;

                                if (!folder_node_result.Success)
                                {
                                    logger.LogWarning("Create sub folder failed. Error = " + folder_node_result.ErrorMessage + ".");
                                    return ClientResult.Error<NodeInfo>(
                                            "Create sub folder failed. Error = " + folder_node_result.ErrorMessage + ".");
                                }
                            }
                            else
                            {
                                logger.LogInformation(string.Format("Compound document '{0}' was not found. Attempting to create compound document",
                                    sub_folder.DisplayName));
                                // Unlike folder creation, this call takes the parent's numeric ID,
                                // not the NodeInfo, with 0 as its first argument. The same 0 is
                                // passed in the node fetch below.
                                ClientResult<long> compound_document_result = await client.CreateCompoundDocumentAsync(
                                    0, parent_node.ID, sub_folder.DisplayName, sub_folder.CategoryValues).ConfigureAwait(false);
                                node_id = compound_document_result.Value;

                                if (!compound_document_result.Success)
                                {
                                    logger.LogWarning("Create compound document failed. Error = " + compound_document_result.ErrorMessage + ".");
                                    return ClientResult.Error<NodeInfo>(
                                            "Create compound document failed. Error = " + compound_document_result.ErrorMessage + ".");
                                }
                            }

                            logger.LogInformation($"Created node '{sub_folder.DisplayName}' Id:{node_id}");
                            // The created node is fetched again to get a full NodeInfo. The next
                            // iteration needs it as a parent, and the nickname and classification
                            // steps need its VolumeId and ID.
                            node_result = await client.GetNodeAsync(0, node_id).ConfigureAwait(false);
                            found_node = node_result.Value;

                            if (!node_result.Success)
                            {
                                logger.LogWarning("Fetch node failed. Error = " + node_result.ErrorMessage + ".");
                                return ClientResult.Error<NodeInfo>("Fetch node failed. Error = " + node_result.ErrorMessage + ".");
                            }

                            if (!string.IsNullOrEmpty(sub_folder.Nickname))
                            {
                                logger.LogInformation("Updating node nickname to '" + sub_folder.Nickname + "'");
                                // Unlike document nicknames, which pass volume 0, this uses the
                                // fetched node's own VolumeId.
                                var update_nickname_result = await client.UpdateNicknameAsync(found_node.VolumeId, found_node.ID, sub_folder.Nickname).ConfigureAwait(false);
                                if (!update_nickname_result.Success)
                                {
                                    logger.LogWarning("Update nickname failed. Error = " + update_nickname_result.ErrorMessage + ".");
                                    return ClientResult.Error<NodeInfo>(
                                            "Update nickname failed. Error = " + update_nickname_result.ErrorMessage + ".");
                                }
                            }

                            // Without records management on the session, any ClassificationId and
                            // MarkOffical on the entry are ignored without a message.
                            if (client.Session.SessionParameters.UseRecordsManagement)
                            {
                                // Update classification, if specified
                                if (sub_folder.ClassificationId.HasValue)
                                {
                                    logger.LogInformation("Assigning classification to node '" + sub_folder.DisplayName + "'");
                                    var rm_client = client.CreateRecordsManagementClient();
                                    // Sub-folders are classified with an empty ClassifyInfo,
                                    // whereas documents carry the records-management fields from
                                    // the upload.
                                    var classify_result = await rm_client.ClassifyAsync(found_node.ID, sub_folder.ClassificationId.Value, new ClassifyInfo()).ConfigureAwait(false);
                                    if (!classify_result.Success)
                                    {
                                        logger.LogWarning("Assign classification failed. Error = " + classify_result.ErrorMessage + ".");
                                        return ClientResult.Error<NodeInfo>(
                                            "Update classification failed. Error = " + classify_result.ErrorMessage + ".");
                                    }
                                }

                                // Mark as official, if specified
                                if (sub_folder.MarkOffical == true)
                                {
                                    // Runs only after a requested classification succeeded,
                                    // because a failed classification has already returned.
                                    logger.LogInformation("Marking node '" + sub_folder.DisplayName + "' as official");
                                    var rm_client = client.CreateRecordsManagementClient();
                                    var classify_result = await rm_client.MarkOfficialAsync(found_node.ID).ConfigureAwait(false);
                                    if (!classify_result.Success)
                                    {
                                        logger.LogWarning("Mark official failed. Error = " + classify_result.ErrorMessage + ".");
                                        return ClientResult.Error<NodeInfo>(
                                                "Mark official failed. Error = " + classify_result.ErrorMessage + ".");
                                    }
                                }
                            }

                            // Descends into the newly created node, so the next entry is created
                            // inside it.
                            parent_node = found_node;
                        }
                        break;
                }
            }

            // Returns the deepest node reached. When every entry already existed, this is the last
            // one found and nothing was written.
            return ClientResult.Ok(parent_node);
        }

        /// <summary>
        /// Maps a display type name back to an attribute type with an exact, case-sensitive match.
        /// Null, empty or unknown names all become StringField.
        /// </summary>
        static AttributeTypes ConvertTypeNameToEnum(string type_name)
        {
            switch (type_name)
            {
                case UPLOAD_DATA_TYPE_BOOL:
                    return AttributeTypes.Boolean;
                case UPLOAD_DATA_TYPE_DATE:
                    return AttributeTypes.Date;
                case UPLOAD_DATA_TYPE_DATEPOPUP:
                    return AttributeTypes.DatePopup;
                case UPLOAD_DATA_TYPE_INT:
                    return AttributeTypes.Integer;
                case UPLOAD_DATA_TYPE_INTPOPUP:
                    return AttributeTypes.IntegerPopup;
                case UPLOAD_DATA_TYPE_STRFIELD:
                    return AttributeTypes.StringField;
                case UPLOAD_DATA_TYPE_STRMULTI:
                    return AttributeTypes.StringMulti;
                case UPLOAD_DATA_TYPE_STRPOPUP:
                    return AttributeTypes.StringPopup;
                case UPLOAD_DATA_TYPE_USER:
                    return AttributeTypes.User;
                default:
                    return AttributeTypes.StringField;
            }
        }

        /// <summary>
        /// Adds a version to an existing document, optionally removing its official status first,
        /// then applies the post-save steps and records the document's ID and volume as the
        /// upload's references.
        /// </summary>
        private static async Task<ActionResult> UploadNewVersionAsync(IContext context, IContentServerClient client, System.IO.FileInfo file,
            UploadProperties properties, NodeInfo parent_node, IDocumentReferenceCollection document_references)
        {
            try
            {
                // Upload the new version
                if (properties.RemoveOfficialBeforeUpdate)
                {
                    // Runs only with RemoveOfficialBeforeUpdate on. Its failure aborts before any
                    // version is added.
                    var rm_client = client.CreateRecordsManagementClient();
                    var official_result = await rm_client.RemoveOfficialAsync(parent_node.ID).ConfigureAwait(false);
                    if (!official_result.Success)
                    {
                        return new ActionResult(StatusCodes.Failed,
                            "Remove official from existing document failed. Error = " + official_result.ErrorMessage);
                    }
                }

                context.Logger.LogInformation($"Adding new version to existing document '{parent_node.ID}'");
                // Category values, description and InheritCategories from the fields are passed
                // with the new file.
                var add_result = await client.AddVersionAsync(parent_node, file, properties.CategoryValues,
                    properties.Description, true, properties.InheritCategories).ConfigureAwait(false);

                if (!add_result.Success)
                {
                    return new ActionResult(add_result.StatusCode, "Add version failed. Error = " + add_result.ErrorMessage);
                }

                context.Logger.LogInformation("Add new version to existing document completed");

                // Apply the post document operations, such as nickname, classification, etc.
                ActionResult post_save_result = await ApplyPostDocumentSaveOperations(
                    context, client, properties, parent_node.ID).ConfigureAwait(false);

                // A failed post-save step is returned as is. The version already added is not
                // removed, unlike the new-document path.
                if (post_save_result.Status != StatusCodes.OK)
                {
                    return post_save_result;
                }

                // References are added only after every step succeeded.
                document_references.AddDocumentId(parent_node.ID);
                document_references.AddVolumeId(parent_node.VolumeId);

                return new ActionResult(StatusCodes.OK);
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                return new ActionResult(StatusCodes.Failed, e.Message);
            }
        }

        /// <summary>
        /// Creates a document in the container, applies the post-save steps, and deletes the
        /// document again if they do not all succeed. References are recorded only for a fully
        /// completed document.
        /// </summary>
        private static async Task<ActionResult> UploadNewDocumentAsync(IContext context, IContentServerClient client, System.IO.FileInfo file,
            UploadProperties properties, NodeInfo parent_node, IDocumentReferenceCollection document_references)
        {
            try
            {
                // Upload the document
                context.Logger.LogInformation("Uploading new document.");
                context.Logger.LogDebug($"Inherit Categories: {properties.InheritCategories}");
                // Created by parent ID with DocumentName from the Title field. Category values and
                // description are set at creation, not afterwards.
                ClientResult<long> upload_result = await client.CreateDocumentAsync(0, parent_node.ID, properties.DocumentName, file,
                    properties.CategoryValues, properties.Description, false, properties.InheritCategories).ConfigureAwait(false);

                if (!upload_result.Success)
                {
                    return new ActionResult(upload_result.StatusCode, "Upload document failed. Error = " + upload_result.ErrorMessage);
                }

                context.Logger.LogInformation($"Successfully upload document: Id={upload_result.Value}");
                var new_document_id = upload_result.Value;
                // Stays false on every path except full success. The finally block uses it to
                // decide whether the new document must be deleted.
                var keep_document = false;

                try
                {
                    // Apply any post upload modifications
                    ActionResult post_save_result = await ApplyPostDocumentSaveOperations(
                        context, client, properties, new_document_id).ConfigureAwait(false);

                    if (post_save_result.Status != StatusCodes.OK)
                    {
                        return post_save_result;
                    }

                    // Set only after all post-save steps returned OK, so an early return or an
                    // exception leaves it false.
                    keep_document = true;
                    document_references.AddDocumentId(new_document_id);
                    document_references.AddVolumeId(parent_node.VolumeId);

                    return new ActionResult(StatusCodes.OK);
                }
                finally
                {
                    // Clean up - make sure to delete the incomplete document on failure
                    if (!keep_document && new_document_id > 0)
                    {
                        // The finally block runs before the outer catch. A failed post-save step,
                        // or an exception thrown from the references calls, triggers this
                        // deletion. The delete result is not checked, and the guard skips it when
                        // no positive ID was returned.
                        context.Logger.LogInformation("Attempting to delete incomplete document");
                        await client.DeleteNodeAsync(0, new_document_id).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Failed, ex.Message);
            }
        }

        /// <summary>
        /// Applies the optional steps in a fixed order: nickname, classifications, official mark,
        /// security level, supplemental markings, then workflow. The first failure returns at once,
        /// skipping the remaining steps, and nothing already applied is undone.
        /// </summary>
        private static async Task<ActionResult> ApplyPostDocumentSaveOperations(IContext context, IContentServerClient client,
            UploadProperties properties, long document_id)
        {
            try
            {
                // If we specified a new document name as a nickname.
                if (!string.IsNullOrEmpty(properties.Nickname))
                {
                    context.Logger.LogInformation("Updating document nickname to '" + properties.Nickname + "'");
                    // Passes volume 0 with the document ID.
                    var nickname_result = await client.UpdateNicknameAsync(0, document_id, properties.Nickname).ConfigureAwait(false);
                    if (!nickname_result.Success)
                    {
                        return new ActionResult(nickname_result.StatusCode,
                            "Update nickname failed. Error = " + nickname_result.ErrorMessage);
                    }
                }

                // Classification and the official mark run only when the session enables records
                // management. Otherwise those field values are ignored without a message.
                if (client.Session.SessionParameters.UseRecordsManagement)
                {
                    IRecordsManagementClient records_management_client = client.CreateRecordsManagementClient();

                    // If we specified the classification ID.
                    if (properties.ClassificationIds != null && properties.ClassificationIds.Any())
                    {
                        context.Logger.LogInformation("Adding classification(s) to uploaded document");
                        // Each ID is applied in order with the same records-management fields. If
                        // the second of three fails, the first stays applied and the third is
                        // never tried.
                        foreach (var classification_id in properties.ClassificationIds)
                        {
                            var classification_result = await records_management_client.ClassifyAsync(
                                    document_id, classification_id, properties.RecordsManagementFields).ConfigureAwait(false);

                            if (!classification_result.Success)
                            {
                                return new ActionResult(classification_result.StatusCode,
                                    "Apply classification failed. Error = " + classification_result.ErrorMessage);
                            }
                        }
                    }

                    // Markup record as official record
                    if (properties.MarkOfficial == true)
                    {
                        // Runs after classification, so a document is classified before it is
                        // marked official.
                        context.Logger.LogInformation("Marking uploaded document as official");
                        var official_result = await records_management_client.MarkOfficialAsync(
                            document_id).ConfigureAwait(false);

                        if (!official_result.Success)
                        {
                            return new ActionResult(official_result.StatusCode,
                                "Mark document as official failed. Error = " + official_result.ErrorMessage);
                        }
                    }
                }

                // Security level and markings run only when the session enables security
                // clearance.
                if (client.Session.SessionParameters.UseSecurityClearance)
                {
                    ISecurityClearanceClient security_clearance_client = client.CreateSecurityClearanceClient();

                    // Apply Security Level
                    if (properties.SecurityLevel.HasValue)
                    {
                        // A level of 0 or less is skipped. For example, a parsed 0 is accepted by
                        // ReadFields but never sent.
                        if (properties.SecurityLevel.Value > 0)
                        {
                            context.Logger.LogInformation("Setting security level on uploaded document");
                            var level_result = await security_clearance_client.SetSecurityLevelOnDocumentAsync(
                                                    document_id, properties.SecurityLevel.Value).ConfigureAwait(false);
                            if (!level_result.Success)
                            {
                                return new ActionResult(level_result.StatusCode,
                                    "Set document security level failed. Error = " + level_result.ErrorMessage);
                            }
                        }
                    }

                    // Apply Supplemental Markings
                    if (properties.SupplementalMarkings != null && properties.SupplementalMarkings.Any())
                    {
                        context.Logger.LogInformation("Adding supplemental marking(s) to uploaded document");
                        // The list is sent as split in ReadFields, including any leading spaces.
                        var marking_result = await security_clearance_client.SetSupplementalMarkingsOnDocumentAsync(
                            document_id, properties.SupplementalMarkings).ConfigureAwait(false);

                        if (!marking_result.Success)
                        {
                            return new ActionResult(marking_result.StatusCode,
                                "Apply supplemental markings to document failed. Error = " + marking_result.ErrorMessage);
                        }
                    }
                }

                // Apply the workflow
                if (properties.WorkflowMap != null)
                {
                    // Runs last, so a workflow starts only after every earlier requested step
                    // succeeded.
                    context.Logger.LogInformation($"Starting workflow map ID:{properties.WorkflowMap.NodeId}");
                    var workflow_result = await client
                            .StartWorkflowAsync(properties.WorkflowMap.VolumeId, properties.WorkflowMap.NodeId, document_id).ConfigureAwait(false);
                    // On success the returned value is logged as the process ID. Failure returns
                    // the client's status code and message.
                    if (workflow_result.Success)
                    {
                        context.Logger.LogInformation($"Workflow instance started. Process ID={workflow_result.Value}");
                    }
                    else
                    {
                        return new ActionResult(workflow_result.StatusCode, "Start workflow failed. Error = " + workflow_result.ErrorMessage);
                    }
                }

                // Reached when every requested step succeeded or none was requested.
                return new ActionResult(StatusCodes.OK);
            }
            catch (Exception ex)
            {
                // Exceptions become Failed here, so callers only ever see a status. For new
                // documents this leads to deletion, because keep_document is still false.
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Failed, ex.Message);
            }
        }
    }
}
