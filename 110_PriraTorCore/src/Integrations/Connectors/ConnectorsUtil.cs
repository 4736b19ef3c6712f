/*
 * Bridges the connector SDK and the core application in three ways. It maps SDK setting metadata
 * (editor kind, text validation, browse button) onto core enums, and forwards setting change and
 * browse events to an action's ConnectorSettings. It converts read-only field definitions into
 * editable UploadFieldInternal trees, and turns saved UploadFieldInternal lists back into runtime
 * FieldSet trees. ConvertUploadFieldObjectToUploadField and ConvertUploadFieldSetToUploadField
 * recurse into each other, and GetFieldObjectFromSettings recurses over nested sets. Each
 * connector action method builds a request whose connection and action settings stores share one
 * settings collection, split by category, then runs it through ConnectorActionExecutorFactory and
 * returns exceptions as Error results instead of throwing.
 */
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Core.Integrations.Connectors.Upload;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Placeholders;
using PriraTor.Uploads;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommonTextBoxValidations = PriraTor.Core.Common.TextBoxValidations;
using ConnectorTextBoxValidations = PriraTor.Connectors.Sdk.Client.ConnectorTextBoxValidations;
using ConnectorBrowseButtons = PriraTor.Connectors.Sdk.Client.ConnectorBrowseButtons;
using ConnectorSettingEditors = PriraTor.Connectors.Sdk.Client.ConnectorSettingEditors;

namespace PriraTor.Core.Integrations.Connectors
{
    /// <summary>
    /// Holds no state; every member is static, so the helpers can be called independently and in
    /// any order.
    /// </summary>
    public static class ConnectorsUtil
    {
        /// <summary>
        /// Any SDK editor value not listed in the switch maps to UndefinedPropertyEditor instead of
        /// throwing.
        /// </summary>
        public static PropertyEditors ConvertSettingEditorEnum(this ConnectorSettingEditors setting_editor)
        {
            switch (setting_editor)
            {
                case ConnectorSettingEditors.CheckBoxEditor:
                    return PropertyEditors.CheckBoxPropertyEditor;
                case ConnectorSettingEditors.ComboBoxEditor:
                    return PropertyEditors.ComboBoxPropertyEditor;
                case ConnectorSettingEditors.PasswordEditor:
                    return PropertyEditors.PasswordPropertyEditor;
                case ConnectorSettingEditors.TextBoxEditor:
                    return PropertyEditors.TextBoxPropertyEditor;
                case ConnectorSettingEditors.TextWithBrowseButtonEditor:
                    return PropertyEditors.TextWithBrowseButtonPropertyEditor;
                default:
                    return PropertyEditors.UndefinedPropertyEditor;
            }
        }

        /// <summary>
        /// Unlisted validation kinds map to NoValidation, so an unrecognised SDK value never makes
        /// this conversion fail.
        /// </summary>
        public static CommonTextBoxValidations ConvertTextBoxValidationEnum(this ConnectorTextBoxValidations text_box_validation)
        {
            switch (text_box_validation)
            {
                case ConnectorTextBoxValidations.DecimalValidation:
                    return CommonTextBoxValidations.DecimalValidation;
                case ConnectorTextBoxValidations.IntegerValidation:
                    return CommonTextBoxValidations.IntegerValidation;
                case ConnectorTextBoxValidations.PositiveDecimalValidation:
                    return CommonTextBoxValidations.PositiveDecimalValidation;
                case ConnectorTextBoxValidations.PositiveIntegerValidation:
                    return CommonTextBoxValidations.PositiveIntegerValidation;
                default:
                    return CommonTextBoxValidations.NoValidation;
            }
        }

        /// <summary>
        /// Only File and Folder have dedicated counterparts; Custom and every other value map to
        /// CustomBrowseButton.
        /// </summary>
        public static PropertyBrowseButtons ConvertBrowseButtonEnum(this ConnectorBrowseButtons browse_button)
        {
            switch (browse_button)
            {
                case ConnectorBrowseButtons.File:
                    return PropertyBrowseButtons.FileBrowseButton;
                case ConnectorBrowseButtons.Folder:
                    return PropertyBrowseButtons.FolderBrowseButton;
                default:
                    return PropertyBrowseButtons.CustomBrowseButton;
            }
        }

