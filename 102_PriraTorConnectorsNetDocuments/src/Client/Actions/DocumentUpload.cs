/*
 * Adds a document-upload action for NetDocuments: it declares the upload settings and built-in
 * fields, adds custom fields from cabinet attribute definitions, offers pickers for field values,
 * and uploads in one of three modes. UploadDocumentAsync reads the checkbox settings and field
 * values into DocumentUploadFields through LoadSettings and LoadFields. It then either creates a
 * new document (mapping custom fields to attribute ids and walking a sub-folder path), replaces
 * the contents of an existing document, or checks out, versions, updates and checks in an existing
 * document. Each public action builds its own client from the connector. Every failed ClientResult
 * is logged, shown to the user unless it was cancelled, and turned into an ActionResult. The
 * nested FieldNames and SettingIds constants tie the definition methods to the methods that read
 * the values back.
 */
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.NetDocuments.ApiClients.Models;
using PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;
using PriraTor.Connectors.NetDocuments.Client.Actions.Upload;
using PriraTor.Connectors.NetDocuments.Common;
using PriraTor.Connectors.NetDocuments.UI;
using PriraTor.Connectors.NetDocuments.UI.WPF;
using PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using Microsoft.Extensions.Logging;
using CommonFunctions = PriraTor.Connectors.NetDocuments.Common.CommonFunctions;

namespace PriraTor.Connectors.NetDocuments.Client.Actions
{
    /// <summary>
    /// Sealed upload action. Its only state is the connector, so every public method starts fresh
    /// with a new client and keeps nothing between calls.
    /// </summary>
    internal sealed class DocumentUpload : IAsyncUploadDocument
    {
        /// <summary>
        /// Each public method calls CreateClient on this connector. When that returns false, the
        /// method returns Cancelled without a message of its own.
        /// </summary>
        private readonly Connector _connector;

        public DocumentUpload(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers six checkbox settings whose ids come from SettingIds. LoadSettings and
        /// LoadFields read them back by those same ids, so an id changed here must change there
        /// too. The method always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddCheckBoxSetting(SettingIds.CreateMissingFolders, "Create missing folders", "Automatically create missing folders in sub folder path instead of failing upload", "true", "false");
            upload_settings.AddCheckBoxSetting(SettingIds.AddToRecentDocumentsList, "Add to recent documents list", "Add the document to the user's recent document list", "true", "false");
            upload_settings.AddCheckBoxSetting(SettingIds.AllowClosedCustomAttributeValues, "Allow closed custom attribute values", "Allow closed custom attribute values be used instead of failing upload", "true", "false");
            upload_settings.AddCheckBoxSetting(SettingIds.AllowIncompleteProfile, "Allow incomplete profile", "Allow upload to succeed when one or more required attributes are missing", "true", "false");
            upload_settings.AddCheckBoxSetting(SettingIds.IgnoreProfileErrors, "Ignore profile errors", "Ignore invalid profile information instead of failing upload", "true", "false");
            // The only setting that passes an explicit @default of true. The other five rely on
            // the default of AddCheckBoxSetting's own parameter.
            upload_settings.AddCheckBoxSetting(SettingIds.SanitiseDocumentName, "Sanitise document name", "Strip invalid characters from the document name instead of failing upload", "true", "false", @default: true);
            return true;
        }

        /// <summary>
        /// Reads only CreateMissingFolders. The other five settings are read in LoadFields instead.
        /// UploadDocumentAsync passes this flag to ResolveFolderIdAsync to decide whether an
        /// unmatched path segment creates a folder.
        /// </summary>
        private static DocumentUploadSettings LoadSettings(ISettings upload_settings)
        {
            return new DocumentUploadSettings
            {
                CreateMissingFolders = upload_settings[SettingIds.CreateMissingFolders].Checked,
            };
        }

        /// <summary>
        /// Declares the fixed upload fields. Any field type is allowed, and users may also type
        /// arbitrary field names. Names not matched in BrowseStaticFieldValue's switch fall to its
        /// custom-attribute lookup.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AvailableFieldTypes = FieldTypes.All;
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            // Upload Mode defaults to the display name of CreateNew. ParseUploadMode matches
            // display names, so this default reads back as CreateNew.
            upload_field_set.AddField(FieldNames.UploadMode, UploadMode.CreateNew.GetDisplayName(), required: true, FieldTypes.StringOnly, FieldTypes.String, 0, 0, ValueRequiredTypes.Never, ignorable: true);
            upload_field_set.AddField(FieldNames.Name, "", required: false, FieldTypes.StringOnly, FieldTypes.String);
            // Parent Container and Parent Document are ignorable. UploadDocumentAsync checks
            // IsIgnored on Parent Container to decide whether to build a profile of custom
            // attributes.
            upload_field_set.AddField(FieldNames.ParentContainer, "", required: false, FieldTypes.StringOnly, FieldTypes.String, 0, 0, ValueRequiredTypes.Never, ignorable: true);
            upload_field_set.AddField(FieldNames.ParentDocument, "", required: false, FieldTypes.StringOnly, FieldTypes.String, 0, 0, ValueRequiredTypes.Never, ignorable: true);
            upload_field_set.AddField(FieldNames.SubFolderPath, "", required: false, FieldTypes.StringOnly, FieldTypes.String);
            upload_field_set.AddField(FieldNames.AccessControlList, "", required: false, FieldTypes.StringOnly, FieldTypes.String);
            upload_field_set.AddField(FieldNames.AccessControlListStatus, "", required: false, FieldTypes.StringOnly, FieldTypes.String);
            upload_field_set.AddField(FieldNames.CheckoutComment, "", required: false, FieldTypes.StringOnly, FieldTypes.String);
            upload_field_set.AddField(FieldNames.VersionName, "", required: false, FieldTypes.StringOnly, FieldTypes.String);
            upload_field_set.AddField(FieldNames.Email, "", required: false, FieldTypes.StringOnly, FieldTypes.String);
            // Sent Date is the only date-typed field. LoadDocument passes it on as a raw string,
            // while LoadDocumentInfo parses it with DateTime.Parse for the replace and new-version
            // metadata update.
            upload_field_set.AddField(FieldNames.SentDate, "", required: false, FieldTypes.DateOnly, FieldTypes.Date);

