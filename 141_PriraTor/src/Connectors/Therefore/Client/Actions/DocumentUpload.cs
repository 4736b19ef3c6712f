/*
 * Implements an upload action: it declares the fields the action configuration offers, discovers
 * custom fields from a chosen category, answers browse requests for static values, and uploads a
 * file either as a new document or as a new version of an existing one. GetCustomUploadFields,
 * BrowseStaticFieldValue and UploadDocument each read the current field set through LoadFields and
 * then ask the shared Connector for a fresh client; the class keeps no other state between calls.
 * The Category value that the browse dialog writes as an object reference is later split back into
 * name and id by LoadFields and GetCategoryByReferenceOrName, so field discovery and upload both
 * depend on that one value. These three methods catch every exception, log it, show the message to
 * the user and return ActionResult.Error.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Csv;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Therefore.Common;
using PriraTor.Connectors.Therefore.Library;
using PriraTor.Connectors.Therefore.Library.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;


namespace PriraTor.Connectors.Therefore.Client.Actions
{
    internal class DocumentUpload : IUploadDocument
    {
        /// <summary>
        /// Shared connector that builds a new client on each call to CreateClient; it is the only
        /// state this action holds.
        /// </summary>
        private readonly Connector _connector;

        // Upload action field names (defined by THEREFORE-002)
        private const string CATEGORY_FIELD_NAME = "Category";
        /// <summary>
        /// These names are used both to declare the built-in fields and to look them up again in
        /// the field set, so renaming one changes how existing action configurations are read.
        /// </summary>
        private const string PARENT_DOCUMENT_FIELD_NAME = "Parent Document";
        private const string COMMENT_FIELD_NAME = "Comment";
        private const string LINE_ITEMS_INDEX_PATH_FIELD_NAME = "Line Items Index Path";

        // Field value types as they appear in the action configuration UI
        private const string BOOLEAN_FIELD_TYPE = "Boolean";
        private const string CURRENCY_FIELD_TYPE = "Currency";
        private const string DATE_FIELD_TYPE = "Date";
        private const string INTEGER_FIELD_TYPE = "Integer";
        private const string KEYWORD_FIELD_TYPE = "Keyword";
        private const string KEYWORD_MULTI_FIELD_TYPE = "Keyword Multi";
        private const string STRING_FIELD_TYPE = "String";

        /// <summary>
        /// Full list of value types a field may take; it is offered as the available types for the
        /// whole field set and as the allowed types for every discovered custom field, so users can
        /// override the type chosen from the category.
        /// </summary>
        private static readonly string[] FIELD_TYPES = new[]
        {
            STRING_FIELD_TYPE,
            BOOLEAN_FIELD_TYPE,
            CURRENCY_FIELD_TYPE,
            DATE_FIELD_TYPE,
            INTEGER_FIELD_TYPE,
            KEYWORD_FIELD_TYPE,
            KEYWORD_MULTI_FIELD_TYPE
        };

        /// <summary>
        /// The four built-in fields accept only String values, whatever type their content is later
        /// converted to.
        /// </summary>
        private static readonly string[] STRING_FIELD_TYPES = new[] { STRING_FIELD_TYPE };


        /// <summary>
        /// The connector is stored as given; no client is created until an action method needs one.
        /// </summary>
        public DocumentUpload(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Upload action has no connection specific settings to ask for, so return true to indicate we have
        /// everything we need.
        /// </summary>
        /// <param name="context"><see cref="IContext"/></param>
        /// <param name="upload_settings">Ignored in this case since we don't need to request any settings</param>
        /// <returns>true if we got all we need, false otherwise.</returns>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            return true;
        }

        /// <summary>
        /// THEREFORE-002 Create Connection Definition Object specification
        /// </summary>
        /// <param name="context"><see cref="IContext"/></param>
        /// <param name="connection_settings">Client connection settings <see cref="ISettings"/></param>
        /// <param name="upload_settings">Ignored in this case since we don't need to request any settings</param>
        /// <param name="upload_field_set">Built-in upload fields</param>
        /// <returns><see cref="ActionResult"/></returns>
        public ActionResult GetBuiltinUploadFields(IContext context,
                                                   ISettings connection_settings,
                                                   ISettings upload_settings,
                                                   Upload.IFieldSetDefinition upload_field_set)
        {
            // Arbitrary field names are allowed so that users can add category fields by hand
            // besides those that GetCustomUploadFields discovers.
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            // Category is the only built-in field that is selected and required; without it, no
            // custom fields can be listed and no new document can be created.
            upload_field_set.AddField(name: CATEGORY_FIELD_NAME,
                                      default_value: "",
                                      is_selected: true,
                                      allowed_types: STRING_FIELD_TYPES,
                                      selected_type: STRING_FIELD_TYPE,
                                      max_length: 255,
                                      is_combo_enabled: true,
                                      required: Upload.ValueRequiredTypes.Must);

            // Combo is enabled only for Category and Parent Document, the two built-in names that
            // BrowseStaticFieldValue handles with its own pickers.
            upload_field_set.AddField(name: PARENT_DOCUMENT_FIELD_NAME,
                                      default_value: "",
                                      is_selected: false,
                                      allowed_types: STRING_FIELD_TYPES,
                                      selected_type: STRING_FIELD_TYPE,
                                      max_length: 255,
                                      is_combo_enabled: true,
                                      required: Upload.ValueRequiredTypes.Optional);

            upload_field_set.AddField(name: COMMENT_FIELD_NAME,
                                      default_value: "",
                                      is_selected: false,
                                      allowed_types: STRING_FIELD_TYPES,
                                      selected_type: STRING_FIELD_TYPE,
                                      max_length: 255,
                                      is_combo_enabled: false,
                                      required: Upload.ValueRequiredTypes.Optional);

            // Holds a path to a CSV file of line items; UploadDocument resolves it with the
            // document's folder as base and passes the opened reader to the field value reader.
            upload_field_set.AddField(name: LINE_ITEMS_INDEX_PATH_FIELD_NAME,
                                      default_value: "",
                                      is_selected: false,
                                      allowed_types: STRING_FIELD_TYPES,
                                      selected_type: STRING_FIELD_TYPE,
                                      max_length: 0,
                                      is_combo_enabled: false,
                                      required: Upload.ValueRequiredTypes.Optional);

            return ActionResult.Ok;
        }


        /// <summary>
        /// THEREFORE-002 Create Connection Definition Object specification
        /// </summary>
        /// <param name="context"><see cref="IContext"/></param>
        /// <param name="connection_settings">Client connection settings <see cref="ISettings"/></param>
        /// <param name="upload_settings">Ignored in this case since we don't need to request any settings</param>
        /// <param name="current_field_set">Current UI state</param>
        /// <param name="custom_fields">Collection of custom fields <see cref="Upload.ICustomFields"/></param>
        /// <returns><see cref="ActionResult"/></returns>
        public ActionResult GetCustomUploadFields(IContext context,
                                                  ISettings connection_settings,
                                                  ISettings upload_settings,
                                                  Upload.IFieldSet current_field_set,
                                                  Upload.ICustomFields custom_fields)
        {
            // Category field kinds that get no custom field: Custom, Label, NumericCounter, Table
            // and TextCounter. Table fields are skipped themselves, but their columns are kept and
            // named with the table caption further down.
            bool IgnoredCheck(CategoryFieldTypes field_type)
            {
                switch (field_type)
                {
                    case CategoryFieldTypes.Custom:
                    case CategoryFieldTypes.Label:
                    case CategoryFieldTypes.NumericCounter:
                    case CategoryFieldTypes.Table:
                    case CategoryFieldTypes.TextCounter:
                        return true;

                    default:
                        return false;
                }
            }

            // Maps a category field kind to one of the UI type names; any kind not listed,
            // including the ignored ones, falls back to String.
            string GetFieldType(CategoryFieldTypes field_type)
            {
                switch (field_type)
                {
                    case CategoryFieldTypes.Date: return DATE_FIELD_TYPE;
                    case CategoryFieldTypes.Integer: return INTEGER_FIELD_TYPE;
                    case CategoryFieldTypes.Boolean: return BOOLEAN_FIELD_TYPE;
                    case CategoryFieldTypes.Currency: return CURRENCY_FIELD_TYPE;
                    case CategoryFieldTypes.String: return STRING_FIELD_TYPE;
                    case CategoryFieldTypes.SingleKeyword: return KEYWORD_FIELD_TYPE;
                    case CategoryFieldTypes.MultipleKeyword: return KEYWORD_MULTI_FIELD_TYPE;

                    default:
                        return STRING_FIELD_TYPE;
                }
            }

            // Only keyword fields get a browse button, which routes the user into the default
            // branch of BrowseStaticFieldValue to pick from the keyword list.
            bool CustomCheck(CategoryFieldTypes field_type)
            {
                switch (field_type)
                {
                    case CategoryFieldTypes.SingleKeyword: return true;
                    case CategoryFieldTypes.MultipleKeyword: return true;

                    default:
                        return false;
                }
            }

            try
            {
                // LoadFields is used here only to see whether a category name is present; the raw
                // Category text is read again below so that a reference form can be resolved by
                // id.
                var action_fields = LoadFields(current_field_set);

                if (!_connector.CreateClient(context, connection_settings, out var client))
                    return ActionResult.Error;

                if (!string.IsNullOrEmpty(action_fields.CategoryName))
                {
                    // Passing the unsplit field value lets GetCategoryByReferenceOrName look the
                    // category up by id when the value is a reference and by name otherwise.
                    var result = GetCategoryByReferenceOrName(client, GetFieldValue(current_field_set, CATEGORY_FIELD_NAME));

                    if (!result.Success)
                    {
                        context.LogUserErrorMessage(result.ErrorMessage);
                        return ActionResult.Error;
                    }

                    var category_client = result.Value;

                    context.Logger.LogInformation($"Getting custom fields for category '{category_client.Name}'");

                    // Fields are sorted by caption so the custom field list appears in a stable
                    // alphabetical order.
                    foreach (CategoryField category_field in category_client.GetFields().OrderBy(f => f.Caption).ToList())
                    {
                        context.Logger.LogInformation($"Processing category field: Caption='{category_field.Caption}'; ColumnName='{category_field.ColumnName}'; FieldType='{category_field.FieldType}'");

                        var ignored = IgnoredCheck(category_field.FieldType);
                        var field_type = GetFieldType(category_field.FieldType);
                        var custom = CustomCheck(category_field.FieldType);
                        // Only String fields carry the category's maximum length; for example a
                        // String field with MaxLength 50 gets 50, while a Date or keyword field
                        // gets 0.
                        var max_length = field_type == STRING_FIELD_TYPE ? category_field.MaxLength : 0;

                        if (!ignored)
                        {
                            // The field name shown to the user is the string form of the field
                            // reference, which the upload later turns back into a reference when
                            // reading values.
                            var field_ref = CategoryFieldRef.FromField(category_field);
                            var field_name = field_ref.ToString();
                            var required = category_field.Mandatory ? Upload.ValueRequiredTypes.Must : Upload.ValueRequiredTypes.Optional;

                            // A field that belongs to a table is named as table caption, the
                            // literal 1 and the field reference, joined by colons; for a table
                            // captioned Lines and a reference string R the name becomes Lines:1:R.
                            if (category_field.ParentTableFieldNumber > 0)
                            {
                                var table_field = category_client.GetFieldByFieldNumber(category_field.ParentTableFieldNumber);
                                field_name = $"{table_field.Caption}:1:{field_ref}";
                            }

                            // Names already in the collection are left untouched, so repeated
                            // calls, or two fields that produce the same name, add each name once
                            // and keep any earlier entry.
                            if (!custom_fields.Contains(field_name))
                            {
                                custom_fields.AddField(name: field_name,
                                                       default_value: string.Empty,
                                                       is_selected: false,
                                                       allowed_types: FIELD_TYPES,
                                                       selected_type: field_type,
                                                       min_length: 0,
                                                       max_length: max_length,
                                                       required: required,
                                                       browse_button: custom);

                                context.Logger.LogInformation($"Added custom field: {category_field.ColumnName}");
                            }
                        }
                    }
                }
                else
                {
                    // Without a category there is nothing to enumerate, so the call fails instead
                    // of returning an empty list.
                    context.Logger.LogWarning("Category is required to get custom fields");
                    context.LogUserErrorMessage("Category is required to get custom fields");
                    return ActionResult.Error;
                }
            }
            catch (Exception ex)
            {
                // The full exception goes to the log while the user sees only its message,
                // prefixed with the method name.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"GetCustomUploadFields Ex: {ex.Message}");
                return ActionResult.Error;
            }

            return ActionResult.Ok;
        }

        /// <summary>
        /// Called if the user clicks on one of the three dots that indicate a static value needs to be selected
        ///
        /// THEREFORE-002, THEREFORE-005A
        /// </summary>
        /// <param name="context"><see cref="IContext"/></param>
        /// <param name="connection_settings">Client connection settings <see cref="ISettings"/></param>
        /// <param name="upload_settings">Ignored in this case since we don't need to request any settings</param>
        /// <param name="current_field_set">Current UI state</param>
        /// <param name="field_name">Name of the field to browse static values for</param>
        /// <param name="field_value">Current static value for the field <paramref name="field_name"/></param>
        /// <returns><see cref="ActionResult"/></returns>
        public ActionResult BrowseStaticFieldValue(IContext context,
                                                   ISettings connection_settings,
                                                   ISettings upload_settings,
                                                   Upload.IFieldSet current_field_set,
                                                   string field_name,
                                                   ref string field_value)
        {
            try
            {
                var action_fields = LoadFields(current_field_set);

                if (!_connector.CreateClient(context, connection_settings, out var client))
                    return ActionResult.Error;

                // Category and Parent Document open pickers on the client; any other name is
                // treated as a possible category keyword field.
                switch (field_name)
                {
                    case CATEGORY_FIELD_NAME:
                        {
                            // A cancelled picker returns Skipped rather than Error, so the current
                            // field value is left unchanged.
                            var result = client.SelectCategory();

                            if (result.Cancelled) return ActionResult.Skipped;

                            if (!result.Success)
                            {
                                context.LogUserErrorMessage(result.ErrorMessage);
                                return ActionResult.Error;
                            }

                            (var category_name, var category_id) = result.Value;

                            context.Logger.LogInformation($"User selected category '{category_name}' Id={category_id}");

                            // The name and id are stored together as one reference string, which
                            // LoadFields and GetCategoryByReferenceOrName later split; storing
                            // only the name would force every later lookup to go by name.
                            field_value = ObjectReferenceUtil.Create(category_name, category_id);

                            return ActionResult.Ok;
                        }

                    case PARENT_DOCUMENT_FIELD_NAME:
                        {
                            var result = client.SelectDocument();

                            if (result.Cancelled) return ActionResult.Skipped;

                            if (!result.Success)
                            {
                                context.LogUserErrorMessage(result.ErrorMessage);
                                return ActionResult.Error;
                            }

                            (var doc_number, var stream_number) = result.Value;

                            // The stream number is only logged; the stored value is the document
                            // number alone.
                            context.Logger.LogInformation($"User selected document '{doc_number}' (Stream no. '{stream_number}')");

                            // Stored as plain digits so that LoadFields can convert it to an
                            // integer; for document 1234 the value is "1234" and the upload then
                            // adds a version to document 1234.
                            field_value = $"{doc_number}";

                            return ActionResult.Ok;
                        }

                    default:
                        {
                            // The field is looked up in the current field set by the same name;
                            // its selected type, not the category, decides whether a keyword list
                            // is offered.
                            var field = current_field_set.Fields[field_name];

                            if (field.SelectedType == KEYWORD_FIELD_TYPE ||
                                field.SelectedType == KEYWORD_MULTI_FIELD_TYPE)
                            {
                                if (!string.IsNullOrEmpty(action_fields.CategoryName))
                                {
                                    // The category is resolved again on every browse, so the
                                    // keyword list always reflects the server's current data.
                                    var result = GetCategoryByReferenceOrName(client, GetFieldValue(current_field_set, CATEGORY_FIELD_NAME));

                                    if (!result.Success)
                                    {
                                        context.LogUserErrorMessage(result.ErrorMessage);
                                        return ActionResult.Error;
                                    }

                                    // The field is found by column name using the UI field name;
                                    // the keyword names are then offered as the choices.
                                    var keywords_of_field = result.Value.GetFieldByColumnName(field_name)
                                                                        .GetKeywords()
                                                                        .Select(i => i.Name)
                                                                        .ToArray();

                                    var ui_tools = context.GetService<Sdk.UI.IFormTools>();

                                    // Only when the list form returns Ok is the chosen keyword
                                    // written back; any other result leaves the value as it was
                                    // and falls through to the break below.
                                    if (ui_tools.ShowChooseFromListForm("Select a keyword", "Category field", keywords_of_field, field_value, out string new_selected_item, null, context.OwnerWindowHandle)
                                        == ActionResult.Ok)
                                    {
                                        field_value = new_selected_item;

                                        return ActionResult.Ok;
                                    }
                                }
                                else
                                {
                                    context.Logger.LogWarning("Category name is required");
                                    context.LogUserErrorMessage("Category name is required");
                                    return ActionResult.Error;
                                }
                            }

                            // Non-keyword custom fields, and keyword fields whose list form was
                            // not confirmed, end here and the method reports NotSupported.
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {ex.Message}");
                return ActionResult.Error;
            }

            return ActionResult.NotSupported;
        }


        /// <summary>
        /// Returns the field's value, or the given default when that value is null or empty;
        /// callers use the default to signal that a field was left blank.
        /// </summary>
        private static string GetFieldValue(Upload.IFieldSet action_field_set, string field_name, string default_value = "")
        {
            var value = action_field_set.Fields[field_name].Value;

            if (String.IsNullOrEmpty(value))
                value = default_value;

            return value;
        }


        /// <summary>
        /// Builds one record from the built-in fields so each action reads them the same way.
        /// </summary>
        private static DocumentUploadFields LoadFields(Upload.IFieldSet action_field_set)
        {
            // Fetch category name and ID

            var category_reference = GetFieldValue(action_field_set, CATEGORY_FIELD_NAME);
            // When the Category value is not a reference, the whole text is taken as the name and
            // the id stays 0.
            var category_name = category_reference;
            var category_id = 0;

            if (ObjectReferenceUtil.IsReference(category_reference))
            {
                // A reference written by the category picker is split into its name and id here,
                // replacing the defaults set above.
                ObjectReferenceUtil.Split(category_reference, out category_name, out category_id);
            }
            
            // A blank or non-numeric Parent Document becomes -1, which UploadDocument reads as no
            // parent; for example "" gives -1 and "1234" gives 1234.
            return new DocumentUploadFields
            {
                CategoryName = category_name,
                CategoryId = category_id,
                ParentDocument = StringConverter.ForceConvertToInteger(GetFieldValue(action_field_set, PARENT_DOCUMENT_FIELD_NAME, "-1"), -1),
                Comment = GetFieldValue(action_field_set, COMMENT_FIELD_NAME, ""),
                LineItemsIndexPath = GetFieldValue(action_field_set, LINE_ITEMS_INDEX_PATH_FIELD_NAME, ""),
            };
        }

        public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, Upload.IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                var action_fields = LoadFields(upload_field_set);

                if (!_connector.CreateClient(context, connection_settings, out var client))
                    return ActionResult.Error;

                // Stays 0 until one of the upload branches below sets it from the client's result.
                var doc_id = 0;
                // Remains null when no line items path is set; the field value reader is given the
                // null reader in that case.
                CsvReader line_reader = null;

                if (!string.IsNullOrEmpty(action_fields.LineItemsIndexPath))
                {
                    // The line items path is resolved with the uploaded document's folder as the
                    // base, so a file sitting next to the document can be named by file name
                    // alone.
                    var index_source_file_path = PathUtil.GetFullPath(action_fields.LineItemsIndexPath, System.IO.Path.GetDirectoryName(document_path));
                    context.Logger.LogInformation($"Line items file path = '{index_source_file_path}'");

                    // Header composition is disabled, bad data is ignored and blank lines are
                    // kept, so rows are read as they stand in the file.
                    line_reader = CsvReader.Open(index_source_file_path, disable_header_composition: true, ignore_bad_data: true, include_blank_lines: true, context.Logger);
                }

                // Only custom fields with a non-empty value are passed on; blank fields produce no
                // category value at all.
                var ignored_custom_fields = upload_field_set.CustomFields.Where(field => !string.IsNullOrEmpty(field.Value));

                // Each field value is converted through CreateCategoryFieldValue, which receives
                // the table caption and row number for table columns and the type the user
                // selected for the field.
                var custom_fields = CategoryUploadFieldReader.ReadValues(context.Logger, ignored_custom_fields,
                                                                         (logger, table_caption, row_number, field_ref, field_value, field_type) =>
                                                                            CreateCategoryFieldValue(logger, table_caption, row_number, field_ref, field_value, field_type),
                                                                         line_reader);

                // A parent document number of 0 or more means a new version of that document; -1,
                // the value for a blank field, falls through to creating a new document.
                if (action_fields.ParentDocument > -1)
                {
                    // The custom field values read above are not passed on this path; only the
                    // file, the parent number and the comment are sent.
                    var add_version_result = client.AddVersion(document_path,
                                                               action_fields.ParentDocument,
                                                               action_fields.Comment);

                    // The value is read before the success check, but nothing uses it when the
                    // call fails, because the method returns Error first.
                    doc_id = add_version_result.Value;

                    if (!add_version_result.Success)
                    {
                        context.LogUserErrorMessage(add_version_result.ErrorMessage);
                        return ActionResult.Error;
                    }
                }
                else if (!string.IsNullOrEmpty(action_fields.CategoryName))
                {
                    // Both the category name and id are passed; the id is 0 when the Category
                    // field held a plain name rather than a reference.
                    var create_document_result = client.CreateDocument(document_path,
                                                               action_fields.CategoryName,
                                                               action_fields.CategoryId,
                                                               action_fields.Comment,
                                                               custom_fields,
                                                               false);

                    doc_id = create_document_result.Value;

                    if (!create_document_result.Success)
                    {
                        context.LogUserErrorMessage(create_document_result.ErrorMessage);
                        return ActionResult.Error;
                    }
                }
                else
                {
                    // With neither a parent document nor a category there is no target for the
                    // file, so the upload fails.
                    context.Logger.LogWarning("Category is required to create new document");
                    context.LogUserErrorMessage("Category is required to create new document");
                    return ActionResult.Error;
                }

                // Document ID string
                var document_id = $"{doc_id}";

                context.Logger.LogDebug("Document ID = " + document_id);

                // The new document number is recorded as the DOCID reference of type Id, using the
                // same text for all three of its value slots.
                document_references.Add("DOCID", "Document ID", document_id, document_id, document_id, DocumentReferenceTypes.Id);

                return ActionResult.Ok;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"UploadDocument Ex: {ex.Message}");
                return ActionResult.Error;
            }
        }
        
        // Value converter used when reading category field values for upload
        private static CategoryFieldValue CreateCategoryFieldValue(Microsoft.Extensions.Logging.ILogger logger,
                                                       string table_caption,
                                                       int row_number,
                                                       CategoryFieldRef field_ref,
                                                       string field_value,
                                                       string field_type)
        {
            // Table caption, row number and field reference are copied as given; only the type and
            // value depend on the selected type below.
            var field = new CategoryFieldValue
            {
                TableCaption = table_caption,
                RowNumber = row_number,
                FieldRef = field_ref,
            };

            // Each case sets the category field type to match the UI type; an unrecognized type
            // name is handled by the String branch.
            switch (field_type)
            {
                // Boolean is converted even when the text is empty, unlike the currency, date and
                // integer cases below.
                case BOOLEAN_FIELD_TYPE:
                    {
                        field.FieldType = CategoryFieldTypes.Boolean;
                        field.FieldValue = StringConverter.ConvertToBoolean(field_value);
                    }
                    break;

                // For Currency, Date and Integer an empty text leaves FieldValue unset, so no
                // conversion of empty input is attempted.
                case CURRENCY_FIELD_TYPE:
                    {
                        field.FieldType = CategoryFieldTypes.Currency;
                        if (!String.IsNullOrEmpty(field_value))
                            field.FieldValue = StringConverter.ConvertToCurrency(field_value);
                    }
                    break;

                case DATE_FIELD_TYPE:
                    {
                        field.FieldType = CategoryFieldTypes.Date;
                        if (!String.IsNullOrEmpty(field_value))
                            field.FieldValue = StringConverter.ConvertToDate(field_value);
                    }
                    break;

                case INTEGER_FIELD_TYPE:
                    {
                        field.FieldType = CategoryFieldTypes.Integer;
                        if (!String.IsNullOrEmpty(field_value))
                            field.FieldValue = StringConverter.ConvertToInteger(field_value);
                    }
                    break;

                // A keyword value takes one of three forms: digits only, taken as a numeric
                // keyword id; a case-insensitive FindOrCreate: prefix, taken as a name with the
                // find-or-create flag set; or any other text, taken as a keyword name.
                case KEYWORD_FIELD_TYPE:
                    {
                        field.FieldType = CategoryFieldTypes.SingleKeyword;

                        // Only a string made entirely of digits counts as an id, so "12" becomes
                        // KeywordValue(12) while "12a" is treated as a name.
                        if (Regex.IsMatch(field_value, @"^\d+$"))
                        {
                            logger.LogDebug($"Converting keyword value '{field_value}' to integer");

                            var keyword_value = StringConverter.ConvertToInteger(field_value);
                            field.FieldValue = new KeywordValue(keyword_value);
                        }
                        else if (Regex.IsMatch(field_value, @"^FindOrCreate:", RegexOptions.IgnoreCase))
                        {
                            // Extract actual keyword
                            var keyword = field_value.Split(new[] { ':' }, 2).ElementAtOrDefault(1);

                            // Splitting on the first colon only keeps any later colons in the
                            // name; "findorcreate:Red:Blue" gives the name "Red:Blue" with the
                            // flag set.
                            field.FieldValue = new KeywordValue(0, keyword, true);
                        }
                        else
                        {
                            // Id 0 with a name means the keyword is given by its name.
                            field.FieldValue = new KeywordValue(0, field_value);
                        }
                    }
                    break;

                case KEYWORD_MULTI_FIELD_TYPE:
                    {
                        // Multiple keywords are separated by a double bar with optional spaces
                        // around it; "12 || FindOrCreate:Red || Blue" splits into "12",
                        // "FindOrCreate:Red" and "Blue".
                        var keywords = Regex.Split(field_value, @" *\|\| *");

                        field.FieldType = CategoryFieldTypes.MultipleKeyword;
                        // Each part is converted by the same three rules as a single keyword, so
                        // the example above yields KeywordValue(12), a find-or-create value named
                        // Red, and a name value Blue.
                        field.FieldValue = keywords.Select(keyword_value =>
                        {
                            if (Regex.IsMatch(keyword_value, @"^\d+$"))
                            {
                                logger.LogDebug($"Converting keyword value '{keyword_value}' to integer");

                                return new KeywordValue(StringConverter.ConvertToInteger(keyword_value));
                            }
                            else if (Regex.IsMatch(keyword_value, @"^FindOrCreate:", RegexOptions.IgnoreCase))
                            {
                                // Extract actual keyword and create keyword value
                                var keyword = keyword_value.Split(new[] { ':' }, 2).ElementAtOrDefault(1);

                                // 'Find or create keyword' option in Therefore
                                return new KeywordValue(0, keyword, true);
                            }

                            // Any part that is neither digits nor prefixed is passed on as a
                            // keyword name with id 0.
                            return new KeywordValue(0, keyword_value);

                        }).ToArray();
                    }
                    break;

                // Unknown type names land here together with String, so the value is passed on as
                // text without conversion.
                case STRING_FIELD_TYPE:
                default:
                    {
                        field.FieldType = CategoryFieldTypes.String;
                        field.FieldValue = field_value;
                    }
                    break;
            }

            return field;
        }

        /// <summary>
        /// Accepts either a reference string, as written by the category picker, or a plain
        /// category name typed by the user.
        /// </summary>
        private ClientResult<ICategoryClient> GetCategoryByReferenceOrName(IThereforeClient client, string input_text)
        {
            if (ObjectReferenceUtil.IsReference(input_text))
            {
                // Only the id is taken from the reference; the name part is discarded, so the
                // lookup still finds the category if it has been renamed since it was chosen.
                ObjectReferenceUtil.Split(input_text, out _, out int category_id);
                return client.GetCategory(category_id);
            }

            // Text that is not a reference is looked up as a category name exactly as entered.
            return client.GetCategory(input_text);
        }
    }
}
