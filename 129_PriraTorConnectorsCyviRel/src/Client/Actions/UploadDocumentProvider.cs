/*
 * Implements the upload side of a document connector. It declares the upload fields a user maps,
 * fills pick lists and per-class property fields from the server, and creates or revises objects
 * there. UploadDocument opens a client from the connector and branches on Parent Document: an
 * empty value creates a new object (and optional sub objects), while any other value adds the file
 * to that existing document through check-out, upload and check-in. Object Type and Class are
 * carried as "ID - Name" descriptors, built by the browse lists and parsed back by
 * TryGetIdFromDescriptor. Mapped field values become typed property values in
 * GetPropertyValuesList, which both new objects and sub objects use.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using CyviRel.WebApi.Models;
using PriraTor.Connectors.CyviRel.Lib;
using static PriraTor.Connectors.Sdk.Client.ActionResult;

namespace PriraTor.Connectors.CyviRel.Client.Actions
{
    /// <summary>
    /// Holds no state besides the connector reference. Each public operation that talks to the
    /// server creates its own client through the connector and disposes it before returning.
    /// </summary>
    internal class UploadDocumentProvider : IUploadDocument
    {
        /// <summary>
        /// Names of the built-in upload fields. The same strings are the keys used to read the
        /// fields back during upload, so changing one here changes both the declaration and every
        /// lookup.
        /// </summary>
        private const string OBJECT_TYPE = "Object Type";
        private const string CLASS = "Class";
        private const string CREATE_DOCUMENT = "Create Document";
        private const string PARENT_DOCUMENT = "Parent Document";
        private const string SINGLE_FILE_DOCUMENT = "Single File Document";

        /// <summary>
        /// SUB_OBJECTS names the container field set, and SUB_OBJECT_TEMPLATE names the template
        /// its entries must be created from, which CreateSubObjects checks before processing an
        /// entry.
        /// </summary>
        private const string SUB_OBJECTS = "Sub Objects";
        private const string SUB_OBJECT_TEMPLATE = "Sub Object";

        /// <summary>
        /// Field type names offered to the user. A custom field's selected type is compared with
        /// the two display-value lookup names to decide whether a lookup is resolved by name or by
        /// numeric ID.
        /// </summary>
        private const string STRING_FIELD_TYPE = "String";
        private const string INTEGER_FIELD_TYPE = "Integer";
        private const string BOOLEAN_FIELD_TYPE = "Boolean";
        private const string CURRENCY_FIELD_TYPE = "Currency";
        private const string FLOAT_FIELD_TYPE = "Float";
        private const string DATE_FIELD_TYPE = "Date";
        private const string DECIMAL_FIELD_TYPE = "Decimal";
        private const string LOOKUP_FIELD_TYPE = "Lookup";
        private const string LOOKUP_BY_DISPLAY_VALUE_FIELD_TYPE = "Lookup By Display Value";
        private const string MULTI_SELECT_LOOKUP_FIELD_TYPE = "Multi Select Lookup";
        private const string MULTI_SELECT_LOOKUP_BY_DISPLAY_VALUE_FIELD_TYPE = "Multi Select Lookup By Display Value";

        /// <summary>
        /// Defaults in the same "ID - Name" form the browse lists produce, so
        /// TryGetIdFromDescriptor reads them as IDs 0 and 1.
        /// </summary>
        private const string DEFAULT_OBJECT_TYPE = "0 - Document";
        private const string DEFAULT_OBJECT_CLASS = "1 - Other document";

        /// <summary>
        /// Per-data-type sets of allowed field types. GetCustomUploadFields gives one set to each
        /// property field, and the set's first entry becomes that field's default selected type.
        /// </summary>
        private readonly string[] BOOLEAN_FIELD_TYPES = { BOOLEAN_FIELD_TYPE };
        private readonly string[] DATE_FIELD_TYPES = { DATE_FIELD_TYPE };
        private readonly string[] INTEGER_FIELD_TYPES = { INTEGER_FIELD_TYPE };
        private readonly string[] FLOAT_FIELD_TYPES = { FLOAT_FIELD_TYPE };
        private readonly string[] LOOKUP_FIELD_TYPES = { LOOKUP_FIELD_TYPE, LOOKUP_BY_DISPLAY_VALUE_FIELD_TYPE };
        private readonly string[] MULTI_SELECT_LOOKUP_FIELD_TYPES = { MULTI_SELECT_LOOKUP_FIELD_TYPE, MULTI_SELECT_LOOKUP_BY_DISPLAY_VALUE_FIELD_TYPE };
        private readonly string[] STRING_FIELD_TYPES = { STRING_FIELD_TYPE };
        /// <summary>
        /// Object Type and Class accept either type, so a plain number such as "5" parses just as
        /// "5 - Name" does.
        /// </summary>
        private readonly string[] STRING_INTEGER_FIELD_TYPES = { STRING_FIELD_TYPE, INTEGER_FIELD_TYPE };

        /// <summary>
        /// All eleven field types. Used when a server data type has no narrower set, and as the
        /// types allowed inside the Sub Objects field sets.
        /// </summary>
        private readonly string[] FIELD_TYPES = {
            STRING_FIELD_TYPE,
            INTEGER_FIELD_TYPE,
            BOOLEAN_FIELD_TYPE,
            FLOAT_FIELD_TYPE,
            CURRENCY_FIELD_TYPE,
            DATE_FIELD_TYPE,
            DECIMAL_FIELD_TYPE,
            LOOKUP_FIELD_TYPE,
            LOOKUP_BY_DISPLAY_VALUE_FIELD_TYPE,
            MULTI_SELECT_LOOKUP_FIELD_TYPE,
            MULTI_SELECT_LOOKUP_BY_DISPLAY_VALUE_FIELD_TYPE
        };

        /// <summary>
        /// Used only to create a client per call; no client is kept between calls.
        /// </summary>
        private readonly Connector _connector;

        public UploadDocumentProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Adds no upload settings and always reports success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            return true;
        }

        /// <summary>
        /// Declares the fixed fields every upload has: Object Type, Class, Create Document, Parent
        /// Document, Single File Document, and the Sub Objects container with its Sub Object
        /// template. Per-class property fields are added separately by GetCustomUploadFields.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            // Arbitrary names are allowed so users can map properties by typing their names.
            // GetPropertyValuesList matches those names to property definitions at upload time.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;
            // Object Type and Class default to the descriptor strings and are always required.
            // Both accept String or Integer and start as String.
            upload_field_set.AddField(OBJECT_TYPE, DEFAULT_OBJECT_TYPE, true, STRING_INTEGER_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.AlwaysRequired, true);
            upload_field_set.AddField(CLASS, DEFAULT_OBJECT_CLASS, true, STRING_INTEGER_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.AlwaysRequired, true);
            // Create Document and Single File Document default to "true". At upload they are read
            // through StringConverter.ConvertToBoolean.
            upload_field_set.AddField(CREATE_DOCUMENT, "true", true, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 255, ValueRequiredTypes.AlwaysRequired, false);
            // Parent Document is optional. Whether it is empty decides, in UploadDocument, between
            // creating a new object and adding a revision.
            upload_field_set.AddField(PARENT_DOCUMENT, "", true, STRING_FIELD_TYPES, STRING_FIELD_TYPE, 0, 255, ValueRequiredTypes.Never, false);
            upload_field_set.AddField(SINGLE_FILE_DOCUMENT, "true", true, BOOLEAN_FIELD_TYPES, BOOLEAN_FIELD_TYPE, 0, 255, ValueRequiredTypes.AlwaysRequired, false);
            // Adds the Sub Objects container and registers the Sub Object template under it.
            // Entries the user creates from that template are the field sets CreateSubObjects
            // processes.
            var sub_object_template = upload_field_set.AddFieldSet(SUB_OBJECTS, FIELD_TYPES, true, ValueRequiredTypes.Never).Templates.AddFieldSet(SUB_OBJECT_TEMPLATE, FIELD_TYPES, true, ValueRequiredTypes.Never);
            // Template entries start with empty Object Type and Class. Each sub object therefore
            // needs both set, or CreateSubObjects fails the whole upload.
            sub_object_template.AddField(OBJECT_TYPE, "", true, STRING_INTEGER_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.AlwaysRequired, true);
            sub_object_template.AddField(CLASS, "", true, STRING_INTEGER_FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, ValueRequiredTypes.AlwaysRequired, true);
            return ActionResult.Success;
        }

        /// <summary>
        /// Shows a pick list for Object Type or Class and writes the chosen "ID - Name" text back
        /// through field_value. Class choices depend on the Object Type already set in the same
        /// field set.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                // CreateClient reports failure by returning false, and this method then returns
                // Error without adding its own message.
                if (!_connector.CreateClient(context, connection_settings, out ClientWrapper? client))
                {
                    return ActionResult.Error;
                }

                // The using block disposes the client on every path out of the switch, including
                // the returns from the list forms.
                using (client)
                {
                    switch (field_name)
                    {
                        case OBJECT_TYPE:
                            // An empty current value is replaced by the default so the list form
                            // opens with that item preselected.
                            if (string.IsNullOrEmpty(field_value))
                            {
                                field_value = DEFAULT_OBJECT_TYPE;
                            }

                            // Items are ordered by numeric ID and formatted as "ID - Name"; for
                            // example, type 3 named Project becomes "3 - Project".
                            // TryGetIdFromDescriptor later reads the 3 back from that text.
                            var object_types = client.GetObjectTypes().OrderBy(type => type.ID).Select((type) => $"{type.ID} - {type.Name}").ToList();

                            // The same variable is passed as the current choice and receives the
                            // chosen item. The form's result becomes this method's result.
                            return context.GetService<IFormTools>().ShowChooseFromListForm("Object Types", "Select an object type", object_types, field_value, out field_value, "", context.OwnerWindowHandle);

                        case CLASS:
                            if (string.IsNullOrEmpty(field_value))
                            {
                                field_value = DEFAULT_OBJECT_CLASS;
                            }

                            // Classes are listed per object type, so the Object Type field must
                            // already hold a parseable ID; for example, "0 - Document" gives 0.
                            if (!TryGetIdFromDescriptor(current_field_set.BuiltinFields[OBJECT_TYPE].Value, out int object_type_id))
                            {
                                context.Logger.LogWarning("A valid Object Type ID is required");
                                context.LogUserErrorMessage("A valid Object Type ID is required");
                                return ActionResult.Error;
                            }

                            // Only classes of the chosen object type are listed, in the same
                            // sorted "ID - Name" form.
                            var object_classes = client.GetObjectClasses(object_type_id).OrderBy(@class => @class.ID).Select((@class) => $"{@class.ID} - {@class.Name}").ToList();

                            return context.GetService<IFormTools>().ShowChooseFromListForm("Vault Classes", "Select a class", object_classes, field_value, out field_value, "", context.OwnerWindowHandle);
                    }
                }
                // Any other field name has no pick list and returns None.
                return ActionResult.None;
            }
            catch (Exception ex)
            {
                // Any server or form exception is logged in full, shown to the user by its message
                // only, and reported as Error.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Browse static field failed. Error=" + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Adds one custom field per property associated with the selected class, choosing allowed
        /// field types from each property's data type. Works for the root field set and for each
        /// sub object entry, each using its own Class field.
        /// </summary>
        public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
        {
            try
            {
                // The Sub Objects container itself has no Class field, so it is skipped. Its
                // template entries pass this check because their parent is the container, not the
                // root.
                if (current_field_set.Name == SUB_OBJECTS && current_field_set.Parent == current_field_set.Root)
                {
                    context.Logger.LogInformation("GetCustomUploadFields() is not supported in this field set");
                    return ActionResult.None;
                }

                // A client is needed to read the class and the property definitions from the
                // server.
                if (!_connector.CreateClient(context, connection_settings, out ClientWrapper? client))
                {
                    return ActionResult.Error;
                }

                using (client)
                {
                    context.Logger.LogInformation("Getting Custom Fields");

                    // The Class field of the field set being edited decides which properties
                    // appear. For the root set this is the document's class; for a sub object
                    // entry it is that entry's class.
                    if (!TryGetIdFromDescriptor(current_field_set.Fields[CLASS].Value, out int classId))
                    {
                        context.Logger.LogWarning("A valid Class ID is required");
                        context.LogUserErrorMessage("A valid Class ID is required");
                        return ActionResult.Error;
                    }

                    // The class supplies the IDs of its associated properties, and the full
                    // definition list supplies their names and data types, matched by ID below.
                    var extendedObjectClass = client.GetObjectClassById(classId);
                    var propertyDefinitions = client.GetPropertyDefinitions();

                    context.Logger.LogInformation("Enumerating class associated properties");
                    foreach (var associated_property_def in extendedObjectClass.AssociatedPropertyDefs)
                    {
                        // A class may reference an ID missing from the definition list. That
                        // property is skipped with a warning instead of failing the whole request.
                        var property_def = propertyDefinitions.FirstOrDefault(p => p.ID == associated_property_def.PropertyDef);
                        if (property_def == null)
                        {
                            context.Logger.LogWarning($"Could not find property definition: Id={associated_property_def.PropertyDef}");
                            continue;
                        }

                        context.Logger.LogInformation($"Property: {property_def.Name} DataType: {property_def.DataType}");

                        string[] type_array = null!;
                        // Maps the server data type to allowed field types. Time is offered as
                        // Integer, and any data type not listed here gets all eleven types.
                        switch (property_def.DataType)
                        {
                            case MFDataType.Text: type_array = STRING_FIELD_TYPES; break;
                            case MFDataType.Lookup: type_array = LOOKUP_FIELD_TYPES; break;
                            case MFDataType.MultiSelectLookup: type_array = MULTI_SELECT_LOOKUP_FIELD_TYPES; break;
                            case MFDataType.Integer:
                            case MFDataType.Time:
                                type_array = INTEGER_FIELD_TYPES; break;
                            case MFDataType.FloatingPoint: type_array = FLOAT_FIELD_TYPES; break;
                            case MFDataType.Boolean: type_array = BOOLEAN_FIELD_TYPES; break;
                            case MFDataType.Date: type_array = DATE_FIELD_TYPES; break;
                            default: type_array = FIELD_TYPES; break;
                        }

                        // Fields already present by name are left untouched, so repeated calls
                        // keep the user's settings and never add duplicates.
                        if (!custom_fields.Contains(property_def.Name))
                        {
                            // Class-required properties become Required fields, and all others
                            // become Never. The default type is the set's first entry, so a Lookup
                            // property defaults to "Lookup" rather than the display-value variant.
                            ValueRequiredTypes validation = associated_property_def.Required ? ValueRequiredTypes.Required : ValueRequiredTypes.Never;
                            custom_fields.AddField(property_def.Name, "", true, type_array, type_array[0], 0, 0, validation, property_def.BasedOnValueList);
                        }
                    }
                }
                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("GetCustomUploadFields Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Entry point for each document. It opens a client, routes to the new-object or revision
        /// path, and turns any exception into a logged user error with an Error result.
        /// </summary>
        public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out ClientWrapper? client))
                {
                    return ActionResult.Error;
                }

                using (client)
                {
                    // Any non-empty Parent Document value takes the revision path, even
                    // non-numeric text. UploadDocumentRevision then rejects a value that does not
                    // parse as an integer.
                    if (!string.IsNullOrEmpty(upload_field_set.BuiltinFields[PARENT_DOCUMENT].Value))
                    {
                        return UploadDocumentRevision(context, client, upload_field_set, document_path, document_references);
                    }
                    else
                    {
                        return UploadNewDocument(context, client, upload_field_set, document_path, document_references);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions not handled inside the two paths, such as conversion or lookup-name
                // failures, end here as Error.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("UploadDocument Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Builds the property values for one object. The class lookup always comes first, then the
        /// single-file flag when set, then one value per mapped field whose name matches a property
        /// definition. Ignored or empty fields are skipped, and unmatched names only log a warning.
        /// Exceptions from Convert.ToInt32 or the display-value searches propagate to the caller.
        /// </summary>
        private static List<PropertyValue> GetPropertyValuesList(ILogger logger, ClientWrapper client, IEnumerable<PropertyDef> property_definitions, int class_id, bool single_file_document, IFieldsView<ITargetField> property_fields)
        {
            var property_values = new List<PropertyValue>
            {
                new PropertyValue {
                    PropertyDef = 100, // 100 = Class Property
                    TypedValue = new TypedValue {
                        DataType = MFDataType.Lookup,
                        Lookup = new Lookup {
                            Item = Convert.ToInt32(class_id),
                            Version = -1,
                        }
                    }
                }
            };

            // The flag is added only when true; with false, no value for it is sent at all.
            if (single_file_document)
            {
                property_values.Add(new PropertyValue
                {
                    PropertyDef = 22, // 22 = Single File Document Property
                    TypedValue = new TypedValue
                    {
                        DataType = MFDataType.Boolean,
                        Value = single_file_document
                    }
                });
            }


            foreach (var property_value in property_fields)
            {
                // An empty value counts as not mapped, so a field cannot be used to send an empty
                // string.
                if (property_value.IsIgnored || string.IsNullOrEmpty(property_value.Value))
                {
                    continue;
                }
                else if (property_value.Name == "Name or title")
                {
                    // The "Name or title" field name is matched exactly, including case. Its value
                    // is sent as text without consulting the property definitions.
                    property_values.Add(new PropertyValue
                    {
                        PropertyDef = 0,
                        TypedValue = new TypedValue
                        {
                            DataType = MFDataType.Text,
                            Value = property_value.Value
                        }
                    });
                }
                else
                {
                    logger.LogInformation("Adding custom field: " + property_value.Name);

                    bool property_found = false;
                    // Definitions are scanned in order with a case-insensitive, current-culture
                    // name comparison. The first match is used and the scan stops, so each field
                    // adds at most one value.
                    foreach (var property_def in property_definitions)
                    {
                        if (string.Equals(property_value.Name, property_def.Name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            logger.LogInformation($"ID: {property_def.ID} | Name: {property_def.Name} | DataType: {property_def.DataType}");

                            var property_value_set = new PropertyValue
                            {
                                PropertyDef = property_def.ID
                            };

                            // The raw mapped text; each branch below converts it according to the
                            // definition's data type, not the field type the user selected.
                            var value = property_value.Value;

                            switch (property_def.DataType)
                            {
                                case MFDataType.Boolean:
                                    // Text is turned into a bool by the shared StringConverter
                                    // helper before being sent as a Boolean value.
                                    var bvalue = StringConverter.ConvertToBoolean(value);
                                    logger.LogInformation($"Setting boolean field Value: {bvalue}");
                                    property_value_set.TypedValue = new TypedValue
                                    {
                                        DataType = MFDataType.Boolean,
                                        Value = bvalue
                                    };
                                    break;

                                case MFDataType.FloatingPoint:
                                    // double.TryParse uses the current culture, so whether "1,5"
                                    // or "1.5" parses depends on the locale. On failure only a
                                    // warning is logged and no typed value is assigned.
                                    if (double.TryParse(value, out var fvalue))
                                    {
                                        logger.LogInformation($"Setting float field Value: {fvalue}");
                                        property_value_set.TypedValue = new TypedValue
                                        {
                                            DataType = MFDataType.FloatingPoint,
                                            Value = fvalue
                                        };
                                    }
                                    else
                                    {
                                        logger.LogWarning("Couldn't parse float field Value: " + value);
                                    }
                                    break;

                                case MFDataType.Integer:
                                    // Convert.ToInt32 throws on text such as "12a", which aborts
                                    // this list and the upload through the caller's catch.
                                    var ivalue = Convert.ToInt32(value);
                                    logger.LogInformation($"Setting integer field Value: {ivalue}");

                                    property_value_set.TypedValue = new TypedValue
                                    {
                                        DataType = MFDataType.Integer,
                                        Value = ivalue
                                    };
                                    break;

                                case MFDataType.Date:
                                    // The parsed date is sent as text with a four-digit year and
                                    // zero-padded month and day, separated by hyphens.
                                    var dvalue = StringConverter.ConvertToDate(value).ToString("yyyy-MM-dd");
                                    logger.LogInformation("Setting date field Value: " + dvalue);
                                    property_value_set.TypedValue = new TypedValue
                                    {
                                        DataType = MFDataType.Date,
                                        Value = dvalue
                                    };
                                    break;

                                case MFDataType.Lookup:
                                    // The field's selected type decides resolution. The
                                    // display-value type searches the value list by name; any
                                    // other type treats the text as an item ID.
                                    if (property_value.SelectedType == LOOKUP_BY_DISPLAY_VALUE_FIELD_TYPE)
                                    {
                                        var lookup_item = FindPropertyLookupItemByDisplayValue(logger, client, property_def, value);

                                        logger.LogInformation("Setting lookup item = {ItemId}", lookup_item.Item);
                                        property_value_set.TypedValue = new TypedValue
                                        {
                                            DataType = MFDataType.Lookup,
                                            Lookup = lookup_item
                                        };
                                    }
                                    else
                                    {
                                        logger.LogInformation("Setting lookup field value = " + value);
                                        // Non-display-value lookups take the text as the item ID,
                                        // converted by StringConverter.ConvertToInteger.
                                        property_value_set.TypedValue = new TypedValue
                                        {
                                            DataType = MFDataType.Lookup,
                                            Lookup = new Lookup { Item = StringConverter.ConvertToInteger(value), Version = -1 }
                                        };
                                    }
                                    break;

                                case MFDataType.MultiSelectLookup:
                                    if (property_value.SelectedType == MULTI_SELECT_LOOKUP_BY_DISPLAY_VALUE_FIELD_TYPE)
                                    {
                                        // Values are separated by "||" and trimmed; for example,
                                        // "Red || Blue||" gives "Red" and "Blue". Every name must
                                        // exist in the value list, or the search throws.
                                        var display_values = value.Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()).ToArray();
                                        var multi_lookup_items = FindPropertyMultiLookupItemsByDisplayValue(logger, client, property_def, display_values);

                                        logger.LogInformation("Setting lookup items = {ItemIds}", string.Join(",", multi_lookup_items.Select(x => x.Item)));
                                        property_value_set.TypedValue = new TypedValue
                                        {
                                            DataType = MFDataType.MultiSelectLookup,
                                            Lookups = multi_lookup_items
                                        };
                                    }
                                    else
                                    {
                                        // Same split, but each part is read as a numeric item ID;
                                        // for example, "4||7" gives lookups to items 4 and 7.
                                        var parts = value.Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim());
                                        logger.LogInformation("Setting lookup field Value: " + string.Join(",", parts));

                                        property_value_set.TypedValue = new TypedValue
                                        {
                                            DataType = MFDataType.MultiSelectLookup,
                                            Lookups = parts.Select(v => new Lookup { Item = StringConverter.ConvertToInteger(v), Version = -1 }).ToArray()
                                        };
                                    }
                                    break;

                                default:
                                    logger.LogInformation("Setting text field Value: " + value);
                                    property_value_set.TypedValue = new TypedValue
                                    {
                                        DataType = MFDataType.Text,
                                        Value = value
                                    };
                                    break;
                            }

                            // Adding the value and breaking ends the definition scan for this
                            // field, so later definitions with the same name are never consulted.
                            property_values.Add(property_value_set);
                            property_found = true;
                            break;
                        }
                    }

                    // A mapped name with no matching definition is dropped, and the object is
                    // still created without it.
                    if (!property_found)
                    {
                        logger.LogWarning("Class does not support the property: " + property_value.Name);
                    }
                }
            }

            // Order is the class value, the optional single-file flag, then the mapped fields in
            // field-set order.
            return property_values;
        }

        /// <summary>
        /// Resolves one display name to a lookup on the property's value list. The first item whose
        /// name matches case-insensitively is used, so with duplicate names the earlier item in the
        /// returned list wins.
        /// </summary>
        private static Lookup FindPropertyLookupItemByDisplayValue(ILogger logger, ClientWrapper client, PropertyDef property, string display_value)
        {
            logger.LogInformation("Fetching value list items for property '{Name}' (ValueList={ValueListId})", property.Name, property.ValueList);

            // The value list items are fetched in one call per resolved property.
            var value_list_items = client.GetValueListItems(property.ValueList, 1000);

            logger.LogDebug("Finding lookup item with display value '{DisplayValue}'", display_value);
            // No match throws, naming the property and value list. That exception fails the whole
            // upload through the caller's catch.
            var item = value_list_items.FirstOrDefault(x => string.Equals(x.Name, display_value, StringComparison.CurrentCultureIgnoreCase))
                ?? throw new Exception($"Could not find lookup item with name '{display_value}'. PropertyName={property.Name}, ValueList={property.ValueList}");

            logger.LogDebug("Found lookup item. Id={Id}", item.ID);

            return new Lookup
            {
                Item = item.ID,
                Version = -1
            };
        }

        /// <summary>
        /// Resolves several display names against one value list, returning lookups in the same
        /// order as the names.
        /// </summary>
        private static Lookup[] FindPropertyMultiLookupItemsByDisplayValue(ILogger logger, ClientWrapper client, PropertyDef property, IReadOnlyList<string> display_values)
        {
            logger.LogInformation("Fetching value list items for property '{Name}' (ValueList={ValueListId})", property.Name, property.ValueList);

            // Fetched once and reused for every name instead of fetching per name.
            var value_list_items = client.GetValueListItems(property.ValueList, 1000);

            var lookups = new List<Lookup>();
            // Each name is resolved independently and in input order. A repeated name yields a
            // repeated lookup, and one missing name throws and discards all of them.
            foreach (var display_value in display_values)
            {
                logger.LogDebug("Finding lookup item with display value '{DisplayValue}'", display_value);
                var item = value_list_items.FirstOrDefault(x => string.Equals(x.Name, display_value, StringComparison.CurrentCultureIgnoreCase))
                    ?? throw new Exception($"Could not find multi lookup item with name '{display_value}'. PropertyName={property.Name}, ValueList={property.ValueList}");

                logger.LogDebug("Found lookup item. Id={Id}", item.ID);

                lookups.Add(new Lookup
                {
                    Item = item.ID,
                    Version = -1
                });
            }

            return lookups.ToArray();
        }

        /// <summary>
        /// Creates one object per Sub Object entry and links each to the parent when the parent's
        /// type has an owner property. It returns true only if every processed entry succeeded; on
        /// any failure, every sub object created so far is destroyed before returning false.
        /// </summary>
        private static bool CreateSubObjects(IContext context, ClientWrapper client, ObjectVersion parent, IEnumerable<IFieldSet> sub_object_field_sets)
        {
            // failed starts true and is cleared only just before the success return. The finally
            // block therefore rolls back on the early validation returns as well as on exceptions.
            bool failed = true;
            // Holds every object created so far so that a later failure can destroy them.
            List<ObjectVersion> created_objects = new List<ObjectVersion>();
            try
            {
                // Object types are read once and reused to find the parent's type for each entry.
                var types = client.GetObjectTypes();

                foreach (var field_set in sub_object_field_sets)
                {
                    // Ignored entries are skipped without affecting the result.
                    if (field_set.IsIgnored)
                    {
                        context.Logger.LogDebug("Skipping ignored field set: Name='" + field_set.Name + "'");
                    }
                    else if (field_set.Definition.TemplateName != SUB_OBJECT_TEMPLATE)
                    {
                        // Entries not created from the Sub Object template are skipped with a
                        // warning rather than failing the upload.
                        context.Logger.LogWarning($"Skipping incorrectly configured field set, must be derrived from template '{SUB_OBJECT_TEMPLATE}': Name='{field_set.Name}'");
                    }
                    else
                    {
                        context.Logger.LogInformation("Processing sub object field set '" + field_set.Name + "'");

                        // A bad Object Type or Class stops processing here, and objects created
                        // for earlier entries are destroyed by the finally block.
                        if (!TryGetIdFromDescriptor(field_set.Fields[OBJECT_TYPE].Value, out int objectTypeId))
                        {
                            context.Logger.LogWarning("A valid Object Type ID is required for sub object: FieldSetName='" + field_set.Name + "'");
                            context.LogUserErrorMessage("A valid Object Type ID is required for sub object: FieldSetName='" + field_set.Name + "'");
                            return false;
                        }

                        if (!TryGetIdFromDescriptor(field_set.Fields[CLASS].Value, out int classId))
                        {
                            context.Logger.LogWarning("A valid Class ID is required for sub object: FieldSetName='" + field_set.Name + "'");
                            context.LogUserErrorMessage("A valid Class ID is required for sub object: FieldSetName='" + field_set.Name + "'");
                            return false;
                        }


                        var extendedObjectClass = client.GetObjectClassById(classId);
                        var propertyDefinitions = client.GetPropertyDefinitions();

                        // Sub objects never get the single-file flag, and only the entry's own
                        // custom fields are mapped.
                        var property_values = GetPropertyValuesList(context.Logger, client, propertyDefinitions, classId, false, field_set.CustomFields);

                        // The parent's type ID is matched against the object types to learn
                        // whether that type has an owner property.
                        var parent_type = types.FirstOrDefault(type => type.ID == parent.ObjVer.Type);
                        if (parent_type == null)
                        {
                            context.Logger.LogWarning($"Could not find parent object type: ObjectTypeId={parent.ObjVer.Type}, FieldSetName='{field_set.Name}'");
                            context.LogUserErrorMessage($"Could not find parent object type: ObjectTypeId={parent.ObjVer.Type}, FieldSetName='{field_set.Name}'");
                            return false;
                        }

                        // When OwnerPropertyDef is above zero, a lookup to the parent's ID is set
                        // on that property. With zero or less, the sub object is created without a
                        // link.
                        if (parent_type.OwnerPropertyDef > 0)
                        {
                            context.Logger.LogInformation($"Linking sub object to parent: OwnerPropertyDef={parent_type.OwnerPropertyDef}, Value={parent.ObjVer.ID}");
                            property_values.Add(new PropertyValue()
                            {
                                PropertyDef = parent_type.OwnerPropertyDef,
                                TypedValue = new TypedValue()
                                {
                                    DataType = MFDataType.Lookup,
                                    Lookup = new Lookup()
                                    {
                                        Item = parent.ObjVer.ID,
                                        Version = -1
                                    }
                                }
                            });
                        }

                        var info = new ObjectCreationInfo()
                        {
                            PropertyValues = property_values.ToArray(),
                        };

                        // Each object is recorded right after creation so it is included in any
                        // rollback.
                        var ov = client.CreateObject(objectTypeId, info);
                        created_objects.Add(ov);
                    }
                }

                // success
                failed = false;
                // Reaching here means every entry was processed, so the finally block skips the
                // rollback.
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from the server or from property conversion are shown to the user,
                // and false is returned after the rollback.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Create sub object failed - " + ex.Message);
                return false;
            }
            finally
            {
                // Rollback destroys the created objects in creation order. A failing destroy is
                // logged and the loop continues with the rest; the parent is left for the caller
                // to handle.
                if (failed)
                {
                    context.Logger.LogWarning("Destroying created sub objects");
                    foreach (var ov in created_objects)
                    {
                        try
                        {
                            client.DestroyObject(ov.ObjVer.Type, ov.ObjVer.ID);
                        }
                        catch (Exception ex)
                        {
                            context.Logger.LogWarning(ex, ex.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new object from the mapped fields, optionally attaching the file, records
        /// references to it, and then creates any sub objects. If sub object creation fails, the
        /// new object is destroyed and Error is returned.
        /// </summary>
        private static ActionResult UploadNewDocument(IContext context, ClientWrapper client, IFieldSet upload_field_set, string document_path, IDocumentReferenceCollection document_references)
        {
            // Both flags come from built-in fields declared with "true" defaults.
            bool create_document = StringConverter.ConvertToBoolean(upload_field_set.Fields[CREATE_DOCUMENT].Value);
            bool single_file_document = StringConverter.ConvertToBoolean(upload_field_set.Fields[SINGLE_FILE_DOCUMENT].Value);

            // The object type is taken from the descriptor's leading number; for example, the
            // default "0 - Document" gives 0.
            if (!TryGetIdFromDescriptor(upload_field_set.Fields[OBJECT_TYPE].Value, out int objectTypeId))
            {
                context.Logger.LogWarning("A valid Object Type ID is required");
                context.LogUserErrorMessage("A valid Object Type ID is required");
                return ActionResult.Error;
            }

            if (!TryGetIdFromDescriptor(upload_field_set.Fields[CLASS].Value, out int classId))
            {
                context.Logger.LogWarning("A valid Class ID is required");
                context.LogUserErrorMessage("A valid Class ID is required");
                return ActionResult.Error;
            }

            var extendedObjectClass = client.GetObjectClassById(classId);
            var propertyDefinitions = client.GetPropertyDefinitions();

            // The same builder is used for sub objects, but only this call can pass the
            // single-file flag.
            var property_values = GetPropertyValuesList(context.Logger, client, propertyDefinitions, classId, single_file_document, upload_field_set.CustomFields);
            var info = new ObjectCreationInfo()
            {
                PropertyValues = property_values.ToArray(),
            };

            // With Create Document false, no file is attached and the object is created from its
            // properties only.
            if (create_document)
            {
                // read document and upload
                context.Logger.LogInformation("Opening file '" + document_path + "' for read");

                // The file is streamed to a temporary upload, and the returned handle is attached,
                // so the stream can close before CreateObject runs.
                using (var doc_stream = File.OpenRead(document_path))
                {
                    var uploadedFile = client.UploadTemporaryFile(doc_stream);
                    info.Files = new[] { uploadedFile };
                }
            }

            // The returned version supplies the ID and version reported below and the parent for
            // any sub objects.
            var ov = client.CreateObject(objectTypeId, info);

            // default field types
            var id = ov.ObjVer.ID.ToString();
            // The ID and version come from the created object's version, while the object type ID
            // is the one parsed from the field.
            var version = ov.ObjVer.Version.ToString();

            // The ID reference is added with the URL reference type, and the type and version with
            // the String type.
            document_references.Add("ObjectId", "Document ID", id, id, id, DocumentReferenceTypes.URL);
            document_references.Add("ObjectTypeId", "Object Type ID", objectTypeId.ToString(), objectTypeId.ToString(), objectTypeId.ToString(), DocumentReferenceTypes.String);
            document_references.Add("Version", "Version", version, version, version, DocumentReferenceTypes.String);

            // Sub objects are created only after the document exists, because they link to it. If
            // any entry fails, the document itself is destroyed and the upload reports Error.
            if (!upload_field_set.FieldSets[SUB_OBJECTS].IsIgnored)
            {
                context.Logger.LogInformation("Creating sub objects");
                if (!CreateSubObjects(context, client, ov, upload_field_set.FieldSets[SUB_OBJECTS].FieldSets))
                {
                    try
                    {
                        context.Logger.LogWarning("Creating sub objects failed, attempting to destroy document");
                        // A destroy failure is only logged; the result is Error either way.
                        client.DestroyObject(ov.ObjVer.Type, ov.ObjVer.ID);
                    }
                    catch (Exception ex)
                    {
                        context.Logger.LogWarning(ex, ex.ToString());
                    }

                    return ActionResult.Error;
                }
            }

            return ActionResult.Success;
        }

        /// <summary>
        /// Replaces the file of an existing document. It validates the IDs, makes sure the document
        /// is checked out to the current user, uploads the new content, and checks the document
        /// back in. Each stage catches its own exceptions and reports Error with a stage-specific
        /// message.
        /// </summary>
        private static ActionResult UploadDocumentRevision(IContext context, ClientWrapper client, IFieldSet field_set, string document_path, IDocumentReferenceCollection document_references)
        {
            // Parent Document must be a plain integer. Unlike Object Type and Class, a "12 - Name"
            // descriptor is rejected here.
            if (!int.TryParse(field_set.BuiltinFields[PARENT_DOCUMENT].Value, out int parent_document_id))
            {
                context.Logger.LogWarning($"Parent Document is not a valid number: Value={field_set.BuiltinFields[PARENT_DOCUMENT].Value}");
                context.LogUserErrorMessage($"Parent Document is not a valid number: Value={field_set.BuiltinFields[PARENT_DOCUMENT].Value}");
                return ActionResult.Error;
            }

            if (!TryGetIdFromDescriptor(field_set.BuiltinFields[OBJECT_TYPE].Value, out int objectTypeId))
            {
                context.Logger.LogWarning("A valid Object Type ID is required");
                context.LogUserErrorMessage("A valid Object Type ID is required");
                return ActionResult.Error;
            }

            if (!TryGetIdFromDescriptor(field_set.BuiltinFields[CLASS].Value, out int classId))
            {
                context.Logger.LogWarning("A valid Class ID is required");
                context.LogUserErrorMessage("A valid Class ID is required");
                return ActionResult.Error;
            }

            ObjectVersion ov;
            try
            {
                // Check-out state decides the path. A document already checked out to this user is
                // used as is, one checked out to someone else aborts, and otherwise the latest
                // version is checked out.
                ov = client.GetLatestVersion(objectTypeId, parent_document_id);
                if (ov.ObjectCheckedOutToThisUser)
                {
                    context.Logger.LogInformation($"Document is checked out to current user, getting object info: Id={parent_document_id}");
                    context.Logger.LogInformation($"Version = {ov.ObjVer.Version}");
                }
                else if (ov.ObjectCheckedOut)
                {
                    context.Logger.LogWarning("Parent document is checked out to another user");
                    context.LogUserErrorMessage("Parent document is checked out to another user");
                    return ActionResult.Error;
                }
                else
                {
                    ov = client.CheckOutLatest(objectTypeId, parent_document_id);
                    context.Logger.LogInformation($"Version = {ov.ObjVer.Version}");
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Check-out document error - " + ex.Message);
                return ActionResult.Error;
            }

            // Only the object's first file is replaced. Its ID is used for the upload and reported
            // as FileId.
            var file = ov.Files[0];
            try
            {
                context.Logger.LogInformation("Opening file '" + document_path + "' for read");
                using (var doc_stream = File.OpenRead(document_path))
                {
                    // The extension is compared without its leading dot; for example, "report.PDF"
                    // gives "PDF", which matches a stored "pdf".
                    var doc_ext = Path.GetExtension(document_path).Substring(1);
                    if (string.Equals(file.Extension, doc_ext, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // With the same extension, the content of the existing file is overwritten
                        // in place.
                        ov = client.UploadFileContentLatest(objectTypeId, parent_document_id, file.ID, doc_stream);
                    }
                    else
                    {
                        // With a different extension, the file is uploaded temporarily under the
                        // object's title, and the existing file entry is updated to point at it.
                        var uploadedFile = client.UploadTemporaryFile(doc_stream, ov.Title);
                        ov = client.UpdateFileInfoLatest(objectTypeId, parent_document_id, file.ID, uploadedFile);
                    }
                }

            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Upload file error - " + ex.Message);
                return ActionResult.Error;
            }

            try
            {
                // Check-in produces the version that is reported back.
                ov = client.CheckInLatest(objectTypeId, parent_document_id);
                context.Logger.LogInformation($"Version = {ov.ObjVer.Version}");
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Check-in document error - " + ex.Message);
                return ActionResult.Error;
            }

            // The reported ID is the parent document's, paired with the version returned by
            // check-in.
            var id = parent_document_id.ToString();
            var version = ov.ObjVer.Version.ToString();

            document_references.Add("ObjectId", "Document ID", id, id, id, DocumentReferenceTypes.URL);
            document_references.Add("ObjectTypeId", "Object Type ID", objectTypeId.ToString(), objectTypeId.ToString(), objectTypeId.ToString(), DocumentReferenceTypes.String);
            document_references.Add("Version", "Version", version, version, version, DocumentReferenceTypes.String);
            document_references.Add("FileId", "File ID", file.ID.ToString(), file.ID.ToString(), file.ID.ToString(), DocumentReferenceTypes.String);

            return ActionResult.Success;
        }

        /// <summary>
        /// Reads the leading ID from an "ID - Name" descriptor by splitting once on " - " and
        /// parsing the first part. For example, "12 - Invoice - Draft" gives 12 and "12" gives 12,
        /// while "Invoice" or null give false with id 0.
        /// </summary>
        private static bool TryGetIdFromDescriptor(string descriptor, out int id)
        {
            var idString = descriptor?.Split(new string[] { " - " }, 2, StringSplitOptions.None).FirstOrDefault();
            if (!string.IsNullOrEmpty(idString) && int.TryParse(idString, out id))
            {
                return true;
            }

            // Covers the null or empty case, where TryParse never ran and the out parameter would
            // otherwise be unassigned.
            id = 0;
            return false;
        }
    }
}