            return ActionResult.OK;
        }

        /// <summary>
        /// Adds one custom field per custom attribute definition reachable from the Parent
        /// Container value. A folder or workspace id is resolved to its cabinets through the
        /// container info. Any other id is treated as a cabinet id directly. Exceptions are logged
        /// and shown, and the method returns Cancelled.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            try
            {
                // The client is created before the container check, so a connection failure
                // cancels even when no container is set.
                if (!_connector.CreateClient(context, connection_settings, out NetDocumentsClient? client))
                {
                    return ActionResult.Cancelled;
                }

                // Read from BuiltinFields here, whereas BrowseStaticFieldValue and
                // UploadDocumentAsync read the same name from Fields.
                string? current_container_id = current_field_set.BuiltinFields[FieldNames.ParentContainer].Value;

                // A null or empty container cancels with both a log warning and a user message,
                // because no cabinet can be found without it.
                if (string.IsNullOrEmpty(current_container_id))
                {
                    context.Logger.LogWarning("A valid Container ID is required to perform this operation");
                    context.LogUserErrorMessage("A valid Container ID is required to perform this operation");
                    return ActionResult.Cancelled;
                }

                // The same IsFolderIdOrEnvId test picks the folder branch or the cabinet branch
                // throughout this class. Ids it rejects are handled as cabinet ids.
                if (CommonFunctions.IsFolderIdOrEnvId(current_container_id))
                {
                    ClientResult<DocumentModel> info_result = await client.ContainerGetInfoAsync(current_container_id, cancellationToken: cancellation_token).ConfigureAwait(false);
                    // Shared failure pattern: the user sees the error only when the call was not
                    // cancelled, the warning is always logged, and the client result is converted
                    // to the matching ActionResult.
                    if (!info_result.Success)
                    {
                        if (!info_result.Cancelled)
                        {
                            context.LogUserErrorMessage(info_result.ErrorMessage);
                        }
                        context.Logger.LogWarning(info_result.ErrorMessage);
                        return info_result.ToActionResult();
                    }

                    DocumentModel? folder_object = info_result.Value;

                    // A null document, location set or cabinet list gives an empty list, so no
                    // fields are added and the method still returns OK. With several cabinets, the
                    // definitions of all of them are merged, and AddCustomField skips names
                    // already present.
                    foreach (Principal cabinet in folder_object?.Locations?.Cabinets ?? new())
                    {
                        ClientResult<List<CustomAttributeDefinition>?> ca_result = await client.CabinetCustomAttributesGetAsync(cabinet.Guid, cancellation_token).ConfigureAwait(false);
                        if (!ca_result.Success)
                        {
                            if (!ca_result.Cancelled)
                            {
                                context.LogUserErrorMessage(ca_result.ErrorMessage);
                            }
                            context.Logger.LogWarning(ca_result.ErrorMessage);
                            // A failure on any cabinet stops the loop at once. Fields added for
                            // earlier cabinets stay in custom_fields.
                            return ca_result.ToActionResult();
                        }

                        foreach (CustomAttributeDefinition attribute in ca_result.Value)
                        {
                            AddCustomField(attribute, custom_fields, context);
                        }
                    }
                }
                else
                {
                    // This cabinet lookup is used only as an existence and access check: its value
                    // is not read, but its failure stops the method before attributes are fetched.
                    ClientResult<CabinetInfo> info_result = await client.CabinetInfoGetAsync(current_container_id, cancellation_token).ConfigureAwait(false);
                    if (!info_result.Success)
                    {
                        if (!info_result.Cancelled)
                        {
                            context.LogUserErrorMessage(info_result.ErrorMessage);
                        }
                        context.Logger.LogWarning(info_result.ErrorMessage);
                        return info_result.ToActionResult();
                    }

                    // The container id itself is passed as the cabinet id when it is not a folder
                    // or workspace id.
                    ClientResult<List<CustomAttributeDefinition>?> ca_result = await client.CabinetCustomAttributesGetAsync(current_container_id, cancellation_token).ConfigureAwait(false);
                    if (!ca_result.Success)
                    {
                        if (!ca_result.Cancelled)
                        {
                            context.LogUserErrorMessage(ca_result.ErrorMessage);
                        }
                        context.Logger.LogWarning(ca_result.ErrorMessage);
                        return ca_result.ToActionResult();
                    }

                    foreach (CustomAttributeDefinition attribute in ca_result.Value)
                    {
                        AddCustomField(attribute, custom_fields, context);
                    }
                }

                return ActionResult.OK;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.Message);
                context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {ex.Message}");
                return ActionResult.Cancelled;
            }
        }

        /// <summary>
        /// Maps an attribute type to one of the FieldTypes names. Boolean, Date and Integer map to
        /// themselves, while null and every other type become String. For example, a Date attribute
        /// gives "Date" and a null type gives "String". Guid is never produced here.
        /// </summary>
        private static string ResolveType(CustomAttributeDefinition.TypeEnum? type) => type switch
        {
            CustomAttributeDefinition.TypeEnum.Boolean => FieldTypes.Boolean,
            CustomAttributeDefinition.TypeEnum.Date => FieldTypes.Date,
            CustomAttributeDefinition.TypeEnum.Integer => FieldTypes.Integer,
            _ => FieldTypes.String
        };

        /// <summary>
        /// Adds the attribute as an ignorable custom field named after attribute.Name, unless a
        /// field with that name already exists. Repeated calls and attributes shared by several
        /// cabinets therefore add each name once. BrowseStaticFieldValue and LoadCustomAttributes
        /// later find the attribute again by this name.
        /// </summary>
        private void AddCustomField(CustomAttributeDefinition attribute, ICustomFields custom_fields, IContext context)
        {
            if (!custom_fields.Contains(attribute.Name))
            {
                string type = ResolveType(attribute.Type);
                // IsRequired is nullable: only an explicit true gives Always, and null or false
                // gives Never. The field itself is always added with required: false.
                ValueRequiredTypes value_required = attribute.IsRequired.HasValue && attribute.IsRequired.Value == true ? ValueRequiredTypes.Always : ValueRequiredTypes.Never;

                context.Logger.LogInformation("Adding custom field for attribute {Id} '{Name}'", attribute.Id, attribute.Name);
                // A null MaxLength is passed as 0 through GetValueOrDefault.
                custom_fields.AddField(attribute.Name, "", required: false, FieldTypes.All, type, attribute.MaxLength.GetValueOrDefault(), 0, value_required, ignorable: true);
            }
        }

        /// <summary>
        /// Synchronous picker for a single field value. Parent Container and Parent Document open a
        /// browse window, and Upload Mode opens a mode picker. Any other name is looked up as a
        /// repository profile attribute, and a searchable list of its values is shown. OK is
        /// returned only when a value was chosen. Every other path reaches the Cancelled at the
        /// end. Client calls here block with GetAwaiter().GetResult() and pass no cancellation
        /// token.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string? field_value)
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out NetDocumentsClient? client))
                {
                    return ActionResult.Cancelled;
                }

                // Built-in names are matched first. A custom attribute whose name equals one of
                // the FieldNames strings is therefore handled as the built-in field, not by the
                // default branch.
                switch (field_name)
                {
                    case FieldNames.ParentContainer:
                        // Containers may be cabinets, folders or workspaces. The chosen item's Id
                        // becomes the Parent Container value that the other methods test with
                        // IsFolderIdOrEnvId.
                        BrowseObjectDefinition[] browse_types = [BrowseTypes.CABINET, BrowseTypes.FOLDER, BrowseTypes.WORKSPACE];
                        NetDocumentsBrowseWindowMediator container_mediator = new(context.Logger, client, browse_types);
                        (ActionResult result, IViewerItem? item) = context.GetService<IBrowseWindowService>().ShowBrowseWindow(container_mediator, ownerWindowHandle: context.OwnerWindowHandle);
                        if (result == ActionResult.OK)
                        {
                            field_value = item.Id;
                            return ActionResult.OK;
                        }
                        break;

                    case FieldNames.ParentDocument:
                        // Variables declared in one switch section are in scope for the whole
                        // switch block. That is why browse_types, result and item are assigned
                        // here rather than declared again.
                        browse_types = [BrowseTypes.DOCUMENT];
                        NetDocumentsBrowseWindowMediator document_mediator = new(context.Logger, client, browse_types);
                        (result, item) = context.GetService<IBrowseWindowService>().ShowBrowseWindow(document_mediator, ownerWindowHandle: context.OwnerWindowHandle);
                        if (result == ActionResult.OK)
                        {
                            field_value = item.Id;
                            return ActionResult.OK;
                        }
                        break;

                    case FieldNames.UploadMode:
                        // A null result means nothing was picked. The code then breaks to the
                        // final Cancelled and leaves field_value unchanged.
                        string? result_value = UploadModeExtensions.PickUploadModeName(context);
                        if (result_value != null)
                        {
                            field_value = result_value;
                            context.Logger.LogInformation("Item returned = " + field_value);
                            return ActionResult.OK;
                        }
                        break;

                    default:
                        // The default branch needs the container to find the repository whose
                        // profile attributes define the field being browsed.
                        string container_id = current_field_set.Fields[FieldNames.ParentContainer].Value;
                        if (string.IsNullOrEmpty(container_id))
                        {
                            context.Logger.LogWarning("A valid Container ID is required to perform this operation");
                            context.LogUserErrorMessage("A valid Container ID is required to perform this operation");
                            return ActionResult.Cancelled;
                        }

                        // The repository id comes from the first repository in the folder's
                        // locations, or from the cabinet's RepositoryId. It stays null when the
                        // response lacks either.
                        string? repository_id = null;

                        if (CommonFunctions.IsFolderIdOrEnvId(container_id))
                        {
                            ClientResult<DocumentModel> info_result = client.ContainerGetInfoAsync(container_id).GetAwaiter().GetResult();
                            if (!info_result.Success)
                            {
                                if (!info_result.Cancelled)
                                {
                                    context.LogUserErrorMessage(info_result.ErrorMessage);
                                }
                                context.Logger.LogWarning(info_result.ErrorMessage);
                                return info_result.ToActionResult();
                            }

                            // Only the first repository listed is used. Others in Locations are
                            // ignored.
                            repository_id = info_result.Value?.Locations?.Repositories?.FirstOrDefault()?.Guid;
                        }
                        else
                        {
                            ClientResult<CabinetInfo> info_result = client.CabinetInfoGetAsync(container_id).GetAwaiter().GetResult();
                            if (!info_result.Success)
                            {
                                if (!info_result.Cancelled)
                                {
                                    context.LogUserErrorMessage(info_result.ErrorMessage);
                                }
                                context.Logger.LogWarning(info_result.ErrorMessage);
                                return info_result.ToActionResult();
                            }

                            repository_id = info_result.Value?.RepositoryId;
                        }

                        // Fetches all profile attributes of the repository. The field is then
                        // matched by exact, case-sensitive name, just as AddCustomField named it
                        // from the attribute definition.
                        ClientResult<List<ProfileAttributeModel>?> pa_result = client.RepositoryGetProfileAttributesAsync(repository_id).GetAwaiter().GetResult();
                        if (!pa_result.Success)
                        {
                            if (!pa_result.Cancelled)
                            {
                                context.LogUserErrorMessage(pa_result.ErrorMessage);
                            }
                            context.Logger.LogWarning(pa_result.ErrorMessage);
                            return pa_result.ToActionResult();
                        }

                        ProfileAttributeModel? attribute = pa_result.Value?.FirstOrDefault(x => x.Name == field_name);

                        // When no attribute has this name, the code breaks to the final Cancelled
                        // without a message.
                        if (attribute is not null)
                        {
                            // The v2 attribute id is translated to v1 form once. The lambda below
                            // captures this id and repository_id, so each search reuses them.
                            string id = ApiClients.CommonFunctions.TranslateCustomAttributeIdV2ToV1(attribute.Id);
                            SearchCustomAttributeValuesViemModel search_mediator = new();
                            SearchWindowPresenter<SearchCustomAttributeValuesViemModel> search_presenter = new(context.Logger, search_mediator);
                            // The presenter calls this for every search. Each call fetches the
                            // full value list again (force_refresh is not read) and filters it
                            // locally. A failure that is not a cancellation is thrown as an
                            // exception for the presenter to handle. A cancelled call yields a
                            // null sequence.
                            search_presenter.SearchFunction = (new_query, force_refresh) => {
                                ClientResult<List<CustomAttribute>> list_result = client.RepositoryGetAttributesValuesAsync(repository_id, id).GetAwaiter().GetResult();
                                if (!list_result.Success && !list_result.Cancelled)
                                {
                                    throw new Exception(list_result.ErrorMessage);
                                }
                                // With no query or no Evaluator, the fallback predicate lets every
                                // value through.
                                return list_result.Value?.Where(new_query?.Evaluator ?? new((x) => { return true; }));
                            };

                            // The window returns a nullable bool, and only true counts as a
                            // selection. The chosen value's Key, not its display text, is stored
                            // as the field value.
                            var search_result = DialogUtil.ShowSearchWindow(context, search_presenter, null, out CustomAttribute? selected_item);
                            if (search_result.GetValueOrDefault())
                            {
                                field_value = selected_item.Key;
                                return ActionResult.OK;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.Message);
                context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);
                return ActionResult.Cancelled;
            }

            return ActionResult.Cancelled;
        }

        /// <summary>
        /// Builds DocumentUploadFields from the current field values and the five settings not read
        /// by LoadSettings. Every field is read with a null default, so empty fields arrive as
        /// null. Profile is not set here. The CreateNew branch of UploadDocumentAsync adds it later
        /// with a with expression.
        /// </summary>
        private static DocumentUploadFields LoadFields(IFieldSet field_set, ISettings upload_settings)
        {
            return new DocumentUploadFields
            {
                AddToRecent = upload_settings[SettingIds.AddToRecentDocumentsList].Checked,
                AllowClosed = upload_settings[SettingIds.AllowClosedCustomAttributeValues].Checked,
                Acl = GetFieldValue(FieldNames.AccessControlList, field_set, null),
                AclStatus = GetFieldValue(FieldNames.AccessControlListStatus, field_set, null),
                CheckoutComment = GetFieldValue(FieldNames.CheckoutComment, field_set, null),
                Email = GetFieldValue(FieldNames.Email, field_set, null),
                FailOnError = !upload_settings[SettingIds.IgnoreProfileErrors].Checked,
                ParentContainer = GetFieldValue(FieldNames.ParentContainer, field_set, null),
                ParentDocument = GetFieldValue(FieldNames.ParentDocument, field_set, null),
                PartialProfiling = upload_settings[SettingIds.AllowIncompleteProfile].Checked,
                Name = GetFieldValue(FieldNames.Name, field_set, null),
                SanitiseName = upload_settings[SettingIds.SanitiseDocumentName].Checked,
                Sent = GetFieldValue(FieldNames.SentDate, field_set, null),
                VerName = GetFieldValue(FieldNames.VersionName, field_set, null),
                FolderName = GetFieldValue(FieldNames.SubFolderPath, field_set, null),
                UploadMode = ParseUploadMode(GetFieldValue(FieldNames.UploadMode, field_set, null))
            };
        }

        /// <summary>
        /// Returns the first UploadMode, in declaration order, whose display name or member name
        /// equals the value ignoring case. For example, "createnewversion" matches the member name
        /// CreateNewVersion. Null, empty and unknown text all fall back to CreateNew.
        /// </summary>
        private static UploadMode ParseUploadMode(string? value)
        {
            foreach (UploadMode mode in Enum.GetValues<UploadMode>())
            {
                if (string.Equals(mode.GetDisplayName(), value, StringComparison.OrdinalIgnoreCase) || string.Equals(mode.ToString(), value, StringComparison.OrdinalIgnoreCase))
                {
                    return mode;
                }
            }
            return UploadMode.CreateNew;
        }

        /// <summary>
        /// Looks the field up by name in Fields and replaces a null or empty value with
        /// default_value. Every caller in this class passes null, so blanks become null rather than
        /// the empty string default.
        /// </summary>
        private static string? GetFieldValue(string field_name, IFieldSet action_field_set, string? default_value = "")
        {
            var value = action_field_set.Fields[field_name].Value;
            if (string.IsNullOrEmpty(value))
            {
                value = default_value;
            }
            return value;
        }

        /// <summary>
        /// Runs one upload in the mode read from the Upload Mode field. Settings and fields are
        /// loaded once up front. Each successful mode adds a single DOCID reference holding the
        /// document id as value, display value and url. Any exception, including a failed date
        /// parse in LoadDocumentInfo, is logged and shown, and the method returns Cancelled.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string? document_path, string? index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out NetDocumentsClient? client))
                {
                    return ActionResult.Cancelled;
                }

                var settings = LoadSettings(upload_settings);
                var fields = LoadFields(upload_field_set, upload_settings);

                switch (fields.UploadMode)
                {
                    case UploadMode.CreateNew:
                        // The profile is built only when Parent Container is present and not
                        // ignored. Otherwise Profile stays unset, and the document is posted
                        // without custom attributes.
                        if (upload_field_set.Contains(FieldNames.ParentContainer) && !upload_field_set.Fields[FieldNames.ParentContainer].IsIgnored)
                        {
                            var current_container_id = upload_field_set.Fields[FieldNames.ParentContainer].Value;

                            if (string.IsNullOrEmpty(current_container_id))
                            {
                                context.Logger.LogWarning("A valid Container ID is required to perform this operation");
                                context.LogUserErrorMessage("A valid Container ID is required to perform this operation");
                                return ActionResult.Cancelled;
                            }

                            // Despite its name, this holds a cabinet id in both branches: the
                            // first cabinet GUID of a folder, or the cabinet's own Id. It is
                            // passed to CabinetCustomAttributesGetAsync.
                            string? repository_id = null;
                            if (CommonFunctions.IsFolderIdOrEnvId(current_container_id))
                            {
                                ClientResult<DocumentModel> info_result = await client.ContainerGetInfoAsync(current_container_id, cancellationToken: cancellation_token).ConfigureAwait(false);
                                if (!info_result.Success)
                                {
                                    if (!info_result.Cancelled)
                                    {
                                        context.LogUserErrorMessage(info_result.ErrorMessage);
                                    }
                                    context.Logger.LogWarning(info_result.ErrorMessage);
                                    return info_result.ToActionResult();
                                }

                                // Only the first cabinet listed for the folder supplies the
                                // attribute definitions.
                                repository_id = info_result.Value?.Locations?.Cabinets?.FirstOrDefault()?.Guid;
                            }
                            else
                            {
                                ClientResult<CabinetInfo> info_result = await client.CabinetInfoGetAsync(current_container_id, cancellation_token).ConfigureAwait(false);
                                if (!info_result.Success)
                                {
                                    if (!info_result.Cancelled)
                                    {
                                        context.LogUserErrorMessage(info_result.ErrorMessage);
                                    }
                                    context.Logger.LogWarning(info_result.ErrorMessage);
                                    return info_result.ToActionResult();
                                }

                                repository_id = info_result.Value?.Id;
                            }

                            ClientResult<List<CustomAttributeDefinition>?> ca_result = await client.CabinetCustomAttributesGetAsync(repository_id!, cancellation_token).ConfigureAwait(false);
                            if (!ca_result.Success)
                            {
                                if (!ca_result.Cancelled)
                                {
                                    context.LogUserErrorMessage(ca_result.ErrorMessage);
                                }
                                context.Logger.LogWarning(ca_result.ErrorMessage);
                                return ca_result.ToActionResult();
                            }

                            // Turns the custom field names into attribute ids using the
                            // definitions just fetched, which is why the definitions must be
                            // loaded before the document is built.
                            var profile = LoadCustomAttributes(upload_field_set, ca_result.Value, context.Logger);

                            // The with expression copies the fields with Profile filled in and
                            // leaves every other value as LoadFields produced it.
                            fields = fields with { Profile = profile };
                        }

                        // Walks the Sub Folder Path from the parent container and gives back the
                        // id of the last folder, or the container id itself when the path is
                        // empty.
                        ClientResult<string?> fid_result = await ResolveFolderIdAsync(context, client, fields.ParentContainer!, fields.FolderName!, settings.CreateMissingFolders).ConfigureAwait(false);
                        if (!fid_result.Success)
                        {
                            if (!fid_result.Cancelled)
                            {
                                context.LogUserErrorMessage(fid_result.ErrorMessage);
                            }
                            context.Logger.LogWarning(fid_result.ErrorMessage);
                            return fid_result.ToActionResult();
                        }

                        DocumentCreate upload_doc = LoadDocument(fields);

                        // A folder or workspace id becomes the Destination. Otherwise the id, for
                        // example the original cabinet id when no path was walked, is sent as the
                        // Cabinet.
                        if (CommonFunctions.IsFolderIdOrEnvId(fid_result.Value))
                        {
                            upload_doc.Destination = fid_result.Value;
                        }
                        else
                        {
                            upload_doc.Cabinet = fid_result.Value;
                        }

                        ClientResult<DocumentModel> upload_result = await client.DocumentPostAsync(upload_doc, document_path, cancellation_token).ConfigureAwait(false);
                        if (!upload_result.Success)
                        {
                            if (!upload_result.Cancelled)
                            {
                                context.LogUserErrorMessage(upload_result.ErrorMessage);
                            }
                            context.Logger.LogWarning(upload_result.ErrorMessage);
                            return upload_result.ToActionResult();
                        }

                        // A null DocId in the response becomes an empty reference value rather
                        // than an error.
                        string id = upload_result.Value.DocId ?? "";
                        context.Logger.LogDebug($"Adding document reference: DocumentId={id}");
                        document_references.Add("DOCID", "Document ID", value: id, display_value: id, url: id, DocumentReferenceTypes.ID);

                        return ActionResult.OK;

                    case UploadMode.Replace:
                        // Replace needs an existing document id. A blank Parent Document cancels
                        // before any API call.
                        if (string.IsNullOrEmpty(fields.ParentDocument))
                        {
                            context.Logger.LogWarning("A valid Parent Document is required to replace a Document");
                            context.LogUserErrorMessage("A valid Parent Document is required to replace a Document");
                            return ActionResult.Cancelled;
                        }

                        // push the contents of the document in the document path to Netdocuments
                        ClientResult<DocumentVersion> contents_result = await client.DocumentContentsPutAsync(fields.ParentDocument, new(), document_path, cancellation_token).ConfigureAwait(false);
                        // When the contents cannot be replaced, the method stops before the
                        // reference is added or the metadata is touched.
                        if (!contents_result.Success)
                        {
                            if (!contents_result.Cancelled)
                            {
                                context.LogUserErrorMessage(contents_result.ErrorMessage);
                            }
                            context.Logger.LogWarning(contents_result.ErrorMessage);
                            return contents_result.ToActionResult();
                        }

                        // The reference is added before the optional metadata update. A metadata
                        // failure after this point returns an error with the reference already in
                        // document_references.
                        id = fields.ParentDocument;
                        context.Logger.LogDebug($"Adding document reference: DocumentId={id}");
                        document_references.Add("DOCID", "Document ID", value: id, display_value: id, url: id, DocumentReferenceTypes.ID);

                        // LoadDocumentInfo returns the body as Item1 and the query as Item2.
                        // Within this method only the CreateNew branch sets Profile, so here the
                        // update runs only when the Name field is filled. For example, Name blank
                        // and Sent Date set means no metadata call.
                        var doc_info_result = LoadDocumentInfo(fields);
                        if (doc_info_result.Item1?.Attributes?.Name != null || doc_info_result.Item1?.CustomAttributes != null)
                        {
                            context.Logger.LogDebug($"Updating metadata: DocumentId={id}");
                            ClientResult<DocumentModel> doc_info_result2 = await client.DocumentPutInfoAsync(fields.ParentDocument!, doc_info_result.Item2, doc_info_result.Item1, cancellation_token).ConfigureAwait(false);
                            if (!doc_info_result2.Success)
                            {
                                if (!doc_info_result2.Cancelled)
                                {
                                    context.LogUserErrorMessage(doc_info_result2.ErrorMessage);
                                }
                                context.Logger.LogWarning(doc_info_result2.ErrorMessage);
                                return doc_info_result2.ToActionResult();
                            }
                        }
                        return ActionResult.OK;

                    case UploadMode.CreateNewVersion:
                        // CreateNewVersion also needs an existing document id. A blank Parent
                        // Document cancels before the checkout.
                        if (string.IsNullOrEmpty(fields.ParentDocument))
                        {
                            context.Logger.LogWarning("A valid Parent Document is required to create a New Document Version");
                            context.LogUserErrorMessage("A valid Parent Document is required to create a New Document Version");
                            return ActionResult.Cancelled;
                        }

                        // check out the parent document
                        DocumentCheckout new_version_checkout_request = new()
                        {
                            Id = fields.ParentDocument,
                            Comment = fields.CheckoutComment
                        };
                        // Reuses contents_result from the Replace section, because the switch
                        // block shares one scope. The checkout response's LatestVersionNumber
                        // drives the new version name below.
                        contents_result = await client.DocumentPostCheckoutAsync(new_version_checkout_request, cancellation_token).ConfigureAwait(false);
                        if (!contents_result.Success)
                        {
                            if (!contents_result.Cancelled)
                            {
                                context.LogUserErrorMessage(contents_result.ErrorMessage);
                            }
                            context.Logger.LogWarning(contents_result.ErrorMessage);
                            return contents_result.ToActionResult();
                        }
                        // The new version is sent as official, with checkout required. The
                        // checkout above must therefore succeed first, and the checkin at the end
                        // releases it.
                        DocumentNewVersionQuery new_version_query = new()
                        {
                            Official = true,
                            CheckoutRequired = true
                        };
                        // The name is one past the latest version: LatestVersionNumber 3 gives
                        // "V4". The Version Name field is not used in this mode, while the
                        // checkout comment also becomes the version description.
                        DocumentNewVersionBody new_version_body = new()
                        {
                            VersionDescription = fields.CheckoutComment,
                            VersionName = $"V{contents_result.Value.LatestVersionNumber + 1}"
                        };
                        // Overwrites contents_result with the new-version response. The checkout
                        // result is no longer needed once the name is computed.
                        contents_result = await client.DocumentNewVersionPutAsync(fields.ParentDocument, new_version_query, new_version_body, document_path, cancellation_token).ConfigureAwait(false);
                        if (!contents_result.Success)
                        {
                            if (!contents_result.Cancelled)
                            {
                                context.LogUserErrorMessage(contents_result.ErrorMessage);
                            }
                            context.Logger.LogWarning(contents_result.ErrorMessage);
                            return contents_result.ToActionResult();

                        }
                        // Same rule as in Replace: metadata is updated only when a name or custom
                        // attributes are present.
                        doc_info_result = LoadDocumentInfo(fields);
                        if (doc_info_result.Item1?.Attributes?.Name != null || doc_info_result.Item1?.CustomAttributes != null)
                        {
                            context.Logger.LogDebug($"Updating metadata: DocumentId={fields.ParentDocument}");
                            ClientResult<DocumentModel> doc_info_result_2 = await client.DocumentPutInfoAsync(fields.ParentDocument, doc_info_result.Item2, doc_info_result.Item1, cancellation_token).ConfigureAwait(false);
                            if (!doc_info_result_2.Success)
                            {
                                if (!doc_info_result_2.Cancelled)
                                {
                                    context.LogUserErrorMessage(doc_info_result_2.ErrorMessage);
                                }
                                context.Logger.LogWarning(doc_info_result_2.ErrorMessage);
                                return doc_info_result_2.ToActionResult();
                            }
                        }

                        // Checkin is the last API call. Every earlier failure in this mode returns
                        // before reaching it.
                        DocumentCheckin checkin_request = new()
                        {
                            Id = fields.ParentDocument
                        };
                        var response = await client.DocumentPostCheckinAsync(checkin_request, null, cancellation_token).ConfigureAwait(false);
                        if (!response.Success)
                        {
                            if (!response.Cancelled)
                            {
                                context.LogUserErrorMessage(response.ErrorMessage);
                            }
                            context.Logger.LogWarning(response.ErrorMessage);
                            return response.ToActionResult();
                        }

                        // The reference is the parent document id, because the new version belongs
                        // to that document. It is added only after a successful checkin.
                        id = fields.ParentDocument;
                        context.Logger.LogDebug($"Adding document reference: DocumentId={id}");
                        document_references.Add("DOCID", "Document ID", value: id, display_value: id, url: id, DocumentReferenceTypes.ID);

                        return ActionResult.OK;
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.Message);
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Cancelled;
            }

            // Reached only when fields.UploadMode matches none of the three cases above, since
            // each case returns on every path.
            return ActionResult.OK;
        }

        /// <summary>
        /// Resolves a backslash-separated path below container_id one segment at a time. Each step
        /// lists the folders under the current id, takes the first whose name matches in the
        /// current culture ignoring case, and moves to its DocId. When a segment is missing and
        /// creation is on, a folder is created under the id searched in that step. Any failed
        /// listing, lookup or create returns that error as a string result.
        /// </summary>
        private async Task<ClientResult<string?>> ResolveFolderIdAsync(IContext context, NetDocumentsClient client, string container_id, string sub_folder_path, bool create_missing_folders)
        {
            string? folder_id = container_id;
            if (!string.IsNullOrEmpty(sub_folder_path))
            {
                // Only leading and trailing backslashes are trimmed. For example,
                // "\Matters\Letters\" becomes "Matters\Letters" and queues "Matters" then
                // "Letters".
                sub_folder_path = sub_folder_path?.Trim('\\');
                var folder_list = new Queue<string>(sub_folder_path!.Split(new[] { '\\' }));
                while (folder_list.Any())
                {
                    string? current_folder_name = folder_list.Dequeue();
                    context.Logger.LogInformation("Looking for sub folder: " + current_folder_name);
                    // Keeps the id searched in this step, because folder_id is overwritten by the
                    // match and a created folder must go under the previous level.
                    string? old_folder_id = folder_id;
                    List<DocumentModel>? folder_items = null;
                    // Folder or workspace ids are listed through their contents. Any other id is
                    // treated as a cabinet, and its top-level folders are listed instead.
                    if (CommonFunctions.IsFolderIdOrEnvId(folder_id))
                    {
                        // Results arrive in pages. Each successful page is appended, and the first
                        // failed page ends the walk with its error.
                        await foreach (var result in client.ContainerContentsGetAsync(folder_id).ConfigureAwait(false))
                        {
                            if (result.Success)
                            {
                                folder_items ??= new();
                                // Only items whose extension is "ndfld" count as folders.
                                // Documents with a matching name are ignored.
                                folder_items.AddRange(result.Value.Where(x => x.Attributes?.Ext == "ndfld"));
                            }
                            else
                            {
                                return result.AsType<string>();
                            }
                        }
                    }
                    else
                    {
                        // The cabinet is looked up first, and its returned Id, rather than the
                        // input id, is used to list top-level folders.
                        ClientResult<CabinetInfo> cabinet_result = await client.CabinetInfoGetAsync(folder_id).ConfigureAwait(false);
                        if (!cabinet_result.Success)
                        {
                            return cabinet_result.AsType<string>();
                        }

                        await foreach (var result in client.CabinetTopLevelFolderGetAsync(cabinet_result.Value.Id).ConfigureAwait(false))
                        {
                            if (result.Success)
                            {
                                folder_items ??= new();
                                folder_items.AddRange(result.Value.Where(x => x.Attributes?.Ext == "ndfld"));
                            }
                            else
                            {
                                return result.AsType<string>();
                            }
                        }
                    }

                    // When no page came back, folder_items stays null, so folder_id becomes null
                    // just as when no name matches.
                    folder_id = folder_items?.Where(x => string.Equals(x?.Attributes?.Name, current_folder_name, StringComparison.CurrentCultureIgnoreCase))?.FirstOrDefault()?.DocId;
                    if (folder_id is null && create_missing_folders)
                    {
                        FolderCreate folder_post_request = new()
                        {
                            Name = current_folder_name
                        };

                        // The parent kind decides the request property: a folder or workspace id
                        // goes in Parent, and any other id is sent as the Cabinet.
                        if (CommonFunctions.IsFolderIdOrEnvId(old_folder_id))
                        {
                            folder_post_request.Parent = old_folder_id;
                        }
                        else
                        {
                            folder_post_request.Cabinet = old_folder_id;
                        }

                        var folder_post_result = await client.FolderPostAsync(folder_post_request).ConfigureAwait(false);
                        if (!folder_post_result.Success)
                        {
                            return folder_post_result.AsType<string>();
                        }

                        // A created folder's id is read from Attributes.Id, while matched folders
                        // use DocId.
                        folder_id = folder_post_result.Value?.Attributes?.Id;
                    }
                }
            }
            return ClientResult.Ok<string?>(folder_id);
        }

        /// <summary>
        /// Copies the upload fields into the create request unchanged, including the raw Sent
        /// string. The profile list is created only when Profile has entries, and each entry
        /// becomes an attribute with the dictionary key as its id and the field text as its value.
        /// </summary>
        private static DocumentCreate LoadDocument(DocumentUploadFields upload_fields)
        {
            DocumentCreate post_doc_data = new()
            {
                Acl = upload_fields.Acl,
                AclStatus = upload_fields.AclStatus,
                AddToRecent = upload_fields.AddToRecent,
                AllowClosed = upload_fields.AllowClosed,
                Email = upload_fields.Email,
                FailOnError = upload_fields.FailOnError,
                Name = upload_fields.Name,
                PartialProfiling = upload_fields.PartialProfiling,
                SanitiseName = upload_fields.SanitiseName,
                Sent = upload_fields.Sent,
                VerName = upload_fields.VerName
            };

            if (upload_fields.Profile?.Any() ?? false)
            {
                post_doc_data.Profile = new();
                foreach (KeyValuePair<string, string> attribute in upload_fields.Profile)
                {
                    CustomAttributeInfoModel profile_item = new()
                    {
                        Id = attribute.Key,
                        Value = attribute.Value
                    };
                    post_doc_data.Profile.Add(profile_item);
                }
            }
            return post_doc_data;
        }

        /// <summary>
        /// Collects the custom fields that are not ignored and have a value, keyed by the id of the
        /// definition with the same exact name. A field named after no definition is logged as a
        /// warning and left out. Dictionary.Add throws if two fields resolve to the same id, and
        /// UploadDocumentAsync's catch turns that into Cancelled.
        /// </summary>
        private Dictionary<string, string> LoadCustomAttributes(IFieldSet upload_field_set, IReadOnlyList<CustomAttributeDefinition> custom_attributes, ILogger logger)
        {
            var profile = new Dictionary<string, string>();
            foreach (ITargetField profile_field in upload_field_set.CustomFields)
            {
                if (!profile_field.IsIgnored && !string.IsNullOrEmpty(profile_field.Value))
                {
                    // we need to use the actual attribute id, not the name. so query for the attribute
                    CustomAttributeDefinition? attribute = custom_attributes.FirstOrDefault(x => x.Name == profile_field.Name);
                    if (attribute is not null)
                    {
                        logger.LogInformation("Setting custom attribute {Id} '{Name}' = '{Value}'", attribute.Id, attribute.Name, profile_field.Value);
                        profile.Add($"{attribute.Id}", profile_field.Value);
                    }
                    else
                    {
                        logger.LogWarning("Could not find custom attribute with name '{Name}'", profile_field.Name);
                    }
                }
            }

            return profile;
        }

        /// <summary>
        /// Builds the metadata body and query for Replace and CreateNewVersion. Name is always set,
        /// even when null. Sent Date fills the Modified attribute through DateTime.Parse, which
        /// uses the current culture and throws on text it cannot read. Custom attributes are added
        /// only for a non-empty Profile, and AllowClosed goes in the query.
        /// </summary>
        private static (DocumentInfoBodyModel, DocumentInfoQueryModel) LoadDocumentInfo(DocumentUploadFields document_upload_fields)
        {
            DocumentInfoBodyModel post_body = new()
            {
                Attributes = new StandardAttributes()
                {
                    Name = document_upload_fields.Name,
                    Modified = !string.IsNullOrEmpty(document_upload_fields.Sent) ? DateTime.Parse(document_upload_fields.Sent) : null
                }
            };

            if (document_upload_fields.Profile?.Any() ?? false)
            {
                post_body.CustomAttributes = new();

                foreach (KeyValuePair<string, string> attribute in document_upload_fields.Profile)
                {
                    CustomAttributeInfoModel profile_item = new()
                    {
                        Id = attribute.Key,
                        Value = attribute.Value
                    };
                    post_body.CustomAttributes.Add(profile_item);
                }
            }

            DocumentInfoQueryModel post_query = new()
            {
                AllowClosed = document_upload_fields.AllowClosed
            };

            return (post_body, post_query);
        }

        /// <summary>
        /// These strings are the field keys as well as their labels. GetBuiltinUploadFields,
        /// LoadFields, BrowseStaticFieldValue and UploadDocumentAsync all look fields up by them.
        /// </summary>
        private static class FieldNames
        {
            public const string AccessControlList = "Access Control List";
            public const string AccessControlListStatus = "Access Control List Status";
            public const string CheckoutComment = "Checkout Comment";
            public const string Email = "Email";
            public const string Name = "Name";
            public const string ParentContainer = "Parent Container";
            public const string ParentDocument = "Parent Document";
            public const string SentDate = "Sent Date";
            public const string SubFolderPath = "Sub Folder Path";
            public const string UploadMode = "Upload Mode";
            public const string VersionName = "Version Name";
        }

        /// <summary>
        /// Type names and the allowed-type arrays used when fields are declared. ResolveType
        /// returns only Boolean, Date, Integer or String.
        /// </summary>
        private static class FieldTypes
        {
            public const string Boolean = "Boolean";
            public const string Date = "Date";
            public const string Guid = "Guid";
            public const string Integer = "Integer";
            public const string String = "String";

            public static readonly string[] All = { String, Boolean, Date, Guid, Integer };
            public static readonly string[] BooleanOnly = { Boolean };
            public static readonly string[] DateOnly = { Date };
            public static readonly string[] GuidOnly = { Guid };
            public static readonly string[] IntegerOnly = { Integer };
            public static readonly string[] StringOnly = { String };
        }

        /// <summary>
        /// Checkbox setting keys. The string values, not the constant names, are what
        /// SettingDefinitions registers and what LoadSettings and LoadFields read back; for
        /// example, AddToRecentDocumentsList holds "AddToRecentDocuments".
        /// </summary>
        private static class SettingIds
        {
            public const string AddToRecentDocumentsList = "AddToRecentDocuments";
            public const string AllowClosedCustomAttributeValues = "AllowClosedCustomAttributeValues";
            public const string AllowIncompleteProfile = "AllowIncompleteProfile";
            public const string CreateMissingFolders = "CreateMissingFolders";
            public const string IgnoreProfileErrors = "IgnoreProfileErrors";
            public const string SanitiseDocumentName = "SanitiseDocumentName";
        }
    }
}
