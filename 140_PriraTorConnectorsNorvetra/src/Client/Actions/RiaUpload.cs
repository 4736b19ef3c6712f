/*
 * Uploads a document with its metadata and notes to a page, queue or stage target through a
 * NorvetraClient, and can retry once against a separately configured fallback target.
 * SettingDefinitions declares the action settings and attaches OnBrowseSetting, so that handler
 * only runs after SettingDefinitions has been called. GetBuiltinUploadFields declares the
 * per-document fields, and the browse and custom-field methods fill those fields from browse
 * windows or from the server. UploadDocumentAsync reads those fields into metadata, notes and
 * target options, resolves the target (optionally finding or creating a queue by name) and
 * uploads. If the upload fails without being cancelled and a fallback is set, it repeats the same
 * path with a freshly built copy of the metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Norvetra.Client.Actions.Upload;
using PriraTor.Connectors.Norvetra.Library;
using PriraTor.Connectors.Norvetra.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Pages.Indexing;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Norvetra.Client.Actions;

/// <summary>
/// Implements the SDK's asynchronous upload action and keeps no per-upload state between calls;
/// only the connector passed to the constructor is held.
/// </summary>
public class RiaUpload : IAsyncUploadDocument
{
    /// <summary>
    /// These strings serve both as setting ids and as built-in field names, so the name given to
    /// AddField or an Add*Setting call must stay identical to the one later read through the
    /// settings indexer, BuiltinFields or GetFieldValue.
    /// </summary>
    const string PAGE_ID = "PageId";
    const string FALLBACK_PAGE_ID = "Fallback PageId";
    const string QUEUE_ID = "QueueId";
    const string FALLBACK_QUEUE_ID = "Fallback QueueId";
    const string QUEUE_TYPE_ID = "QueueTypeId";
    const string FALLBACK_QUEUE_TYPE_ID = "Fallback QueueTypeId";
    const string ITEM_ID = "ItemId";
    const string STAGE_ID = "StageId";
    const string QUEUE_BY_NAME = "Queue By Name";
    const string FALLBACK_QUEUE_BY_NAME = "Fallback Queue By Name";
    const string SKIP_PRE_PROCESSING_STAGES = "Skip Pre-Processing Stages";
    const string FALLBACK_SKIP_PRE_PROCESSING_STAGES = "Fallback Skip Pre-Processing Stages";
    const string NOTES = "Notes";
    const string NOTE = "Note";
    const string NOTE_TITLE = "Title";
    const string NOTE_MESSAGE = "Message";
    const string NOTE_ICON = "Icon";
    const string NOTE_PRIORITY = "Priority";
    const string NOTE_STICKY = "Sticky";
    const string NOTE_IGNORE_WHEN_MESSAGE_IS_EMPTY = "Ignore when Message is Empty";
    const string CREATE_MISSING_QUEUES = "CreateMissingQueues";
    const string PASSTHRU_KFI_METADATA = "PassThruKfiMetadata";
    const string PASSTHRU_KFI_METADATA_TOOLTIP = "Passes through all KFI Field data, including values, recognition confidence, zone co-ordinates, and grid rows to the RIA item.\r\nField and grid column identifiers are automatically generated from the name using similar conventions to NORVETRA.\r\nUse the Metadata Mapping pre-processor in NORVETRA to map metada that doesn't align with the generated identifiers.";
    /// <summary>
    /// Holds the names of the Priority members, ordered by their underlying values as
    /// Enum.GetValues returns them. The array feeds the priority choice list in
    /// BrowseStaticFieldValue and supplies the default Note Priority field value through
    /// FirstOrDefault. That default would be null if the enum had no members.
    /// </summary>
    static readonly string[] NOTE_PRIORITIES = Enum.GetValues(typeof(Priority))
        .Cast<Priority>()
        .Select(x => $"{x}")
        .ToArray();

    /// <summary>
    /// Creates the NorvetraClient for every browse, field-loading and upload call, so each call
    /// opens its own client from the connection options it merges.
    /// </summary>
    readonly Connector _connector;
    
    public RiaUpload(Connector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// Registers the page setting and two checkboxes plus the browse window options. The handler is
    /// attached with +=, so every call adds one more subscription to SettingBrowsing.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        // The setting can only be filled by browsing, and it starts empty. Its value is the
        // serialised ItemMonikerString that OnBrowseSetting writes, which LoadUploadOptions reads
        // back.
        upload_settings.AddBrowseSetting(
            PAGE_ID, "Page Id", "Page Id",
            ConnectorBrowseButtons.Browse, ConnectorEditModes.ForceBrowseOnly,
            "");

        upload_settings.AddCheckBoxSetting(CREATE_MISSING_QUEUES, "Create Missing Queues", "Create Missing Queues",
            "true", "false", true);

        upload_settings.AddCheckBoxSetting(PASSTHRU_KFI_METADATA, "Pass Through KFI Metadata", PASSTHRU_KFI_METADATA_TOOLTIP,
            "true", "false", false);

        upload_settings.AddBrowseWindowSettings();

        upload_settings.SettingBrowsing += OnBrowseSetting;

        return true;
    }

    /// <summary>
    /// Turns the action settings into RiaUploadOptions. PageId can end up null when the stored page
    /// value does not deserialise, and later callers guard it with ?. before reading Id.
    /// </summary>
    static RiaUploadOptions LoadUploadOptions(ISettings action_settings)
    {
        return new RiaUploadOptions
        {
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
            CreateMissingQueues = action_settings[CREATE_MISSING_QUEUES].Checked,
            PageId = ItemMonikerString.DeserialiseOrNull(action_settings[PAGE_ID].Value)
        };
    }

    /// <summary>
    /// Handles a browse click on an action setting. Only the page setting opens a window; any other
    /// setting returns with no new value and without cancelling.
    /// </summary>
    void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            var connection_options = Connector.LoadConnectionOptions(e.Context, e.ConnectionSettings);

            // If no client can be created, the browse is cancelled so the setting keeps its old
            // value.
            if (!_connector.CreateClient(e.Context, connection_options, out var client))
            {
                e.Cancel = true;
                return;
            }
            
            // The options are loaded here only so the browse window receives the configured window
            // settings.
            var definition = LoadUploadOptions(e.ActionSettings);

            if (e.CurrentSetting.Id == PAGE_ID)
            {
                var mediator = new NorvetraBrowseWindowMediator(e.Context.Logger, client,
                    BrowseTypes.DFA_PAGE, BrowseTypes.RIA_PAGE);

                // No current value is passed to the window, so it opens without a preselected
                // page. BrowseStaticFieldValue passes the field's value for the same kind of
                // browse.
                var selected_item = e.Context.ShowBrowseWindow<IndexingPage>(mediator,
                    options: definition.BrowseWindowSettings);

                // Closing the window without a choice leaves NewValue unset, so the stored page is
                // unchanged.
                if (selected_item != null)
                {
                    var value = new ItemMonikerString
                    {
                        Id = selected_item.Id,
                        Name = selected_item.Name
                    };
                    e.Context.Logger.LogInformation("Item returned = " + value.Id);
                    e.NewValue = value.Serialise();
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure is logged with its full exception text, shown to the user, and turns the
            // browse into a cancel.
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
            e.Cancel = true;
        }
    }

    /// <summary>
    /// Declares the built-in upload fields. ServerUrl and ApiKey override the connection settings
    /// through LoadMergedConnectionOptions. The primary and fallback target fields feed
    /// GetRiaTargetOptions and GetRiaFallbackTargetOptions, and the Notes set feeds LoadNotes.
    /// </summary>
    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        upload_field_set.AvailableFieldTypes = BuiltinFieldTypes.STRING_FIELD_TYPES;
        upload_field_set.AllowArbitraryFieldNameEntry = true;
        
        upload_field_set.AddField("ServerUrl", "", false, BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING,
            0, 0, ValueRequiredTypes.None, true);
        upload_field_set.AddField("ApiKey", "", false, BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING,
            0, 0, ValueRequiredTypes.None, true);

        upload_field_set.AddField(PAGE_ID, null, false,
            BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, true);

        upload_field_set.AddField(QUEUE_ID, null, false,
            BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, true);

        upload_field_set.AddField(QUEUE_TYPE_ID, null, false,
            BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, true);

        upload_field_set.AddField(QUEUE_BY_NAME, null, false,
            BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, false);

        upload_field_set.AddField(FALLBACK_PAGE_ID, null, false,
            BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, true);
            
        upload_field_set.AddField(FALLBACK_QUEUE_ID, null, false,
            BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, true);
            
        upload_field_set.AddField(FALLBACK_QUEUE_TYPE_ID, null, false,
            BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, true);
            
        upload_field_set.AddField(FALLBACK_QUEUE_BY_NAME, null, false,
            BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, false);
            
        upload_field_set.AddField(FALLBACK_SKIP_PRE_PROCESSING_STAGES, null, false,
            BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, false);
            
        upload_field_set.AddField(ITEM_ID, null, false, BuiltinFieldTypes.STRING_FIELD_TYPES,
            SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, false);

        upload_field_set.AddField(STAGE_ID, null, false, BuiltinFieldTypes.STRING_FIELD_TYPES,
            SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, true);

        upload_field_set.AddField(SKIP_PRE_PROCESSING_STAGES, null, false, BuiltinFieldTypes.STRING_FIELD_TYPES,
            SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, false);

        // Creates the Notes field set with a NOTE template. LoadNotes reads only child sets whose
        // template name is NOTE, so the template name must match it.
        var notes = upload_field_set.AddFieldSet(NOTES, BuiltinFieldTypes.ALL_FIELD_TYPES, true)
            .Templates.AddFieldSet(NOTE, BuiltinFieldTypes.STRING_FIELD_TYPES);
        notes.AddField(NOTE_TITLE, null, false, BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, false);
        notes.AddField(NOTE_MESSAGE, null, false, BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, false);
        notes.AddField(NOTE_ICON, null, false, BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, false);
        // The default priority is the first Priority name, and LoadNotes falls back to Information
        // when the value is missing.
        notes.AddField(NOTE_PRIORITY, NOTE_PRIORITIES.FirstOrDefault(), false, BuiltinFieldTypes.STRING_FIELD_TYPES, SdkFieldTypes.STRING, 0, 0, ValueRequiredTypes.None, true);
        // These boolean defaults, true for ignoring empty messages and false for sticky, agree
        // with the defaults LoadNotes uses when reading each note.
        notes.AddField(NOTE_IGNORE_WHEN_MESSAGE_IS_EMPTY, "true", true, BuiltinFieldTypes.BOOLEAN_FIELD_TYPES, SdkFieldTypes.BOOLEAN, 0, 0, ValueRequiredTypes.None, false);
        notes.AddField(NOTE_STICKY, "false", true, BuiltinFieldTypes.BOOLEAN_FIELD_TYPES, SdkFieldTypes.BOOLEAN, 0, 0, ValueRequiredTypes.None, false);

        return CustomUploadFields.GetBuiltinUploadFields(upload_field_set);
    }

    /// <summary>
    /// Starts from the saved connection settings and replaces ServerUrl or ApiKey only when the
    /// matching field has a non-empty value. For example, an empty ServerUrl field with an ApiKey
    /// of "k1" keeps the saved URL and uses "k1". The with expression produces a new record, so the
    /// loaded options object itself is not changed.
    /// </summary>
    ConnectionOptions LoadMergedConnectionOptions(IContext context, ISettings connection_settings, IFieldSet upload_field_set)
    {
        var connection_options = Connector.LoadConnectionOptions(context, connection_settings);
        var server_url = upload_field_set.BuiltinFields["ServerUrl"].Value;
        var api_key = upload_field_set.BuiltinFields["ApiKey"].Value;
        return connection_options with
        {
            ServerUrl = !string.IsNullOrEmpty(server_url) ? server_url : connection_options.ServerUrl,
            ApiKey = !string.IsNullOrEmpty(api_key) ? api_key : connection_options.ApiKey
        };
    }

    /// <summary>
    /// Builds one Note for each Note entry that is not ignored. An ignored or empty Notes set
    /// produces an empty array.
    /// </summary>
    IEnumerable<Note> LoadNotes(IContext context, IFieldSet upload_field_set)
    {
        var result = new List<Note>();
        var notes = upload_field_set.BuiltinFieldSets[NOTES];
        if (!notes.IsIgnored && notes.Any())
        {
            foreach (var item in notes.FieldSets.Where(x => x.Definition?.TemplateName == NOTE && !x.IsIgnored))
            {
                var ignore_when_message_is_empty = item.GetFieldValueAsBoolean(NOTE_IGNORE_WHEN_MESSAGE_IS_EMPTY, true);
                var sticky = item.GetFieldValueAsBoolean(NOTE_STICKY);
                var priority_string = item.GetFieldValue(NOTE_PRIORITY, nameof(Priority.Information));
                // When parsing fails, TryParse leaves priority at default(Priority). The note is
                // still created with that value after the warning. The parse is case-sensitive,
                // and a numeric string also parses.
                if (!Enum.TryParse<Priority>(priority_string, out var priority))
                {
                    context.Logger.LogWarning(priority_string + " is not a valid value for a Note Priority");
                }

                var note = new Note
                {
                    Title = item.GetFieldValue(NOTE_TITLE),
                    Message = item.GetFieldValue(NOTE_MESSAGE),
                    Icon = item.GetFieldValue(NOTE_ICON),
                    Priority = priority,
                    Sticky = sticky,
                };

                // A message that is null or an empty string counts as empty.
                if (!ignore_when_message_is_empty || !string.IsNullOrEmpty(note.Message))
                {
                    // With the default ignore flag of true, a note whose message is null or "" is
                    // dropped. With the flag off, the note is kept even with no message.
                    result.Add(note);
                }
            }
        }

        // An array is returned, so callers get a fixed snapshot of the notes.
        return result.ToArray();
    }

    /// <summary>
    /// Opens a picker for one static field and writes the chosen value back through field_value. It
    /// returns Success on a choice, Cancel when nothing is chosen or the field has no picker, and
    /// Error when the client cannot be created or an exception occurs.
    /// </summary>
    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
    {
        try
        {
            // Connection overrides live on the root field set, so the root is used even when this
            // call comes from a nested set such as a Note.
            var root = current_field_set.Root ?? current_field_set;
            var connection_options = LoadMergedConnectionOptions(context, connection_settings, root);

            if (!_connector.CreateClient(context, connection_options, out var client))
            {
                return ActionResult.Error;
            }
            
            var upload_options = LoadUploadOptions(upload_settings);

            switch (field_name)
            {
                case PAGE_ID:
                case FALLBACK_PAGE_ID:
                {
                    var mediator = new NorvetraBrowseWindowMediator(context.Logger, client,
                        BrowseTypes.DFA_PAGE, BrowseTypes.RIA_PAGE);

                    // For pages, the field's current serialised value is passed as the initial
                    // selection, and the result is stored as an ItemMonikerString.
                    var selected_item = context.ShowBrowseWindow<IndexingPage>(mediator, field_value, upload_options.BrowseWindowSettings);
                    if (selected_item != null)
                    {
                        var value = new ItemMonikerString
                        {
                            Id = selected_item.Id,
                            Name = selected_item.Name
                        };
                        context.Logger.LogInformation("Item returned = " + value.Id);
                        field_value = value.Serialise();
                        return ActionResult.Success;
                    }
                    break;
                }
                case QUEUE_TYPE_ID:
                case FALLBACK_QUEUE_TYPE_ID:
                {
                    // The queue type and queue cases read the current value from the field set
                    // rather than from field_value. They unwrap the moniker so only its Guid, as
                    // text, preselects the window, and the result is stored as an ItemMonikerGuid.
                    var id = ItemMonikerGuid.DeserialiseOrNull(current_field_set.GetFieldValue(field_name));

                    var mediator = new NorvetraBrowseWindowMediator(context.Logger, client, BrowseTypes.QUEUE_TYPE);

                    var selected_item = context.ShowBrowseWindow<QueueType>(mediator, id?.Id?.ToString(), upload_options.BrowseWindowSettings);
                    if (selected_item != null)
                    {
                        var value = new ItemMonikerGuid
                        {
                            Id = selected_item.Id,
                            Name = selected_item.Name
                        };
                        context.Logger.LogInformation($"Item returned = {value.Id}");
                        field_value = value.Serialise();
                        return ActionResult.Success;
                    }

                    break;
                }
                case QUEUE_ID:
                case FALLBACK_QUEUE_ID:
                {
                    var id = ItemMonikerGuid.DeserialiseOrNull(current_field_set.GetFieldValue(field_name));

                    var mediator = new NorvetraBrowseWindowMediator(context.Logger, client, BrowseTypes.QUEUE);

                    var selected_item = context.ShowBrowseWindow<Queue>(mediator, id?.Id?.ToString(), upload_options.BrowseWindowSettings);
                    if (selected_item != null)
                    {
                        var value = new ItemMonikerGuid
                        {
                            Id = selected_item.Id,
                            Name = selected_item.Name
                        };
                        context.Logger.LogInformation($"Item returned = {value.Id}");
                        field_value = value.Serialise();
                        return ActionResult.Success;
                    }

                    break;
                }
                // The priority list returns the form's own result. The field value is only
                // replaced when that result is Success, so cancelling keeps the previous priority.
                case NOTE_PRIORITY:
                {
                    var result = context.GetService<IFormTools>().ShowChooseFromListForm("Choose a Note Priority", "", NOTE_PRIORITIES, null, out var selected_value, owner_window_handle: context.OwnerWindowHandle);
                    if (result == ActionResult.Success)
                    {
                        field_value = selected_value;
                    }
                    return result;
                }
                default:
                    return ActionResult.Cancel;
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);
            return ActionResult.Error;
        }

        // Reached through a break when a browse window closes without a selection.
        return ActionResult.Cancel;
    }

    /// <summary>
    /// Loads the page's upload fields from the server into custom_fields. It does this only when a
    /// page id is known and the request is for the top-level field set, not a nested one.
    /// </summary>
    public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
    {
        try
        {
            var root = current_field_set.Root ?? current_field_set;
            var connection_options = LoadMergedConnectionOptions(context, connection_settings, root);

            if (!_connector.CreateClient(context, connection_options, out var client))
            {
                return ActionResult.Error;
            }
            
            var upload_options = LoadUploadOptions(upload_settings);
            // If user updates the Page ID, we need to update to use the form rather than saved Page value
            var page_field_value = root.BuiltinFields[PAGE_ID].Value;
            // A page chosen on the form wins over the saved setting. For example, a non-empty
            // PAGE_ID field replaces the setting's page, while an empty field keeps the setting.
            upload_options = upload_options with
            {
                PageId = !string.IsNullOrEmpty(page_field_value) ? ItemMonikerString.DeserialiseOrNull(page_field_value) : upload_options.PageId
            };
            
            // Don't load the fields for field sets
            if (!string.IsNullOrEmpty(upload_options.PageId?.Id) && current_field_set.Parent == null)
            {
                var result = await client.GetUploadFieldsAsync(upload_options.PageId.Id!, CancellationToken.None).ConfigureAwait(false);
                // A cancelled request returns its mapped result without showing an error to the
                // user.
                if (!result.Success)
                {
                    if (!result.Cancelled)
                    {
                        context.LogUserErrorMessage("GetCustomUploadFieldsAsync: " + result.ErrorMessage);
                    }
                    return result.ToActionResult();
                }

                var builder = new CustomFieldsBuilder(context.Logger);
                builder.Build(result.Value, custom_fields);
                return ActionResult.Success;
            }
            // Cancel is returned when no page id is set or when current_field_set has a parent.
            return ActionResult.Cancel;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("GetCustomUploadFieldsAsync Ex: " + ex.Message);
            return ActionResult.Error;
        }
    }

    public record Page(string Id);

    /// <summary>
    /// Runs one upload with an optional fallback. It builds the metadata, notes and both target
    /// definitions, creates the client, and tries the primary target. Success and Cancel from the
    /// primary are returned as they are. Any other primary failure either ends the call or, when a
    /// fallback is configured, triggers one more upload attempt against the fallback.
    /// </summary>
    public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path,
        string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
    {
        try
        {
            var upload_options = LoadUploadOptions(upload_settings);
            // The KFI passthrough flag is read straight from the settings because RiaUploadOptions
            // does not carry it.
            var passthru_kfi_metadata = upload_settings[PASSTHRU_KFI_METADATA].Checked;
            var custom_upload_fields = new CustomUploadFields(upload_field_set, context.Logger);
            // fields_metadata is kept as an untouched template. Each attempt works on a deep clone
            // of it, so the primary's skip stages and KFI entries do not carry into the fallback
            // metadata.
            IMetadataCollection fields_metadata = custom_upload_fields.ReadActionFields();

            var notes = LoadNotes(context, upload_field_set);

            var page_field_value = upload_field_set.BuiltinFields[PAGE_ID].Value;
            // The page override matches the one in GetCustomUploadFieldsAsync, so the form's page
            // wins over the saved setting when it is not empty.
            var target_options = GetRiaTargetOptions(upload_options with
            {
                PageId = !string.IsNullOrEmpty(page_field_value) ? ItemMonikerString.DeserialiseOrNull(page_field_value) : upload_options.PageId
            }, upload_field_set);
            var fallback_target_options = GetRiaFallbackTargetOptions(upload_field_set);

            // Placeholders are replaced before parsing. When ParseOrNull yields null, no
            // skip-stages item is added.
            var skip_pre_processing_stages = context.ReplacePlaceholders(upload_field_set.BuiltinFields[SKIP_PRE_PROCESSING_STAGES].Value);
            CollectionMetadataItem? skip_preprocessing_stages =
                new SkipPreProcessingStages(context.Logger).ParseOrNull(skip_pre_processing_stages);
            var fallback_skip_pre_processing_stages = context.ReplacePlaceholders(upload_field_set.BuiltinFields[FALLBACK_SKIP_PRE_PROCESSING_STAGES].Value);
            CollectionMetadataItem? fallback_skip_preprocessing_stages =
                new SkipPreProcessingStages(context.Logger).ParseOrNull(fallback_skip_pre_processing_stages);

            IMetadataCollection metadata = fields_metadata.CloneDeep();
            if (skip_preprocessing_stages != null)
                metadata.Add(skip_preprocessing_stages);

            // The KFI field data is appended after the skip-stages item, onto the same cloned
            // collection.
            if (passthru_kfi_metadata)
            {
                var service = context.GetService<IKfiOutputDataQuery>();
                var kfi_mapping = new KfiMetadataAppender(context.Logger, service);
                kfi_mapping.AppendTo(metadata);
            }

            var connection_options = LoadMergedConnectionOptions(context, connection_settings, upload_field_set);

            // Client creation happens after the metadata is prepared. If it fails, the call
            // returns Error without trying the fallback.
            if (!_connector.CreateClient(context, connection_options, out var client))
            {
                return ActionResult.Error;
            }

            var result = await UploadToTargetAsync(context, client, upload_options, target_options, document_path, metadata, notes, document_references)
                .ConfigureAwait(false);

            switch (result.Status)
            {
                case ResultStatus.Success:
                    return ActionResult.Success;
                case ResultStatus.Cancelled:
                    return ActionResult.Cancel;
                default:
                {
                    // With no fallback configured, the primary error is shown to the user and its
                    // result is returned.
                    if (!fallback_target_options.AnyConfigured())
                    {
                        context.LogUserErrorMessage(result.ErrorMessage);
                        return result.ToActionResult();
                    }

                    // The metadata is rebuilt from the template using the fallback's own skip
                    // stages. KFI data is appended again, so the fallback's metadata has no
                    // primary-only entries.
                    metadata = fields_metadata.CloneDeep();
                    if (fallback_skip_preprocessing_stages != null)
                        metadata.Add(fallback_skip_preprocessing_stages);

                    if (passthru_kfi_metadata)
                    {
                        var service = context.GetService<IKfiOutputDataQuery>();
                        var kfi_mapping = new KfiMetadataAppender(context.Logger, service);
                        kfi_mapping.AppendTo(metadata);
                    }

                    context.Logger.LogInformation("Upload failed, using fallback target");
                    var fallback_result = await UploadToTargetAsync(context, client, upload_options, fallback_target_options, document_path, metadata, notes, document_references)
                        .ConfigureAwait(false);

                    switch (fallback_result.Status)
                    {
                        case ResultStatus.Success:
                            return ActionResult.Success;
                        case ResultStatus.Cancelled:
                            return ActionResult.Cancel;
                        default:
                            context.LogUserErrorMessage(fallback_result.ErrorMessage);
                            break;
                    }

                    // Success and Cancel have already returned, so only a failed fallback result
                    // reaches this line.
                    return fallback_result.ToActionResult();
                }
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("UploadDocumentAsync Ex: " + ex.Message);
            return ActionResult.Error;
        }
    }

    /// <summary>
    /// PageId comes from the already merged options, not from the field. Queue, queue type and
    /// stage are unwrapped from moniker values, while ItemId is parsed as a plain Guid string.
    /// </summary>
    static RiaTargetOptions GetRiaTargetOptions(RiaUploadOptions upload_options, IFieldSet upload_field_set)
    {
        return new RiaTargetOptions
        {
            PageId = upload_options.PageId?.Id,
            QueueId = ItemMonikerGuid.DeserialiseOrNull(upload_field_set.GetFieldValue(QUEUE_ID))?.Id,
            QueueTypeId = ItemMonikerGuid.DeserialiseOrNull(upload_field_set.GetFieldValue(QUEUE_TYPE_ID))?.Id,
            ItemId = ItemMonikerGuid.TryParseGuidAllowingNull(upload_field_set.GetFieldValue(ITEM_ID)),
            StageId = ItemMonikerGuid.DeserialiseOrNull(upload_field_set.GetFieldValue(STAGE_ID))?.Id,
            QueueByName = upload_field_set.GetFieldValue(QUEUE_BY_NAME)
        };
    }

    /// <summary>
    /// The fallback target has no stage or item id. Only page, queue, queue type and queue name can
    /// be set for it.
    /// </summary>
    static RiaTargetOptions GetRiaFallbackTargetOptions(IFieldSet upload_field_set)
    {
        return new RiaTargetOptions
        {
            PageId = ItemMonikerString.DeserialiseOrNull(upload_field_set.GetFieldValue(FALLBACK_PAGE_ID))?.Id,
            QueueId = ItemMonikerGuid.DeserialiseOrNull(upload_field_set.GetFieldValue(FALLBACK_QUEUE_ID))?.Id,
            QueueTypeId = ItemMonikerGuid.DeserialiseOrNull(upload_field_set.GetFieldValue(FALLBACK_QUEUE_TYPE_ID))?.Id,
            QueueByName = upload_field_set.GetFieldValue(FALLBACK_QUEUE_BY_NAME)
        };
    }

    /// <summary>
    /// Resolves the target and uploads to it. Any failure from resolution or from the upload is
    /// returned unchanged, so the caller can read its status and decide whether to fall back.
    /// </summary>
    static async Task<ClientResult> UploadToTargetAsync(
        IContext context,
        NorvetraClient client,
        RiaUploadOptions upload_options,
        RiaTargetOptions target_options,
        string document_path,
        IMetadataCollection metadata,
        IEnumerable<Note> notes,
        IDocumentReferenceCollection document_references)
    {
        var target = await ResolveRiaTargetAsync(context.Logger, client, target_options, upload_options.CreateMissingQueues).ConfigureAwait(false);
        if (!target.Success)
        {
            return target;
        }

        var result = await client.UploadAsync(target.Value, document_path, metadata, notes).ConfigureAwait(false);
        if (!result.Success)
        {
            return result;
        }

        // The id returned by the upload is formatted as text and recorded as a DOCID referral
        // reference. The same string is used for all three value arguments.
        var document_id = $"{result.Value}";
        context.Logger.LogDebug("Adding document reference: DocumentId=" + document_id);
        document_references.Add("DOCID", "Document ID", document_id, document_id, document_id, DocumentReferenceTypes.Referral);

        return ClientResult.Ok();
    }

    /// <summary>
    /// Turns the target options into a Target. A queue name is looked up first, or created when
    /// create_missing_queues allows it, and then at least one identifier must be present.
    /// </summary>
    static async Task<ClientResult<Target>> ResolveRiaTargetAsync(
        ILogger logger,
        NorvetraClient client,
        RiaTargetOptions options,
        bool create_missing_queues)
    {
        if (!string.IsNullOrEmpty(options.QueueByName))
        {
            // The lookup receives the queue type and page so the name is searched in that context.
            // A failed lookup ends resolution with the lookup's own error.
            logger.LogInformation("Attempting to locate the queue by name '{Name}'. PageId={PageId} QueueTypeId={TypeId}", options.QueueByName, options.PageId, options.QueueTypeId);
            var result = await client.GetOrCreateQueueByNameAsync(options.QueueTypeId, options.PageId, options.QueueByName, create_missing_queues).ConfigureAwait(false);
            if (result.Success)
            {
                logger.LogInformation("Queue Id = {QueueId}", result.Value.Id);
                // The found queue id replaces any configured QueueId, so it is the one the Target
                // built below carries.
                options.QueueId = result.Value.Id;
            }
            else
            {
                return result.AsType<Target>();
            }
        }

        // Any single identifier is enough. A whitespace-only PageId counts as unset. For example,
        // options holding only a QueueByName that was found get through here by way of the QueueId
        // set above.
        if (options.StageId != null || options.QueueId != null || options.QueueTypeId != null || !string.IsNullOrWhiteSpace(options.PageId) || options.ItemId != null)
        {
            return ClientResult.Ok(new Target(options.StageId, options.QueueId, options.QueueTypeId, options.PageId, options.ItemId));
        }

        // With nothing set, an error result is returned. UploadDocumentAsync treats it like any
        // other failure, so it can still lead to the fallback target.
        logger.LogWarning("RIA destination is not configured");
        return ClientResult<Target>.Error("RIA destination is not configured");
    }
}