        /// <summary>
        /// Gives the action settings a chance to inspect, rewrite or veto a pending setting value.
        /// Returns true only when current_setting is non-null and OnSettingChanging returned
        /// without throwing. Returns false for a null setting or a logged exception. A true result
        /// does not mean the change was accepted; cancel_change carries that separately.
        /// </summary>
        public static bool SettingChangeHandler(ConnectorContext context, ISetting current_setting, ConnectorSettings connection_settings, ConnectorSettings action_settings, ref string new_value, string previous_value, ref bool cancel_change, ILogger logger)
        {
            try
            {
                if (current_setting != null)
                {
                    // The callback edits a local copy, so a callback that rewrites the value and
                    // also cancels leaves the caller's new_value untouched.
                    string value_string = new_value;

                    action_settings.OnSettingChanging(context, connection_settings, current_setting, ref value_string, previous_value, ref cancel_change);

                    if (!cancel_change)
                    {
                        new_value = value_string;
                    }

                    // Returned even when cancel_change was set, because true only reports that the
                    // handler ran.
                    return true;
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed. cancel_change keeps whatever the callback had set
                // before throwing, and new_value is not updated.
                logger.LogError("{ex}", ex);
            }
            return false;
        }

        /// <summary>
        /// Runs only for settings whose browse button type is Custom. File, Folder or a null
        /// setting fall through to return false, leaving current_value unchanged. On true, the
        /// caller must still check cancel_change to see whether a new value was produced.
        /// </summary>
        public static bool SettingBrowseHandler(ConnectorContext context, ISetting current_setting, ConnectorSettings connection_settings, ConnectorSettings action_settings, ref string current_value, ref bool cancel_change, ILogger logger)
        {
            try
            {
                if (current_setting != null)
                {
                    if (current_setting.BrowseButtonType == ConnectorBrowseButtons.Custom)
                    {
                        // The callback starts from the setting's stored value read through
                        // ISettingBase, not from the current_value passed in, which serves only as
                        // the output.
                        string value_string = ((ISettingBase)current_setting).Value;

                        action_settings.OnSettingBrowsing(context, connection_settings, current_setting, ref value_string, ref cancel_change);

                        if (!cancel_change)
                        {
                            // A null value from the callback becomes an empty string, so the
                            // caller never receives null from a completed browse.
                            current_value = value_string ?? string.Empty;
                        }

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
            return false;
        }

        /// <summary>
        /// Dispatches on the definition's ObjectType. This method and
        /// ConvertUploadFieldSetToUploadField recurse into each other, so a single unsupported
        /// object anywhere in a nested set throws NotSupportedException and aborts the whole
        /// conversion.
        /// </summary>
        internal static UploadFieldInternal ConvertUploadFieldObjectToUploadField(ICoreReadOnlyFieldDefinitionObject field_object)
        {
            switch (field_object.ObjectType)
            {
                case FieldDefinitionObjectTypes.TargetField:
                    return ConvertUploadTargetFieldToUploadField((ReadOnlyTargetFieldDefinition)field_object);

                case FieldDefinitionObjectTypes.FieldSet:
                    return ConvertUploadFieldSetToUploadField((ReadOnlyFieldSetDefinition)field_object);

                default:
                    throw new NotSupportedException($"Field object type '{field_object.ObjectType}' is not supported");
            }
        }

        /// <summary>
        /// Builds the editable mapping entry for one target field from its definition defaults.
        /// Types, lookup flag, static value, lengths, template name and custom flag are copied
        /// across. The selected type starts at the definition's DefaultFieldType.
        /// </summary>
        internal static UploadFieldInternal ConvertUploadTargetFieldToUploadField(ReadOnlyTargetFieldDefinition upload_target_field)
        {
            var upload_field = new UploadFieldInternal();

            upload_field.FieldName = upload_target_field.Name;
            upload_field.ObjectType = UploadFieldObjectTypes.TargetField;

            // Target fields never accept free-form child names; only field sets take this flag
            // from their definition.
            upload_field.AllowArbitraryFieldNameEntry = false;

            upload_field.AvailableTypes = upload_target_field.FieldTypes.ToArray();
            upload_field.StaticLookup = upload_target_field.IsCustomLookup;
            // A null StaticValueDefault becomes an empty string so StaticValue is never null.
            upload_field.StaticValue = upload_target_field.StaticValueDefault ?? string.Empty;

            // Both mandatory flags come from the single ValueRequiredDefault, so at most one of
            // SystemMandatory and UserMandatory is true.
            upload_field.SystemMandatory = upload_target_field.ValueRequiredDefault == ValueRequiredTypes.SystemMandatory;
            upload_field.SystemMaxLength = upload_target_field.SystemMaxLength;

            upload_field.SelectedType = upload_target_field.DefaultFieldType;

            upload_field.UserCustom = upload_target_field.IsUserCustom;
            upload_field.TemplateName = upload_target_field.TemplateName;
            upload_field.UserMandatory = upload_target_field.ValueRequiredDefault == ValueRequiredTypes.UserMandatory;
            upload_field.UserMaxLength = upload_target_field.UserMaxLengthDefault;


            // A definition that defaults to a static value starts active, with SourceField 1 and
            // Value set to that static default. Otherwise the field starts ignored, with
            // SourceField 0 and an empty Value.
            if (upload_target_field.DefaultToStaticValue)
            {
                upload_field.SourceField = 1;
                upload_field.IsIgnored = false;
                upload_field.Value = upload_target_field.StaticValueDefault ?? string.Empty;
            }
            else
            {
                upload_field.SourceField = 0;
                upload_field.IsIgnored = true;
                upload_field.Value = string.Empty;
            }

            return upload_field;
        }

        /// <summary>
        /// Converts a field set definition into a nested UploadFieldInternal. Children and
        /// templates are each converted recursively, so nested sets become nested trees. OfType
        /// keeps only items implementing ICoreReadOnlyFieldDefinitionObject and skips others
        /// silently. AvailableTypes stays null when the definition has no AvailableFieldTypes.
        /// Value, SourceField and IsIgnored are not set here, so they keep UploadFieldInternal's
        /// own defaults.
        /// </summary>
        internal static UploadFieldInternal ConvertUploadFieldSetToUploadField(ReadOnlyFieldSetDefinition field_set)
        {
            var upload_field = new UploadFieldInternal
            {
                FieldName = field_set.Name,
                ObjectType = UploadFieldObjectTypes.FieldSet,
                AllowArbitraryFieldNameEntry = field_set.AllowArbitraryFieldNameEntry,
                Fields = field_set.OfType<ICoreReadOnlyFieldDefinitionObject>().Select(item =>
                {
                    return ConvertUploadFieldObjectToUploadField(item);
                }).ToList(),
                Templates = field_set.Templates.OfType<ICoreReadOnlyFieldDefinitionObject>().Select(item =>
                {
                    return ConvertUploadFieldObjectToUploadField(item);
                }).ToList(),
                UserCustom = field_set.IsUserCustom,
                TemplateName = field_set.TemplateName,
                AvailableTypes = field_set.AvailableFieldTypes?.ToArray(),
                SystemMandatory = field_set.ValueRequiredDefault == ValueRequiredTypes.SystemMandatory,
                UserMandatory = field_set.ValueRequiredDefault == ValueRequiredTypes.UserMandatory
            };

            return upload_field;
        }

        /// <summary>
        /// Overwrites an existing entry in place with the set definition's structure. Fields and
        /// Templates are replaced wholesale, so previously held children are discarded. Unlike
        /// ConvertUploadFieldSetToUploadField, this does not assign SystemMandatory or
        /// UserMandatory; those keep the values the entry already had.
        /// </summary>
        internal static void ApplyUploadFieldSetToUploadField(ReadOnlyFieldSetDefinition field_set, UploadFieldInternal upload_field)
        {
            upload_field.FieldName = field_set.Name;
            upload_field.ObjectType = UploadFieldObjectTypes.FieldSet;
            upload_field.AllowArbitraryFieldNameEntry = field_set.AllowArbitraryFieldNameEntry;
            upload_field.Fields = field_set.OfType<ICoreReadOnlyFieldDefinitionObject>().Select(item =>
            {
                return ConvertUploadFieldObjectToUploadField(item);
            }).ToList();
            upload_field.Templates = field_set.Templates.OfType<ICoreReadOnlyFieldDefinitionObject>().Select(item =>
            {
                return ConvertUploadFieldObjectToUploadField(item);
            }).ToList();
            upload_field.UserCustom = field_set.IsUserCustom;
            upload_field.TemplateName = field_set.TemplateName;
            upload_field.AvailableTypes = field_set.AvailableFieldTypes?.ToArray();
        }

        /// <summary>
        /// Unknown definition kinds map to Invalid instead of throwing. GetFieldObjectFromSettings
        /// relies on this: a definition of unknown kind forces the field's type to Invalid, and
        /// that field is then dropped with a warning.
        /// </summary>
        internal static UploadFieldObjectTypes ConvertFieldDefinitionTypeToFieldSettingsType(FieldDefinitionObjectTypes definition_type)
        {
            switch (definition_type)
            {
                case FieldDefinitionObjectTypes.TargetField:
                    return UploadFieldObjectTypes.TargetField;

                case FieldDefinitionObjectTypes.FieldSet:
                    return UploadFieldObjectTypes.FieldSet;

                default:
                    return UploadFieldObjectTypes.Invalid;
            }
        }

        /// <summary>
        /// Wraps the saved top-level entries in a synthetic field set named "Root" so the whole
        /// list resolves as one tree. ToList copies the list, so later changes to upload_fields do
        /// not affect the wrapper.
        /// </summary>
        internal static FieldSet CreateFieldSetFromUploadFieldsAndDefinition(this IReadOnlyList<UploadFieldInternal> upload_fields, FieldSetDefinition definition, ILogger logger)
        {
            var source_field = new UploadFieldInternal()
            {
                FieldName = "Root",
                ObjectType = UploadFieldObjectTypes.FieldSet,
                Fields = upload_fields.ToList()
            };

            // Only the wrapper's Fields are used; the root's name and type are fixed inside
            // ConvertUploadFieldToFieldSet.
            var field_set = ConvertUploadFieldToFieldSet(source_field, definition.AsReadOnly(), logger);
            return field_set;
        }

        /// <summary>
        /// Builds the runtime tree top-down. The top-level set is always named "Root" and is never
        /// ignored, whatever upload_field says. Each saved child is resolved against
        /// upload_fields_definition, and children that resolve to null are left out.
        /// </summary>
        internal static FieldSet ConvertUploadFieldToFieldSet(UploadFieldInternal upload_field, ReadOnlyFieldSetDefinition upload_fields_definition, ILogger logger)
        {
            var field_set = new FieldSet()
            {
                Definition = upload_fields_definition,
                Name = "Root",
                IsIgnored = false
            };
            // The top-level set is assigned as its own Root.
            field_set.Root = field_set;

            // upload_field.Fields is enumerated without a null check, so callers must supply a
            // list; an empty list yields an empty root set.
            foreach (var list_map in upload_field.Fields)
            {
                var field = GetFieldObjectFromSettings(list_map, upload_fields_definition, logger);
                if (field != null)
                {
                    field_set.Add(field);
                }
            }
            return field_set;
        }

        /// <summary>
        /// Resolves one saved entry into a runtime field in three steps. First it looks for an
        /// exact name match in the parent definition. Next it uses the template named by
        /// TemplateName, copied under the field's own name. Last it synthesises a definition from
        /// the saved values. The definition's kind then overrides the saved ObjectType. Returns
        /// null when the final type is neither target field nor set.
        /// </summary>
        private static ICoreFieldObject GetFieldObjectFromSettings(UploadFieldInternal source_field, ReadOnlyFieldSetDefinition parent_definition, ILogger logger)
        {
            ICoreReadOnlyFieldDefinitionObject definition = null;

            // Example: a saved "Invoice" entry that the parent defines uses that definition as is.
            // A saved "Extra1" with TemplateName "Line" not defined by the parent falls to the
            // template branch below.
            if (parent_definition.Contains(source_field.FieldName))
            {
                definition = parent_definition[source_field.FieldName];
            }
            else
            {
                if (!string.IsNullOrEmpty(source_field.TemplateName))
                {
                    if (parent_definition.Templates.Contains(source_field.TemplateName))
                    {
                        var template_definition = parent_definition.Templates[source_field.TemplateName];
                        switch (template_definition.ObjectType)
                        {
                            case FieldDefinitionObjectTypes.TargetField:
                                // The template is copied through the copy constructor and then
                                // given the saved field's name. TemplateName records its source
                                // and IsUserCustom marks it as user-added, before being frozen
                                // with AsReadOnly.
                                definition = new TargetFieldDefinition((ReadOnlyTargetFieldDefinition)template_definition)
                                {
                                    Name = source_field.FieldName,
                                    TemplateName = template_definition.Name,
                                    IsUserCustom = true
                                }.AsReadOnly();
                                break;
                            case FieldDefinitionObjectTypes.FieldSet:
                                definition = new FieldSetDefinition((ReadOnlyFieldSetDefinition)template_definition)
                                {
                                    Name = source_field.FieldName,
                                    TemplateName = template_definition.Name,
                                    IsUserCustom = true
                                }.AsReadOnly();
                                break;
                            default:
                                // An unusable template leaves definition null, so the entry falls
                                // through to the synthesised definition built from its saved
                                // ObjectType.
                                logger.LogWarning($"Template '{template_definition.Name}' object type '{template_definition.ObjectType}' is invalid");
                                break;
                        }
                    }
                    else
                    {
                        // A missing template is only a warning; the entry still gets a synthesised
                        // definition below instead of being dropped here.
                        logger.LogWarning($"Could not find template '{source_field.TemplateName}' for field '{source_field.FieldName}'");
                    }
                }
            }

            // Starts from the saved type; the next block may replace it with the definition's
            // type.
            var object_type = source_field.ObjectType;

            if (definition != null)
            {
                var def_object_type = ConvertFieldDefinitionTypeToFieldSettingsType(definition.ObjectType);
                // The definition wins over saved settings. Example: a saved TargetField matched to
                // a FieldSet definition becomes a FieldSet, and its saved Value and SelectedType
                // go unused. A definition of unknown kind turns object_type into Invalid, which
                // drops the field at the end.
                if (object_type != def_object_type)
                {
                    logger.LogWarning($"Forcing field '{source_field.FieldName}' object type '{object_type}' to match definition type '{def_object_type}'");
                    object_type = def_object_type;
                }
            }

            // Used when neither a name match nor a template produced a definition. A target field
            // gets one built from its saved types, lookup flag and selected type, with no static
            // value, zero lengths and Allowed as the requirement. A field set gets one that
            // accepts arbitrary child names. Any other saved type leaves definition null and the
            // field is dropped below.
            if (definition == null)
            {
                switch (object_type)
                {
                    case UploadFieldObjectTypes.TargetField:
                        definition = new TargetFieldDefinition(source_field.FieldName, true)
                        {
                            DefaultToStaticValue = false,
                            StaticValueDefault = string.Empty,
                            FieldTypes = source_field.AvailableTypes ?? Array.Empty<string>(),
                            IsCustomLookup = source_field.StaticLookup,
                            DefaultFieldType = source_field.SelectedType,
                            SystemMaxLength = 0,
                            UserMaxLengthDefault = 0,
                            ValueRequired = ValueRequiredTypes.Allowed,
                            ValueRequiredDefault = ValueRequiredTypes.Allowed
                        }.AsReadOnly();
                        break;

                    case UploadFieldObjectTypes.FieldSet:
                        definition = new FieldSetDefinition(source_field.FieldName, true)
                        {
                            AllowArbitraryFieldNameEntry = true
                        }.AsReadOnly();
                        break;
                }
            }

            // Saved settings supply the per-job state (selected type, ignored flag, value), while
            // the resolved definition supplies the structure and rules.
            switch (object_type)
            {
                case UploadFieldObjectTypes.TargetField:
                    var target_field = new TargetField()
                    {
                        Name = source_field.FieldName,
                        Definition = (ReadOnlyTargetFieldDefinition)definition,
                        SelectedType = source_field.SelectedType,
                        IsIgnored = source_field.IsIgnored,
                        Value = source_field.Value
                    };
                    return target_field;

                case UploadFieldObjectTypes.FieldSet:
                    var field_set = new FieldSet()
                    {
                        Name = source_field.FieldName,
                        Definition = (ReadOnlyFieldSetDefinition)definition,
                        IsIgnored = source_field.IsIgnored
                    };

                    // A null or empty child list produces an empty set. Otherwise each child is
                    // resolved against this set's own definition, so names are looked up one
                    // nesting level at a time.
                    if ((source_field.Fields != null)
                        && source_field.Fields.Any())
                    {
                        foreach (var list_map in source_field.Fields)
                        {
                            var field = GetFieldObjectFromSettings(list_map, field_set.Definition, logger);
                            if (field != null)
                            {
                                field_set.Add(field);
                            }
                        }
                    }

                    return field_set;
            }

            // Reached only for types other than TargetField and FieldSet. Both callers check for
            // null and skip the entry, so one bad entry does not stop its siblings from loading.
            logger.LogWarning($"Unable to add field '{source_field.FieldName}', object type '{object_type}' is not valid");

            return null;
        }

        /// <summary>
        /// Returns a mutable copy made by the matching copy constructor. Unknown kinds throw a
        /// plain Exception instead of mapping to a default.
        /// </summary>
        internal static ICoreFieldDefinitionObject ConvertToCoreFieldDefinitionObject(ICoreReadOnlyFieldDefinitionObject definition)
        {
            switch (definition.ObjectType)
            {
                case FieldDefinitionObjectTypes.TargetField:
                    return new TargetFieldDefinition((ReadOnlyTargetFieldDefinition)definition);

                case FieldDefinitionObjectTypes.FieldSet:
                    return new FieldSetDefinition((ReadOnlyFieldSetDefinition)definition);

                default:
                    throw new Exception($"Field definition object type '{definition.ObjectType}' is invalid");
            }
        }

        /// <summary>
        /// Overload for runtime fields: copies the definition attached to the field. Any field
        /// object other than TargetField or FieldSet throws ArgumentException.
        /// </summary>
        internal static ICoreFieldDefinitionObject ConvertToCoreFieldDefinitionObject(ICoreFieldObject field)
        {
            if (field is TargetField target_field)
            {
                return new TargetFieldDefinition(target_field.Definition);
            }
            if (field is FieldSet field_set)
            {
                return new FieldSetDefinition(field_set.Definition);
            }
            throw new ArgumentException($"Field object type '{field.GetType().Name}' is invalid");
        }

        /// <summary>
        /// Always returns a non-null ConnectorSettings. If the operation context throws while
        /// filling it, the error is logged and whatever was added before the exception is still
        /// returned.
        /// </summary>
        public static ConnectorSettings InitialiseConnectionSettings(IOperationContext operation_context, ConnectorContext context, ILogger logger)
        {
            var connection_settings = new ConnectorSettings(logger);

            try
            {
                operation_context.ConnectionSettings(context, connection_settings);
            }
            catch (Exception ex)
            {
                logger.LogError("Initialise connection settings failed Ex={ex}", ex);
            }

            return connection_settings;
        }

        /// <summary>
        /// A null action_provider is allowed and yields an empty settings collection without
        /// logging anything.
        /// </summary>
        public static ConnectorSettings InitialiseActionSettings(IOperationContext operation_context, IActionProvider action_provider, ConnectorContext context, ILogger logger)
        {
            var action_settings = new ConnectorSettings(logger);

            try
            {
                action_provider?.SettingDefinitions(context, action_settings);
            }
            catch (Exception ex)
            {
                logger.LogError("Initialise action settings failed. Ex={ex}", ex);
            }

            return action_settings;
        }

        /// <summary>
        /// Runs a single-document import for a job and blocks until it finishes. Connection and
        /// action stores wrap the same import_profile.ConnectorSettings but are scoped to the
        /// Connection and ImportDocument categories, so each side sees only its own entries. File
        /// lists are split on '|' with empty entries removed. For example, "a.pdf||b.pdf|" becomes
        /// ["a.pdf", "b.pdf"], and a null list becomes an empty array.
        /// </summary>
        public static JobImportDocumentResult ImportFileFromConnector(ConnectorActionExecutorFactory connector_action_executor_factory, PriraTor.Configuration.Models.JobConfiguration job, ImportConnectorProfile import_profile, string import_folder, PlaceholderReplacer placeholder_replacer, ConnectorUIContext ui_context, ILogger logger)
        {
            try
            {
                var request = new JobImportDocumentRequest()
                {
                    ConnectorId = import_profile.ConnectorId,
                    ConnectionProfileReference = import_profile.ConnectionProfileReference,
                    LocalConnectionId = new ConnectionIdBuilder().ForImportConnectorProfile(import_profile),
                    LocalConnectionSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(import_profile.ConnectorId, ConnectorSettingCategories.Connection, import_profile.ConnectorSettings, logger),
                    ActionId = import_profile.ConnectorActionId,
                    ActionSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(import_profile.ConnectorId, ConnectorSettingCategories.ImportDocument, import_profile.ConnectorSettings, logger),
                    PlaceholderReplacer = placeholder_replacer,
                    UIContext = ui_context,
                    ImportDirectory = import_folder,
                    FilesToImport = job.FilesToImport?.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>(),
                    FilesToDelete = job.FilesToDelete?.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>()
                };

                var handler = new JobImportDocumentHandler(logger);

                // GetAwaiter().GetResult() blocks the calling thread and rethrows the task's
                // original exception, not an AggregateException, so the catch below sees the real
                // error.
                var result = connector_action_executor_factory
                    .Create(handler)
                    .ExecuteAsync(request)
                    .GetAwaiter().GetResult();

                return result;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);

                // Failures are returned, not thrown. The message combines the connector id with
                // the exception message, so callers must check Result instead of relying on an
                // exception.
                var result = new JobImportDocumentResult()
                {
                    Result = ActionProviderResult.Error,
                    ErrorMessage = "Import document from " + import_profile.ConnectorId + " exception - " + ex.Message
                };

                return result;
            }
        }

        /// <summary>
        /// Sends one document to the job's output connector and blocks until done. The connector id
        /// comes from job.IntegrationType, and both stores read job.ConnectorSettings, split into
        /// Connection and OutputDocument categories. References from an earlier import are passed
        /// on as ImportDocumentReferences.
        /// </summary>
        public static JobOutputDocumentResult OutputToConnector(ConnectorActionExecutorFactory connector_action_executor_factory, PriraTor.Configuration.Models.JobConfiguration job, string document_path, IIntegrationDocumentReferences previous_document_references, PlaceholderReplacer placeholder_replacer, ExtendedParameters document_properties, ConnectorUIContext ui_context, ILogger logger)
        {
            try
            {
                var request = new JobOutputDocumentRequest()
                {
                    ConnectorId = job.IntegrationType,
                    ConnectionProfileReference = job.OutputConnectionProfileReference,
                    LocalConnectionId = new ConnectionIdBuilder().ForJob(job),
                    LocalConnectionSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(job.IntegrationType, ConnectorSettingCategories.Connection, job.ConnectorSettings, logger),
                    ActionId = job.ConnectorOutputActionId,
                    ActionSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(job.IntegrationType, ConnectorSettingCategories.OutputDocument, job.ConnectorSettings, logger),
                    PlaceholderReplacer = placeholder_replacer,
                    UIContext = ui_context,
                    DocumentPath = document_path,
                    ImportDocumentReferences = previous_document_references,
                    DocumentProperties = document_properties
                };

                var handler = new JobOutputDocumentHandler(logger);

                var result = connector_action_executor_factory
                    .Create(handler)
                    .ExecuteAsync(request)
                    .GetAwaiter().GetResult();

                return result;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);

                var result = new JobOutputDocumentResult()
                {
                    Result = ActionProviderResult.Error,
                    ErrorMessage = "Output document to " + job.IntegrationType + " exception - " + ex.Message
                };

                return result;
            }
        }

        /// <summary>
        /// Asynchronous multi-document import for a job. The action store uses the ImportDocuments
        /// category, not the ImportDocument category used by the single-file import. Only Result
        /// and ErrorMessage are copied from the executor's result. A cancellation surfacing as
        /// OperationCanceledException is caught below and returned as an Error result, not
        /// rethrown.
        /// </summary>
        public static async Task<ImportedDocumentsResult> ImportDocumentsForJobAsync(ConnectorActionExecutorFactory connector_action_executor_factory, PriraTor.Configuration.Models.JobConfiguration job, ImportConnectorProfile import_profile, string import_folder, PlaceholderReplacer placeholder_replacer, ConnectorUIContext ui_context, System.Threading.CancellationToken cancellation_token, ILogger logger)
        {
            try
            {
                var request = new JobImportDocumentsRequest()
                {
                    ConnectorId = import_profile.ConnectorId,
                    ConnectionProfileReference = import_profile.ConnectionProfileReference,
                    LocalConnectionId = new ConnectionIdBuilder().ForImportConnectorProfile(import_profile),
                    LocalConnectionSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(import_profile.ConnectorId, ConnectorSettingCategories.Connection, import_profile.ConnectorSettings, logger),
                    ActionId = import_profile.ConnectorActionId,
                    ActionSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(import_profile.ConnectorId, ConnectorSettingCategories.ImportDocuments, import_profile.ConnectorSettings, logger),
                    PlaceholderReplacer = placeholder_replacer,
                    UIContext = ui_context,
                    ImportDirectory = import_folder,
                    FilesToImport = job.FilesToImport?.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>(),
                    FilesToDelete = job.FilesToDelete?.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>()
                };

                var handler = new JobImportDocumentsHandler();

                // ConfigureAwait(false) lets the continuation run without the captured
                // synchronisation context.
                var result = await connector_action_executor_factory
                    .Create(handler)
                    .ExecuteAsync(request, cancellation_token)
                    .ConfigureAwait(false);

                return new ImportedDocumentsResult()
                {
                    Result = result.Result,
                    ErrorMessage = result.ErrorMessage
                };
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);

                return ImportedDocumentsResult.Error("Import document from " + import_profile.ConnectorId + " exception - " + ex.Message);
            }
        }

        /// <summary>
        /// Same flow as ImportDocumentsForJobAsync, but as an extension on the factory; the file
        /// lists come from the route configuration instead of a job.
        /// </summary>
        public static async Task<ImportedDocumentsResult> ImportDocumentsForRoute(this ConnectorActionExecutorFactory connector_action_executor_factory, PriraTor.Configuration.Models.RouteConfiguration route, ImportConnectorProfile import_profile, string import_folder, PlaceholderReplacer placeholder_replacer, ConnectorUIContext ui_context, System.Threading.CancellationToken cancellation_token, ILogger logger)
        {
            try
            {
                var request = new RouteImportDocumentsRequest()
                {
                    ConnectorId = import_profile.ConnectorId,
                    ConnectionProfileReference = import_profile.ConnectionProfileReference,
                    LocalConnectionId = new ConnectionIdBuilder().ForImportConnectorProfile(import_profile),
                    LocalConnectionSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(import_profile.ConnectorId, ConnectorSettingCategories.Connection, import_profile.ConnectorSettings, logger),
                    ActionId = import_profile.ConnectorActionId,
                    ActionSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(import_profile.ConnectorId, ConnectorSettingCategories.ImportDocuments, import_profile.ConnectorSettings, logger),
                    PlaceholderReplacer = placeholder_replacer,
                    UIContext = ui_context,
                    ImportDirectory = import_folder,
                    FilesToImport = route.FilesToImport?.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>(),
                    FilesToDelete = route.FilesToDelete?.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>()
                };

                var handler = new RouteImportDocumentsHandler();

                var result = await connector_action_executor_factory.Create(handler)
                    .ExecuteAsync(request, cancellation_token)
                    .ConfigureAwait(false);

                return new ImportedDocumentsResult()
                {
                    Result = result.Result,
                    ErrorMessage = result.ErrorMessage
                };
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);

                return ImportedDocumentsResult.Error("Import document from " + import_profile.ConnectorId + " exception - " + ex.Message);
            }
        }

