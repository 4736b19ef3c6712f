/*
 * Defines the upload fields for storing scanned documents as objects through a client built from
 * the connection settings, and performs the upload itself. The builtin field set holds object
 * type, class, three control fields and a nested "Sub Objects" field set built from a template.
 * Custom fields are discovered from the chosen class's associated property definitions.
 * UploadDocumentAsync creates and disposes one client per call and sends the upload one of two
 * ways. A non-empty Parent Document replaces the file of an existing object through check-out,
 * upload and check-in. Otherwise a new object is created, optionally with linked sub objects. Both
 * paths read "ID - Name" descriptors through TryGetIdFromDescriptor and record the resulting IDs
 * and versions as document references.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.CyviRel.Lib;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using CyviRel.WebApi.Models;

namespace PriraTor.Connectors.CyviRel.Service.Actions
{
    /// <summary>
    /// Holds only the connector, and each public entry point builds its own client from it, so no
    /// client or server state survives between calls; every helper below is static and receives the
    /// client it needs.
    /// </summary>
    internal class DocumentUploadProvider : IUpload
    {
        #region Constants

        /// <summary>
        /// Field names are looked up by these exact strings in Fields and BuiltinFields, both on
        /// the main field set and on each sub object instance.
        /// </summary>
        const string OBJECT_TYPE = "Object Type";
        const string CLASS = "Class";

        /// <summary>
        /// When Create Document converts to false, the new object is created with property values
        /// only and no file is attached.
        /// </summary>
        const string CREATE_DOCUMENT = "Create Document";
        /// <summary>
        /// Any non-empty Parent Document value sends the upload down the revision path instead of
        /// creating a new object.
        /// </summary>
        const string PARENT_DOCUMENT = "Parent Document";
        const string SINGLE_FILE_DOCUMENT = "Single File Document";

        /// <summary>
        /// CreateSubObjects only processes child field sets whose Definition.TemplateName equals
        /// SUB_OBJECT_TEMPLATE, so instances must be created from this template.
        /// </summary>
        const string SUB_OBJECTS = "Sub Objects";
        const string SUB_OBJECT_TEMPLATE = "Sub Object";

        /// <summary>
        /// These display names are what users pick as a field's type; the two "By Display Value"
        /// names are compared with SelectedType in GetPropertyValuesList to switch from ID lookups
        /// to name lookups.
        /// </summary>
        const string STRING_FIELD_TYPE = "String";
        const string INTEGER_FIELD_TYPE = "Integer";
        const string BOOLEAN_FIELD_TYPE = "Boolean";
        const string CURRENCY_FIELD_TYPE = "Currency";
        const string FLOAT_FIELD_TYPE = "Float";
        const string DATE_FIELD_TYPE = "Date";
        const string DECIMAL_FIELD_TYPE = "Decimal";
        const string LOOKUP_FIELD_TYPE = "Lookup";
        const string LOOKUP_BY_DISPLAY_VALUE_FIELD_TYPE = "Lookup By Display Value";
        const string MULTI_SELECT_LOOKUP_FIELD_TYPE = "Multi Select Lookup";
        const string MULTI_SELECT_LOOKUP_BY_DISPLAY_VALUE_FIELD_TYPE = "Multi Select Lookup By Display Value";

        /// <summary>
        /// Defaults use the "ID - Name" descriptor form, so TryGetIdFromDescriptor reads "0 -
        /// Document" as 0 and "1 - Other document" as 1.
        /// </summary>
        const string DEFAULT_OBJECT_TYPE = "0 - Document";
        const string DEFAULT_OBJECT_CLASS = "1 - Other document";

        /// <summary>
        /// The first entry of each array becomes the default selected type for a discovered custom
        /// field, so order matters: a lookup property defaults to "Lookup" (by ID) rather than to
        /// the display-value variant.
        /// </summary>
        readonly string[] BOOLEAN_FIELD_TYPES = new[] { BOOLEAN_FIELD_TYPE };
        readonly string[] DATE_FIELD_TYPES = new[] { DATE_FIELD_TYPE };
        readonly string[] INTEGER_FIELD_TYPES = new[] { INTEGER_FIELD_TYPE };
        readonly string[] FLOAT_FIELD_TYPES = new[] { FLOAT_FIELD_TYPE };
        readonly string[] LOOKUP_FIELD_TYPES = new[] { LOOKUP_FIELD_TYPE, LOOKUP_BY_DISPLAY_VALUE_FIELD_TYPE };
        readonly string[] MULTI_SELECT_LOOKUP_FIELD_TYPES = new[] { MULTI_SELECT_LOOKUP_FIELD_TYPE, MULTI_SELECT_LOOKUP_BY_DISPLAY_VALUE_FIELD_TYPE };
        readonly string[] STRING_FIELD_TYPES = new[] { STRING_FIELD_TYPE };
        readonly string[] STRING_INTEGER_FIELD_TYPES = new[] { STRING_FIELD_TYPE, INTEGER_FIELD_TYPE };
        /// <summary>
        /// Full list offered for arbitrary fields and for property data types with no dedicated
        /// mapping; the display-value lookup variants are not in it and are reachable only through
        /// LOOKUP_FIELD_TYPES and MULTI_SELECT_LOOKUP_FIELD_TYPES.
        /// </summary>
        readonly string[] FIELD_TYPES = new[] {
            STRING_FIELD_TYPE,
            INTEGER_FIELD_TYPE,
            BOOLEAN_FIELD_TYPE,
            FLOAT_FIELD_TYPE,
            CURRENCY_FIELD_TYPE,
            DATE_FIELD_TYPE,
            DECIMAL_FIELD_TYPE,
            LOOKUP_FIELD_TYPE,
            MULTI_SELECT_LOOKUP_FIELD_TYPE
        };

        #endregion

        /// <summary>
        /// Used only to create a client per call through CreateClient.
        /// </summary>
        readonly Connector _connector;

        public DocumentUploadProvider(Connector connector)
        {
            this._connector = connector;
        }

        #region Builtin & Custom Fields

        /// <summary>
        /// Declares the fixed field layout without contacting the server. Arbitrary field names are
        /// allowed so users can map properties by hand; GetPropertyValuesList later matches those
        /// names against property definitions.
        /// </summary>
        public async Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;

            // String or Integer is accepted because TryGetIdFromDescriptor parses a bare number
            // such as "5" as well as a descriptor such as "5 - Name".
            upload_field_set.AddField(
                name: OBJECT_TYPE,
                static_value_default: DEFAULT_OBJECT_TYPE,
                default_to_static_value: true,
                field_types: STRING_INTEGER_FIELD_TYPES,
                selected_type: STRING_FIELD_TYPE,
                system_max_length: 0,
                user_max_length_default: 0,
                value_required_default: ValueRequiredTypes.Always);

            // Same parsing rule as Object Type; the class ID chosen here also drives custom field
            // discovery in GetCustomUploadFieldsAsync.
            upload_field_set.AddField(
                name: CLASS,
                static_value_default: DEFAULT_OBJECT_CLASS,
                default_to_static_value: true,
                field_types: STRING_INTEGER_FIELD_TYPES,
                selected_type: STRING_FIELD_TYPE,
                system_max_length: 0,
                user_max_length_default: 0,
                value_required_default: ValueRequiredTypes.Always);

            // Default "true" is later converted with StringConverter.ConvertToBoolean in
            // UploadNewDocument; the revision path always uploads a file and does not read this
            // field.
            upload_field_set.AddField(
                name: CREATE_DOCUMENT,
                static_value_default: "true",
                default_to_static_value: true,
                field_types: BOOLEAN_FIELD_TYPES,
                selected_type: BOOLEAN_FIELD_TYPE,
                system_max_length: 0,
                user_max_length_default: 255,
                value_required_default: ValueRequiredTypes.Always);

            // Empty default keeps uploads on the new-document path; when set, the revision path
            // requires a plain integer object ID, not a descriptor.
            upload_field_set.AddField(
                name: PARENT_DOCUMENT,
                static_value_default: "",
                default_to_static_value: true,
                field_types: STRING_FIELD_TYPES,
                selected_type: STRING_FIELD_TYPE, 
                system_max_length: 0,
                user_max_length_default: 255,
                value_required_default: ValueRequiredTypes.Never);

            // When true, a single-file property is added to the new object's property values; sub
            // objects never get it.
            upload_field_set.AddField(
                name: SINGLE_FILE_DOCUMENT,
                static_value_default: "true",
                default_to_static_value: true,
                field_types: BOOLEAN_FIELD_TYPES,
                selected_type: BOOLEAN_FIELD_TYPE,
                system_max_length: 0,
                user_max_length_default: 255,
                value_required_default: ValueRequiredTypes.Always);

            // Add our subobject fieldset and create its template
            var sub_object_field_set = upload_field_set.AddFieldSet(
                name: SUB_OBJECTS,
                field_types: FIELD_TYPES,
                allow_arbitrary_field_name_entry: true,
                value_required_default: ValueRequiredTypes.Never);

            // The template fixes the two fields every sub object instance must carry; users add
            // further instances from it under the Sub Objects set.
            var sub_object_template = sub_object_field_set.Templates.AddFieldSet(
                name: SUB_OBJECT_TEMPLATE,
                field_types: FIELD_TYPES,
                allow_arbitrary_field_name_entry: true,
                value_required_default: ValueRequiredTypes.Never);

            // Empty default means TryGetIdFromDescriptor fails for an instance whose Object Type
            // was never filled in, and CreateSubObjects then fails the whole sub object step.
            sub_object_template.AddField(
                name: OBJECT_TYPE,
                static_value_default: "",
                default_to_static_value: true,
                field_types: STRING_INTEGER_FIELD_TYPES,
                selected_type: STRING_FIELD_TYPE,
                system_max_length: 0,
                user_max_length_default: 0,
                value_required_default: ValueRequiredTypes.Always);

            // Empty default again forces a real class ID per instance; the class ID is also what
            // the sub object's property values are built from.
            sub_object_template.AddField(
                name: CLASS,
                static_value_default: "",
                default_to_static_value: true,
                field_types: STRING_INTEGER_FIELD_TYPES,
                selected_type: STRING_FIELD_TYPE, 
                system_max_length: 0,
                user_max_length_default: 0,
                value_required_default: ValueRequiredTypes.Always);

            // Field definitions need no server call, so success is returned unconditionally.
            return new ActionResult();
        }

        /// <summary>
        /// Reads the class ID from the field set being edited, loads that class and all property
        /// definitions, and adds one custom field per associated property not yet mapped, choosing
        /// offered types from the property's data type.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            try
            {
                // The Sub Objects container directly under the root has no Class field of its own,
                // so discovery is refused there; instances beneath it have other names and pass
                // this check.
                if (current_field_set.Name == SUB_OBJECTS && current_field_set.Parent == current_field_set.Root)
                {
                    context.Logger.LogInformation("GetCustomUploadFieldsAsync() is not supported in this field set");
                    return new ActionResult(StatusCodes.Fail, "Not supported");
                }

                // A non-success status from CreateClient is returned unchanged together with its
                // error message.
                var status_code = _connector.CreateClient(context, connection_settings, out var client, out var error_message);
                if (status_code != StatusCodes.Success)
                    return new ActionResult(status_code, error_message);

                // The using declaration disposes the client when the method exits, including
                // through the catch block below.
                using var client_dispose = client;

                context.Logger.LogInformation("Getting Custom Fields");
                // Example: "12 - Invoice" yields class 12; an empty value or one whose part before
                // " - " is not a number fails here before any further server call.
                if (!TryGetIdFromDescriptor(current_field_set.BuiltinFields[CLASS].Value, out var class_id))
                {
                    context.Logger.LogWarning("A valid Class ID is required");
                    return new ActionResult(StatusCodes.Fail, "A valid Class ID is required");
                }
                var class_ = client.GetObjectClassById(class_id);
                // Associated property entries carry only a property definition ID, so the full
                // definitions are fetched once and matched by ID for each entry.
                var property_definitions = client.GetPropertyDefinitions();

                // Gives us dependent properties
                context.Logger.LogInformation("Enumerating class associated properties");
                foreach (var associated_property_def in class_.AssociatedPropertyDefs)
                {
                    // A missing definition is logged and skipped rather than failing discovery, so
                    // the remaining properties are still offered.
                    var property_def = property_definitions.FirstOrDefault(p => p.ID == associated_property_def.PropertyDef);
                    if (property_def == null)
                    {
                        context.Logger.LogWarning($"Could not find property definition: Id={associated_property_def.PropertyDef}");
                        continue;
                    }

                    context.Logger.LogInformation($"Property: {property_def.Name} DataType: {property_def.DataType}");

                    string[] available_field_types = null;
                    // Maps the server data type to the field types offered; Integer and Integer64
                    // share one list, and any unlisted data type falls back to the full list,
                    // whose first entry is String.
                    switch (property_def.DataType)
                    {
                        case MFDataType.Text:
                            available_field_types = STRING_FIELD_TYPES;
                            break;
                        case MFDataType.Lookup:
                            available_field_types = LOOKUP_FIELD_TYPES;
                            break;
                        case MFDataType.MultiSelectLookup:
                            available_field_types = MULTI_SELECT_LOOKUP_FIELD_TYPES;
                            break;
                        case MFDataType.Integer:
                        case MFDataType.Integer64:
                            available_field_types = INTEGER_FIELD_TYPES;
                            break;
                        case MFDataType.Floating:
                            available_field_types = FLOAT_FIELD_TYPES;
                            break;
                        case MFDataType.Boolean:
                            available_field_types = BOOLEAN_FIELD_TYPES;
                            break;
                        case MFDataType.Date:
                            available_field_types = DATE_FIELD_TYPES;
                            break;

                        default:
                            available_field_types = FIELD_TYPES;
                            break;
                    }

                    // Check we don't already have this field mapped
                    if (custom_fields.Contains(property_def.Name))
                        continue;

                    // A property the class marks as required becomes required only at upload time
                    // (OnUpload), never at configuration time.
                    var required = associated_property_def.Required ? ValueRequiredTypes.OnUpload : ValueRequiredTypes.Never;
                    // Every mapping array is non-empty, so index 0 always exists; e.g. a Floating
                    // property gets "Float" selected.
                    var default_type = available_field_types[0];

                    custom_fields.AddField(
                        name: property_def.Name,
                        static_value_default: "",
                        default_to_static_value: true,
                        field_types: available_field_types,
                        selected_type: default_type,
                        system_max_length: 0,
                        user_max_length_default: 0,
                        value_required_default: required);
                }

                return new ActionResult();
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log while only the message is returned to
                // the caller as a failure.
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Fail, "GetCustomUploadFieldsAsync Ex: " + ex.Message);
            }
        }

        #endregion

        #region Upload

        /// <summary>
        /// Creates one client for the whole upload and delegates to the new-document or revision
        /// path; exceptions from either path that escape their own handling are turned into a
        /// failure result here.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                var status_code = _connector.CreateClient(context, connection_settings, out var client, out var error_message);
                if (status_code != StatusCodes.Success)
                    return new ActionResult(status_code, error_message);

                using var client_dispose = client;

                // Only null or empty counts as absent; whitespace or text goes to the revision
                // path and fails its integer parse there.
                if (!string.IsNullOrEmpty(upload_field_set.BuiltinFields[PARENT_DOCUMENT].Value))
                    return UploadDocumentRevision(context, client, upload_field_set, document_path, document_references);
                
                return UploadNewDocument(context.Logger, client, upload_field_set, document_path, document_references);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Fail, "UploadDocumentAsync Ex: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the values sent with an object in a fixed order: the class lookup first, the
        /// single-file flag if requested, then one typed value per non-empty mapped field whose
        /// name matches a property definition. Conversion exceptions are not caught here and reach
        /// the caller's handler.
        /// </summary>
        static List<PropertyValue> GetPropertyValuesList(ILogger logger, ClientWrapper client, IEnumerable<PropertyDef> property_definitions, int class_id, bool single_file_document, IFieldsView<ITargetField> property_fields)
        {
            var property_value_list = new List<PropertyValue>();

            // Set class for this document
            var value = new PropertyValue
            {
                // Specified class always for new or revision
                PropertyDef = (int)MFBuiltInPropertyDef.MFBuiltInPropertyDefClass,
                TypedValue = new TypedValue
                {
                    DataType = MFDataType.Lookup,
                    Lookup = new Lookup
                    {
                        Item = Convert.ToInt32(class_id),
                        Version = -1
                    }
                }
            };
            // The class entry is always present, so even an upload with no mapped custom fields
            // sends at least one property value.
            property_value_list.Add(value);

            // Single file document
            if (single_file_document)
            {
                // Added only when the flag is true; false adds no single-file entry at all rather
                // than an explicit false value.
                var value3 = new PropertyValue
                {
                    PropertyDef = (int)MFBuiltInPropertyDef.MFBuiltInPropertyDefSingleFile,
                    TypedValue = new TypedValue
                    {
                        DataType = MFDataType.Boolean,
                        Value = single_file_document
                    }
                };

                property_value_list.Add(value3);
            }

            foreach (var target_field in property_fields)
            {
                // Ignored fields and empty values are skipped, so an empty mapped value never
                // sends a blank property.
                if (target_field.IsIgnored || string.IsNullOrEmpty(target_field.Value))
                    continue;

                // This exact, case-sensitive name is sent as the builtin name-or-title property
                // without searching the property definitions; any other spelling goes through the
                // search below.
                if (target_field.Name == "Name or title")
                {
                    var pv = new PropertyValue()
                    {
                        PropertyDef = (int)MFBuiltInPropertyDef.MFBuiltInPropertyDefNameOrTitle,
                        TypedValue = new TypedValue()
                        {
                            DataType = MFDataType.Text,
                            Value = target_field.Value
                        }
                    };
                    property_value_list.Add(pv);
                    continue;
                }

                logger.LogInformation("Adding custom field: " + target_field.Name);

                var field_found = false;
                // Matching is case-insensitive under the current culture; the first matching
                // definition is used and the inner loop breaks, so a later definition with the
                // same name is never reached.
                foreach (var property_definition in property_definitions)
                {
                    if (!string.Equals(target_field.Name, property_definition.Name, StringComparison.CurrentCultureIgnoreCase))
                        continue;

                    logger.LogInformation($"ID: {property_definition.ID.ToString()} | Name: {property_definition.Name} | DataType: {property_definition.DataType.ToString()}");

                    var property_value = new PropertyValue()
                    {
                        PropertyDef = property_definition.ID
                    };

                    var target_value = target_field.Value;
                    switch (property_definition.DataType)
                    {
                        case MFDataType.Boolean:
                            // How unrecognised text converts is decided inside StringConverter,
                            // not here.
                            bool bool_value = StringConverter.ConvertToBoolean(target_value);
                            logger.LogInformation($"Setting boolean field Value: {bool_value}");
                            property_value.TypedValue = new TypedValue()
                            {
                                DataType = MFDataType.Boolean,
                                Value = bool_value
                            };
                            break;

                        case MFDataType.Floating:
                            // Parsing uses the current culture's number format, so "1,5" and "1.5"
                            // parse differently by locale; a value that does not parse only logs a
                            // warning instead of failing the upload.
                            if (double.TryParse(target_value, out var double_value))
                            {
                                logger.LogInformation($"Setting float field Value: {double_value}");
                                property_value.TypedValue = new TypedValue()
                                {
                                    DataType = MFDataType.Floating,
                                    Value = double_value
                                };
                            }
                            else
                            {
                                logger.LogWarning($"Couldn't parse float field Value: {target_value}");
                            }
                            break;

                        case MFDataType.Integer:
                            // Convert.ToInt32 throws on non-numeric text or on values outside the
                            // int range, e.g. "3000000000", and that exception fails the whole
                            // upload via the caller's catch.
                            int integer_value = Convert.ToInt32(target_value);
                            logger.LogInformation($"Setting integer field Value: {integer_value}");
                            property_value.TypedValue = new TypedValue()
                            {
                                DataType = MFDataType.Integer,
                                Value = integer_value
                            };
                            break;

                        case MFDataType.Integer64:
                            // Same conversion for 64-bit properties, so "3000000000" succeeds here
                            // where the Integer branch would throw.
                            long integer64_value = Convert.ToInt64(target_value);
                            logger.LogInformation($"Setting integer field Value: {integer64_value}");
                            property_value.TypedValue = new TypedValue()
                            {
                                DataType = MFDataType.Integer64,
                                Value = integer64_value
                            };
                            break;

                        case MFDataType.Date:
                            // The parsed date is sent as a year-month-day string with no time
                            // part, whatever format the source value used.
                            var formatted_value = StringConverter.ConvertToDate(target_value).ToString("yyyy-MM-dd");
                            logger.LogInformation($"Setting date field Value: {formatted_value}");
                            property_value.TypedValue = new TypedValue()
                            {
                                DataType = MFDataType.Date,
                                Value = formatted_value
                            };
                            break;

                        case MFDataType.Lookup:
                            // When the user chose lookup by display value, the text is resolved
                            // against the property's value list by name; an unknown name throws
                            // and aborts the upload.
                            if (target_field.SelectedType == LOOKUP_BY_DISPLAY_VALUE_FIELD_TYPE)
                            {
                                var item = FindPropertyLookupItemByDisplayValue(logger, client, property_definition, target_value);

                                logger.LogInformation("Setting lookup item = {ItemId}", item.Item);
                                property_value.TypedValue = new TypedValue()
                                {
                                    DataType = MFDataType.Lookup,
                                    Lookup = item
                                };
                            }
                            else
                            {
                                // Otherwise the text is taken as the value list item's numeric ID
                                // via StringConverter.
                                logger.LogInformation("Setting lookup field value = " + target_value);
                                property_value.TypedValue = new TypedValue()
                                {
                                    DataType = MFDataType.Lookup,
                                    Lookup = new Lookup()
                                    {
                                        Item = StringConverter.ConvertToInteger(target_value),
                                        Version = -1
                                    }
                                };
                            }
                            break;

                        case MFDataType.MultiSelectLookup:
                            if (target_field.SelectedType == MULTI_SELECT_LOOKUP_BY_DISPLAY_VALUE_FIELD_TYPE)
                            {
                                // Example: "Red || Blue||" splits on "||", drops the empty tail
                                // and trims each part, giving ["Red", "Blue"]; every name must
                                // resolve or the helper throws.
                                var display_values = target_value.Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()).ToArray();
                                var lookups = FindPropertyMultiLookupItemsByDisplayValue(logger, client, property_definition, display_values);

                                logger.LogInformation("Setting lookup items = {ItemIds}", string.Join(",", lookups.Select(x => x.Item)));
                                property_value.TypedValue = new TypedValue()
                                {
                                    DataType = MFDataType.MultiSelectLookup,
                                    Lookups = lookups
                                };
                            }
                            else
                            {
                                // Example: "4||7" becomes lookups for items 4 and 7, each
                                // converted with StringConverter.ConvertToInteger.
                                var values = target_value.Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim());
                                logger.LogInformation("Setting lookup field Value: " + string.Join(",", values));
                                property_value.TypedValue = new TypedValue()
                                {
                                    DataType = MFDataType.MultiSelectLookup,
                                    Lookups = values.Select(v =>
                                    {
                                        return new Lookup()
                                        {
                                            Item = StringConverter.ConvertToInteger(v),
                                            Version = -1
                                        };
                                    }).ToArray()
                                };
                            }
                            break;

                        default:
                            // Text and any data type without its own case are sent as plain text
                            // with the mapped value unchanged.
                            logger.LogInformation("Setting text field Value: " + target_value);
                            property_value.TypedValue = new TypedValue()
                            {
                                DataType = MFDataType.Text,
                                Value = target_value
                            };
                            break;
                    }

                    // Adding and breaking here ends the definition search after the first match;
                    // field_found then suppresses the warning below.
                    property_value_list.Add(property_value);
                    field_found = true;
                    break;
                }

                // A mapped field with no matching definition only logs a warning; the upload
                // continues without that value.
                if (!field_found)
                {
                    logger.LogWarning($"Class does not support the property: {target_field.Name}");
                }
            }

            return property_value_list;
        }

        /// <summary>
        /// Fetches the items of the property's value list, passing 1000 as the client's second
        /// argument, and returns the first item whose name matches case-insensitively under the
        /// current culture; no match throws with the property and value list IDs in the message.
        /// </summary>
        static Lookup FindPropertyLookupItemByDisplayValue(ILogger logger, ClientWrapper client, PropertyDef property, string display_value)
        {
            logger.LogInformation("Fetching value list items for property '{Name}' (ValueList={ValueListId})", property.Name, property.ValueList);

            var items = client.GetValueListItems(property.ValueList, 1000);

            logger.LogDebug("Finding lookup item with display value '{DisplayValue}'", display_value);

            var item = items.FirstOrDefault(x => string.Equals(x.Name, display_value, StringComparison.CurrentCultureIgnoreCase))
                ?? throw new Exception($"Could not find lookup item with name '{display_value}'. PropertyName={property.Name}, ValueList={property.ValueList}");

            logger.LogDebug("Found lookup item. Id={Id}", item.ID);

            return new Lookup()
            {
                Item = item.ID,
                Version = -1
            };
        }

        /// <summary>
        /// Fetches the value list once and resolves each name in input order, so duplicates in the
        /// input give duplicate lookups and an empty input gives an empty array. A single
        /// unresolved name throws, so no partial list is ever returned.
        /// </summary>
        static Lookup[] FindPropertyMultiLookupItemsByDisplayValue(ILogger logger, ClientWrapper client, PropertyDef property, IReadOnlyList<string> display_values)
        {
            logger.LogInformation("Fetching value list items for property '{Name}' (ValueList={ValueListId})", property.Name, property.ValueList);

            var values = client.GetValueListItems(property.ValueList, 1000);
            var lookups = new List<Lookup>();

            foreach (var display_value in display_values)
            {
                logger.LogDebug("Finding lookup item with display value '{DisplayValue}'", display_value);

                var item = values.FirstOrDefault(x => string.Equals(x.Name, display_value, StringComparison.CurrentCultureIgnoreCase))
                    ?? throw new Exception($"Could not find multi lookup item with name '{display_value}'. PropertyName={property.Name}, ValueList={property.ValueList}");

                logger.LogDebug("Found lookup item. Id={Id}", item.ID);
                lookups.Add(new Lookup() { Item = item.ID, Version = -1 });
            }

            return lookups.ToArray();
        }

        /// <summary>
        /// Creates one object per non-ignored, template-derived sub object field set and links each
        /// to the parent through the owner property of the parent's object type. Both early failure
        /// returns and exceptions leave destroy_on_fail set, so the finally block removes every
        /// object created so far.
        /// </summary>
        static ActionResult CreateSubObjects(ILogger logger, ClientWrapper client, ObjectVersion parent, IEnumerable<IFieldSet> sub_object_field_sets)
        {
            // If creation fails, log the error, try to destroy anything that was already created, and return a fail status
            var destroy_on_fail = true;

            // Tracks each created object so the finally block can destroy exactly those on
            // failure.
            var created_objects = new List<ObjectVersion>();

            try
            {
                // Fetched once and reused both to validate each sub object's type and to find the
                // parent's type.
                var object_types = client.GetObjectTypes();
                foreach (var sub_object_field_set in sub_object_field_sets)
                {
                    if (sub_object_field_set.IsIgnored)
                    {
                        logger.LogDebug("Skipping ignored field set: Name='" + sub_object_field_set.Name + "'");
                        continue;
                    }

                    // A set not built from the template is skipped with a warning instead of
                    // failing the step, so other sub objects are still created.
                    if (sub_object_field_set.Definition.TemplateName != SUB_OBJECT_TEMPLATE)
                    {
                        logger.LogWarning($"Skipping incorrectly configured field set, must be derrived from template '{SUB_OBJECT_TEMPLATE}': Name='{sub_object_field_set.Name}'");
                        continue;
                    }

                    logger.LogInformation("Processing sub object field set '" + sub_object_field_set.Name + "'");

                    // Unlike the main upload path, these values are read through Fields on the
                    // instance; an invalid descriptor here fails the whole step and triggers
                    // cleanup.
                    if (!TryGetIdFromDescriptor(sub_object_field_set.Fields[OBJECT_TYPE].Value, out var object_type_id))
                    {
                        logger.LogWarning("A valid Object Type ID is required for sub object: FieldSetName='" + sub_object_field_set.Name + "'");
                        return new ActionResult(StatusCodes.Fail, "A valid Object Type ID is required for sub object: FieldSetName='" + sub_object_field_set.Name + "'");
                    }

                    if (!TryGetIdFromDescriptor(sub_object_field_set.Fields[CLASS].Value, out var class_id))
                    {
                        logger.LogWarning("A valid Class ID is required for sub object: FieldSetName='" + sub_object_field_set.Name + "'");
                        return new ActionResult(StatusCodes.Fail, "A valid Class ID is required for sub object: FieldSetName= '" + sub_object_field_set.Name + "'");
                    }

                    // The type is checked against the fetched list before anything is created for
                    // this instance.
                    if (object_types.FirstOrDefault(type => type.ID == object_type_id) == null)
                    {
                        logger.LogWarning($"Could not find object type: ObjectTypeId={object_type_id}, FieldSetName='{sub_object_field_set.Name}'");
                        return new ActionResult(StatusCodes.Fail, $"Could not find object type: ObjectTypeId={object_type_id}, FieldSetName='{sub_object_field_set.Name}'");
                    }

                    var class_ = client.GetObjectClassById(class_id);

                    var property_definitions = client.GetPropertyDefinitions();
                    // The single-file flag is always false for sub objects, so only the class and
                    // the instance's mapped custom fields are sent.
                    var property_values = GetPropertyValuesList(logger, client, property_definitions, class_id, false, sub_object_field_set.CustomFields);

                    // The owner link is chosen from the parent's object type, not from the sub
                    // object's own type.
                    var object_type = object_types.FirstOrDefault(type => type.ID == parent.ObjVer.Type);
                    if (object_type == null)
                    {
                        logger.LogWarning($"Could not find parent object type: ObjectTypeId={parent.ObjVer.Type}, FieldSetName='{sub_object_field_set.Name}'");
                        return new ActionResult(StatusCodes.Fail, $"Could not find parent object type: ObjectTypeId={parent.ObjVer.Type}, FieldSetName='{sub_object_field_set.Name}'");
                    }

                    // Only a positive owner property definition adds the link; with zero the sub
                    // object is created with no reference to the parent.
                    if (object_type.OwnerPropertyDef > 0)
                    {
                        logger.LogInformation($"Linking sub object to parent: OwnerPropertyDef={object_type.OwnerPropertyDef}, Value={parent.ObjVer.ID}");
                        var property_value = new PropertyValue()
                        {
                            PropertyDef = object_type.OwnerPropertyDef,
                            TypedValue = new TypedValue()
                            {
                                DataType = MFDataType.Lookup,
                                Lookup = new Lookup()
                                {
                                    Item = parent.ObjVer.ID,
                                    Version = -1
                                }
                            }
                        };

                        property_values.Add(property_value);
                    }

                    var object_creation_info = new ObjectCreationInfo()
                    {
                        PropertyValues = property_values.ToArray()
                    };

                    // Each created object is recorded right away, so a failure on a later instance
                    // can still remove it.
                    var created_object = client.CreateObject(object_type_id, object_creation_info);

                    created_objects.Add(created_object);
                }

                // Reached only after every field set has been handled, which switches off the
                // cleanup in finally.
                destroy_on_fail = false;

                return new ActionResult();
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Fail, "Create sub object failed - " + ex.Message);
            }
            finally
            {
                // Each destroy call has its own try, so one failure is logged and the remaining
                // objects are still attempted.
                if (destroy_on_fail)
                {
                    logger.LogWarning("Destroying created sub objects");
                    foreach (var created_object in created_objects)
                    {
                        try
                        {
                            client.DestroyObject(created_object.ObjVer.Type, created_object.ObjVer.ID);
                        }
                        catch (Exception ex)
                        {
                            logger.LogWarning(ex, ex.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads flags and IDs from the field set, builds the property values, optionally attaches
        /// the file as a temporary upload, creates the object, records its references and then
        /// creates any sub objects.
        /// </summary>
        static ActionResult UploadNewDocument(ILogger logger, ClientWrapper client, IFieldSet upload_field_set, string document_path, IDocumentReferenceCollection document_references)
        {
            // Both flags are converted by StringConverter from their text values, e.g. the default
            // "true" from GetBuiltinUploadFieldsAsync.
            var create_document = StringConverter.ConvertToBoolean(upload_field_set.Fields[CREATE_DOCUMENT].Value);
            var single_file_document = StringConverter.ConvertToBoolean(upload_field_set.Fields[SINGLE_FILE_DOCUMENT].Value);

            // With the default descriptor "0 - Document" this yields object type 0.
            if (!TryGetIdFromDescriptor(upload_field_set.BuiltinFields[OBJECT_TYPE].Value, out var object_type_id))
            {
                logger.LogWarning("A valid Object Type ID is required");
                return new ActionResult(StatusCodes.Fail, "A valid Object Type ID is required");
            }

            if (!TryGetIdFromDescriptor(upload_field_set.BuiltinFields[CLASS].Value, out var class_id))
            {
                logger.LogWarning("A valid Class ID is required");
                return new ActionResult(StatusCodes.Fail, "A valid Class ID is required");
            }

            var class_ = client.GetObjectClassById(class_id);
            var property_definitions = client.GetPropertyDefinitions();
            var property_values = GetPropertyValuesList(logger, client, property_definitions, class_id, single_file_document, upload_field_set.CustomFields);
                
            var object_creation_info = new ObjectCreationInfo()
            {
                PropertyValues = property_values.ToArray()
            };

            // The using declaration sits inside this block, so the file stream closes right after
            // the temporary upload and before CreateObject runs.
            if (create_document)
            {
                logger.LogInformation("Opening file '" + document_path + "' for read");
                // Upload temporary file and add it to the object creation info
                using var stream = File.OpenRead(document_path);
                var upload_info = client.UploadTemporaryFile(stream, null);
                object_creation_info.Files = new UploadInfo[] { upload_info };
            }

            // The object's ID and version come from the returned ObjVer and are recorded as
            // references below.
            var created_object = client.CreateObject(object_type_id, object_creation_info);
            var created_object_id = created_object.ObjVer.ID.ToString();
            var created_object_version = created_object.ObjVer.Version.ToString();

            // The same string is used for display, internal and barcode values; only the object ID
            // is a View reference, the rest are Metadata.
            document_references.Add(
                reference_name: "ObjectId",
                display_name: "Document ID",
                display_value: created_object_id,
                internal_value: created_object_id,
                barcode_value: created_object_id,
                reference_type: DocumentReferenceTypes.View);

            document_references.Add(
                reference_name: "ObjectTypeId",
                display_name: "Object Type ID",
                display_value: object_type_id.ToString(),
                internal_value: object_type_id.ToString(),
                barcode_value: object_type_id.ToString(),
                reference_type: DocumentReferenceTypes.Metadata);

            document_references.Add(
                reference_name: "Version",
                display_name: "Version",
                display_value: created_object_version,
                internal_value: created_object_version,
                barcode_value: created_object_version,
                reference_type: DocumentReferenceTypes.Metadata);

            // Sub objects are processed only when the whole Sub Objects container is not ignored;
            // its child field sets are passed on as they are.
            if (!upload_field_set.FieldSets[SUB_OBJECTS].IsIgnored)
            {
                logger.LogInformation("Creating sub objects");
                var create_sub_objects_result = CreateSubObjects(logger, client, created_object, upload_field_set.FieldSets[SUB_OBJECTS].FieldSets);
                // On sub object failure the new document is destroyed on a best-effort basis, and
                // the sub object error is returned even if that destroy also fails.
                if (create_sub_objects_result.Status != StatusCodes.Success)
                {
                    try
                    {
                        logger.LogWarning("Creating sub objects failed, attempting to destroy document");
                        client.DestroyObject(created_object.ObjVer.Type, created_object.ObjVer.ID);
                    }
                    catch (Exception ex)
                    {
                        logger.LogWarning(ex, ex.ToString());
                    }

                    return create_sub_objects_result;
                }
            }

            return new ActionResult();
        }

        /// <summary>
        /// Replaces the first file of an existing object: checks it out (or reuses this user's own
        /// checkout), uploads the new content, checks it in and records ID, type, version and file
        /// ID references.
        /// </summary>
        static ActionResult UploadDocumentRevision(IContext context, ClientWrapper client, IFieldSet upload_field_set, string document_path, IDocumentReferenceCollection document_references)
        {
            var parent_document = upload_field_set.BuiltinFields[PARENT_DOCUMENT].Value;
            // The parent must be a plain integer: "42" works, while a descriptor such as "42 -
            // Report" fails here.
            if (!int.TryParse(parent_document, out var objid))
            {
                context.Logger.LogWarning($"Parent Document is not a valid number: Value={parent_document}");
                return new ActionResult(StatusCodes.Fail, $"Parent Document is not a valid number: Value={parent_document}");
            }

            if (!TryGetIdFromDescriptor(upload_field_set.BuiltinFields[OBJECT_TYPE].Value, out var object_type_id))
            {
                context.Logger.LogWarning("A valid Object Type ID is required");
                return new ActionResult(StatusCodes.Fail, "A valid Object Type ID is required");
            }

            if (!TryGetIdFromDescriptor(upload_field_set.BuiltinFields[CLASS].Value, out var class_id))
            {
                context.Logger.LogWarning("A valid Class ID is required");
                return new ActionResult(StatusCodes.Fail, "A valid Class ID is required");
            }

            ObjectVersion object_version;
            ObjectFile file;

            // Check-out the most recent version for us, reusing checkout if haven't checked-in before
            try
            {
                // Reuses an existing checkout by this user, fails if another user holds it, and
                // otherwise checks out the latest version.
                object_version = client.GetLatestVersion(object_type_id, objid);
                if (object_version.ObjectCheckedOutToThisUser)
                {
                    context.Logger.LogInformation($"Document is checked out to current user, getting object info: Id={objid}");
                    context.Logger.LogInformation($"Version = {object_version.ObjVer.Version}");
                }
                else
                {
                    if (object_version.ObjectCheckedOut)
                    {
                        context.Logger.LogWarning($"Parent document is checked out to another user");
                        return new ActionResult(StatusCodes.Fail, $"Parent document is checked out to another user");
                    }

                    object_version = client.CheckOutLatest(object_type_id, objid);
                    context.Logger.LogInformation($"Version = {object_version.ObjVer.Version}");
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Fail, "Check-out document error - " + ex.Message);
            }

            // Only the first file of the object is replaced; any other files keep their content.
            file = object_version.Files[0];

            try
            {
                context.Logger.LogInformation("Opening file '" + document_path + "' for read");
                using var stream = File.OpenRead(document_path);
                // Example: "scan.PDF" gives "PDF", which equals a stored extension "pdf" under the
                // case-insensitive comparison, so content is uploaded in place.
                var extension = Path.GetExtension(document_path).Substring(1);
                if (string.Equals(file.Extension, extension, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Update the current file
                    object_version = client.UploadFileContentLatest(object_type_id, objid, file.ID, stream);
                }
                else
                {
                    // Upload temporary file and change file extension to match
                    var upload_info = client.UploadTemporaryFile(stream, object_version.Title);
                    // Uploads the stream as a temporary file under the object's title, then points
                    // the existing file ID at it, keeping the new file's extension.
                    object_version = client.UpdateFileInfoLatest(object_type_id, objid, file.ID, upload_info);
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Fail, "Upload file error - " + ex.Message);
            }

            try
            {
                // An earlier failure returns before this point with the object still checked out;
                // on a later attempt the reuse branch above picks up that checkout.
                object_version = client.CheckInLatest(object_type_id, objid);
                context.Logger.LogInformation($"Version = {object_version.ObjVer.Version}");
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Fail, "Check-in document error - " + ex.Message);
            }

            // The version recorded comes from the check-in result, so it reflects the version
            // after check-in.
            var updated_object_id = objid.ToString();
            var updated_object_version = object_version.ObjVer.Version.ToString();

            document_references.Add(
                reference_name: "ObjectId",
                display_name: "Document ID",
                display_value: updated_object_id,
                internal_value: updated_object_id,
                barcode_value: updated_object_id,
                reference_type: DocumentReferenceTypes.View);

            document_references.Add(
               reference_name: "ObjectTypeId",
               display_name: "Object Type ID",
               display_value: object_type_id.ToString(),
               internal_value: object_type_id.ToString(),
               barcode_value: object_type_id.ToString(),
               reference_type: DocumentReferenceTypes.Metadata);

            document_references.Add(
                reference_name: "Version",
                display_name: "Version",
                display_value: updated_object_version,
                internal_value: updated_object_version,
                barcode_value: updated_object_version,
                reference_type: DocumentReferenceTypes.Metadata);

            // Unlike the new-document path, the replaced file's ID is recorded as well.
            document_references.Add(
                reference_name: "FileId",
                display_name: "File ID",
                display_value: file.ID.ToString(),
                internal_value: file.ID.ToString(),
                barcode_value: file.ID.ToString(),
                reference_type: DocumentReferenceTypes.Metadata);

            return new ActionResult();
        }

        /// <summary>
        /// Declares no upload settings and reports success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Splits at the first " - " and parses the part before it: "12 - Some - Name" gives 12,
        /// "12" gives 12, while "Doc - 12", "12 -Name", an empty string or null fail. On failure id
        /// is set to 0.
        /// </summary>
        static bool TryGetIdFromDescriptor(string descriptor, out int id)
        {
            var value = descriptor?.Split(new[] { " - " }, 2, StringSplitOptions.None).FirstOrDefault();
            if (!string.IsNullOrEmpty(value) && int.TryParse(value, out id))
                return true;
            id = 0;
            return false;
        }
    }
}