        /// <summary>
        /// Sends one document to a route's output profile and blocks on the result. Unlike the job
        /// variant, it passes no earlier document references and supplies the kfi_output_data_query
        /// to the request. The full ConnectorActionResult is returned as produced by the executor.
        /// </summary>
        public static ConnectorActionResult OutputDocumentForRoute(ConnectorActionExecutorFactory connector_action_executor_factory, OutputConnectorProfileConfiguration output_profile, string document_path, PlaceholderReplacer placeholder_replacer, ExtendedParameters document_properties, ConnectorUIContext ui_context, IKfiOutputDataQuery kfi_output_data_query, ILogger logger)
        {
            try
            {
                var request = new RouteOutputDocumentRequest()
                {
                    ConnectorId = output_profile.ConnectorId,
                    ConnectionProfileReference = output_profile.ConnectionProfileReference,
                    LocalConnectionId = new ConnectionIdBuilder().ForOutputConnectorProfile(output_profile),
                    LocalConnectionSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(output_profile.ConnectorId, ConnectorSettingCategories.Connection, output_profile.ConnectorSettings, logger),
                    ActionId = output_profile.ConnectorActionId,
                    ActionSettingsStore = new ConnectorIdAndCategoryAwareSettingsStore(output_profile.ConnectorId, ConnectorSettingCategories.OutputDocument, output_profile.ConnectorSettings, logger),
                    PlaceholderReplacer = placeholder_replacer,
                    UIContext = ui_context,
                    DocumentPath = document_path,
                    DocumentProperties = document_properties,
                    KfiOutputDataQuery = kfi_output_data_query
                };

                var handler = new RouteOutputDocumentHandler();

                var result = connector_action_executor_factory
                    .Create(handler)
                    .ExecuteAsync(request)
                    .GetAwaiter()
                    .GetResult();

                return result;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);

                var result = new ConnectorActionResult()
                {
                    Result = ActionProviderResult.Error,
                    ErrorMessage = "Output document to " + output_profile.ConnectorId + " exception - " + ex.Message
                };

                return result;
            }
        }

        /// <summary>
        /// Runs a table query with caller-supplied settings stores instead of building them from a
        /// profile. No local connection id is sent. The executor's full result is returned, and
        /// exceptions, including cancellation, become an Error result.
        /// </summary>
        public static async Task<TableQueryResult> ExecuteTableQueryAsync(ConnectorActionExecutorFactory connector_action_executor_factory, string connector_id, string action_id, ConnectionProfileReference connection_profile_reference, IConnectorSettingsStore local_connection_settings_store, IConnectorSettingsStore action_settings_store, PlaceholderReplacer placeholder_replacer, ConnectorUIContext ui_context, System.Threading.CancellationToken cancellation_token, ILogger logger)
        {
            try
            {
                var request = new TableQueryRequest()
                {
                    ConnectorId = connector_id,
                    ConnectionProfileReference = connection_profile_reference,
                    LocalConnectionId = null, // no local connection id for the moment
                    LocalConnectionSettingsStore = local_connection_settings_store,
                    ActionId = action_id,
                    ActionSettingsStore = action_settings_store,
                    PlaceholderReplacer = placeholder_replacer,
                    UIContext = ui_context
                };

                var handler = new TableQueryHandler();

                var result = await connector_action_executor_factory
                    .Create(handler)
                    .ExecuteAsync(request, cancellation_token)
                    .ConfigureAwait(false);

                return result;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);

                var result = new TableQueryResult
                {
                    Result = ActionProviderResult.Error,
                    ErrorMessage = "Table query exception - " + ex.Message
                };

                return result;
            }
        }

        /// <summary>
        /// Appends each mapped reference to target_references in enumeration order. This method
        /// does no de-duplication, so any handling of repeats is left to the target's Add.
        /// </summary>
        public static void AppendIntegrationDocumentReferences(DocumentReferences source_references, IIntegrationDocumentReferences target_references)
        {
            foreach (var source_reference in source_references)
            {
                target_references.Add(DocumentReferencesMapper.Map(source_reference));
            }
        }
    }
}
