/*
 * Sends a document to a RIA destination through a NorvetraClient and registers the settings that
 * choose that destination. SettingDefinitions adds the settings and hooks OnBrowseSetting, which
 * opens browse windows to pick a page or queue and stores the pick as a serialised moniker. At
 * output time OutputDocument reads those settings back, builds at most one note and an optional
 * metadata collection, creates a client, then blocks on UploadToTargetAsync. That method resolves
 * a Target through ResolveRiaTargetAsync, uploads, and records the returned id as a document
 * reference; a failure at any step comes back as ActionResult.Error or a failed ClientResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Connectors.Norvetra.Library;
using PriraTor.Connectors.Norvetra.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.File;
using PriraTor.Connectors.Sdk.Client.UI;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Client.RoutingRules;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.WebApps.Pages.Indexing;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Norvetra.Client.Actions
{
    public class RiaRoutingOutput : IRoutingOutputDocument
    {
        /// <summary>
        /// Holds the names of the Priority enum members in declaration order; the first name is the
        /// default of the Note Priority list setting.
        /// </summary>
        private static readonly string[] NOTE_PRIORITIES = Enum.GetValues(typeof(Priority)).Cast<Priority>().Select(x => $"{x}").ToArray();

        private const string PAGE_ID = "PageId";
        private const string QUEUE_ID = "QueueId";
        private const string ITEM_ID = "ItemId";
        private const string STAGE_ID = "StageId";
        private const string SKIP_PRE_PROCESSING_STAGES = "SkipPreProcessingStages";
        private const string NOTE_TITLE = "NoteTitle";
        private const string NOTE_MESSAGE = "NoteMessage";
        private const string NOTE_ICON = "NoteIcon";
        private const string NOTE_PRIORITY = "NotePriority";
        private const string NOTE_STICKY = "NoteSticky";
        private const string PASSTHRU_KFI_METADATA = "PassThruKfiMetadata";
        private const string PASSTHRU_KFI_METADATA_TOOLTIP =
            "Passes through all KFI Field data, including values, recognition confidence, zone co-ordinates, and grid rows to the RIA item.\r\n" +
            "Field and grid column identifiers are automatically generated from the name using similar conventions to NORVETRA.\r\n" +
            "Use the Metadata Mapping pre-processor in NORVETRA to map metada that doesn't align with the generated identifiers.";

        /// <summary>
        /// Used to create a new NorvetraClient on every browse and on every output call; no client
        /// is kept between calls.
        /// </summary>
        private readonly Connector _connector;

        public RiaRoutingOutput(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            // Page and queue are browse settings, so their stored values are serialised monikers
            // written by OnBrowseSetting rather than bare ids.
            upload_settings.AddBrowseSetting(PAGE_ID, "Page Id", "Output document to this RIA page", ConnectorBrowseButtons.None, ConnectorEditModes.None, string.Empty, null, null);
            upload_settings.AddBrowseSetting(QUEUE_ID, "Queue Id", "Output document to this RIA queue", ConnectorBrowseButtons.None, ConnectorEditModes.None, string.Empty, null, null);
            upload_settings.AddTextSetting(ITEM_ID, "Item Id", "Output document to an existing RIA item for reactivation", ConnectorTextBoxValidations.None, string.Empty, null, null);
            upload_settings.AddTextSetting(STAGE_ID, "Stage Id", "Output document to this pre-processing stage", ConnectorTextBoxValidations.None, string.Empty, null, null);
            upload_settings.AddTextSetting(SKIP_PRE_PROCESSING_STAGES, "Skip Pre-processing Stages", "Comma delimited list of pre-processing stages (short names) to skip", ConnectorTextBoxValidations.None, string.Empty, null, null);

            upload_settings.AddTextSetting(NOTE_TITLE, "Note Title", "Title of note", ConnectorTextBoxValidations.None, string.Empty, null, null);
            upload_settings.AddTextSetting(NOTE_MESSAGE, "Note Message", "Message to include in note. Leave blank to not create a note", ConnectorTextBoxValidations.None, string.Empty, null, null);
            upload_settings.AddTextSetting(NOTE_ICON, "Note Icon", "Icon to apply to note such as Tick, Cross, Escalamtion mark. Refer to NORVETRA for definitive list", ConnectorTextBoxValidations.None, string.Empty, null, null);
            // ReadOnly edit mode limits the value to the listed priority names, which LoadNotes
            // later parses back into the enum.
            upload_settings.AddListSetting(NOTE_PRIORITY, "Note Priority", "Priority of note", ConnectorEditModes.ReadOnly, NOTE_PRIORITIES.First(), NOTE_PRIORITIES, null, null);
            upload_settings.AddCheckBoxSetting(NOTE_STICKY, "Note Sticky", "Make note sticky", "true", "false", true);

            upload_settings.AddCheckBoxSetting(PASSTHRU_KFI_METADATA, "Pass Through KFI Metadata", PASSTHRU_KFI_METADATA_TOOLTIP, "true", "false", false);

            upload_settings.AddBrowseWindowSettings();
            // OnBrowseSetting handles only the PAGE_ID and QUEUE_ID settings; browsing any other
            // setting does nothing there.
            upload_settings.SettingBrowsing += OnBrowseSetting;

            return true;
        }

        /// <summary>
        /// Only the browse window settings and the page moniker are filled in here, after
        /// placeholders in the page value are replaced; other RiaUploadOptions members, such as
        /// CreateMissingQueues, are not set by this method.
        /// </summary>
        private static RiaUploadOptions LoadUploadOptions(IContext context, ISettings action_settings)
        {
            return new RiaUploadOptions
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                PageId = ItemMonikerString.DeserialiseOrNull(context.ReplacePlaceholders(action_settings[PAGE_ID].Value))
            };
        }

        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var options = Connector.LoadConnectionOptions(e.Context, e.ConnectionSettings);
                // If no client can be created, the browse is cancelled and NewValue is left unset.
                if (!_connector.CreateClient(e.Context, options, out NorvetraClient client))
                {
                    e.Cancel = true;
                    return;
                }

                var upload_options = LoadUploadOptions(e.Context, e.ActionSettings);
                var setting_key = e.CurrentSetting.Id;
                switch (setting_key)
                {
                    case PAGE_ID:
                        var browse_window_mediator = new NorvetraBrowseWindowMediator(e.Context.Logger, client, BrowseTypes.RIA_PAGE);
                        var page = e.Context.ShowBrowseWindow<IndexingPage>(browse_window_mediator, null, upload_options.BrowseWindowSettings);
                        // A null result from the browse window leaves NewValue unset.
                        if (page is not null)
                        {
                            var value = new ItemMonikerString { Id = page.Id, Name = page.Name };

                            e.Context.Logger.LogInformation("Item returned = " + value.Id);
                            e.NewValue = value.Serialise();
                        }
                        break;

                    case QUEUE_ID:
                        // Reads the stored page value without placeholder replacement, so the
                        // queue browse is scoped to the page already picked; an empty or
                        // unreadable page value gives a null PageId.
                        var moniker = ItemMonikerString.DeserialiseOrNull(e.ActionSettings[PAGE_ID].Value);
                        var get_directories_command = new NorvetraRiaBreadcrumbs
                        {
                            PageId = moniker?.Id
                        };

                        // Reuses the variable declared in the PAGE_ID case, since all switch
                        // sections share one scope.
                        browse_window_mediator = new NorvetraBrowseWindowMediator(e.Context.Logger, client, get_directories_command, BrowseTypes.QUEUE);
                        var queue = e.Context.ShowBrowseWindow<Queue>(browse_window_mediator, null, upload_options.BrowseWindowSettings);
                        if (queue is not null)
                        {
                            // Queue ids are Guids and go into ItemMonikerGuid, while page ids are
                            // strings in ItemMonikerString; GetRiaTargetOptions reads each back
                            // with the matching type.
                            var value = new ItemMonikerGuid { Id = queue.Id, Name = queue.Name };

                            e.Context.Logger.LogInformation($"Item returned = {value.Id}");
                            e.NewValue = value.Serialise();
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                // Any exception, including one thrown while creating the client, is logged and
                // cancels the browse.
                e.Context.Logger.LogWarning(exception, exception.ToString());
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Returns an array of zero or one note, depending on whether the note message is empty.
        /// </summary>
        private IEnumerable<Note> LoadNotes(IContext context, ISettings output_settings)
        {
            var notes = new List<Note>();

            var priority_string = output_settings[NOTE_PRIORITY].Value;
            if (string.IsNullOrEmpty(priority_string))
            {
                // An empty priority setting falls back to Information.
                priority_string = "Information";
            }

            // If parsing fails, for example with a stored value of "Urgent2", TryParse leaves
            // priority at the enum's default value; a warning is logged and the note is still
            // built with that default.
            if (!Enum.TryParse<Priority>(priority_string, out var priority))
            {
                context.Logger.LogWarning($"{priority_string} is not a valid value for a Note Priority");
            }

            // Title and message go through placeholder replacement; the icon is used as stored.
            var note = new Note
            {
                Title = context.ReplacePlaceholders(output_settings[NOTE_TITLE].Value),
                Message = context.ReplacePlaceholders(output_settings[NOTE_MESSAGE].Value),
                Icon = output_settings[NOTE_ICON].Value,
                Priority = priority,
                Sticky = output_settings[NOTE_STICKY].Checked
            };

            // The message is tested after placeholder replacement, so a title with an empty
            // message produces no note.
            if (!string.IsNullOrEmpty(note.Message))
            {
                context.Logger.LogInformation("Note Title = '{Title}'", note.Title);
                context.Logger.LogInformation("Note Message = '{Message}'", note.Message);
                context.Logger.LogInformation("Note Icon = '{Icon}'", note.Icon);
                context.Logger.LogInformation("Note Priority = '{Priority}'", note.Priority);
                context.Logger.LogInformation("Note Sticky = {Sticky}", note.Sticky);

                notes.Add(note);
            }

            return notes.ToArray();
        }

        public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                // Stays null when no skip stages parse and pass-through is off, in which case the
                // upload receives null metadata.
                IMetadataCollection metadata_collection = null;

                var upload_options = LoadUploadOptions(context, output_settings);
                var pass_through_kfi_metadata = output_settings[PASSTHRU_KFI_METADATA].Checked;

                var notes = LoadNotes(context, output_settings);
                var target_options = GetRiaTargetOptions(context, upload_options, output_settings);

                var skip_pre_processing_stages_setting = output_settings[SKIP_PRE_PROCESSING_STAGES].Value;
                // A non-null parse result becomes the first entry of a new metadata collection.
                var parsed_stages = new SkipPreProcessingStages(context.Logger).ParseOrNull(skip_pre_processing_stages_setting);
                if (parsed_stages is not null)
                {
                    metadata_collection = new MetadataCollection(
                        new[] { parsed_stages }
                    );
                }

                if (pass_through_kfi_metadata)
                {
                    var kfi_output_data_query = context.GetService<IKfiOutputDataQuery>();
                    // Reuses the collection that already holds the skip stages, so the KFI field
                    // data is appended after them.
                    metadata_collection ??= new MetadataCollection();

                    new KfiMetadataAppender(context.Logger, kfi_output_data_query).AppendTo(metadata_collection);
                }

                // Settings, notes and metadata are all built before the client is created, so
                // setting errors surface before any connection attempt.
                var options = Connector.LoadConnectionOptions(context, connection_settings);
                if (!_connector.CreateClient(context, options, out NorvetraClient client))
                {
                    return ActionResult.Error;
                }

                // Blocks synchronously on the async upload; ToActionResult maps the final
                // ClientResult to the action outcome.
                return UploadToTargetAsync(context, client, upload_options, target_options, document_path, metadata_collection, notes, document_references).GetAwaiter().GetResult().ToActionResult();
            }
            catch (Exception exception)
            {
                context.Logger.LogWarning(exception, exception.ToString());
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// QueueId, ItemId and StageId are read through ItemMonikerGuid after placeholder
        /// replacement, so a value that yields no moniker leaves that Id null; QueueTypeId and
        /// QueueByName are not set here and stay null.
        /// </summary>
        private static RiaTargetOptions GetRiaTargetOptions(IContext context, RiaUploadOptions upload_options, ISettings output_settings)
        {
            return new RiaTargetOptions
            {
                PageId = upload_options.PageId?.Id,
                QueueId = ItemMonikerGuid.DeserialiseOrNull(context.ReplacePlaceholders(output_settings[QUEUE_ID].Value))?.Id,
                ItemId = ItemMonikerGuid.DeserialiseOrNull(context.ReplacePlaceholders(output_settings[ITEM_ID].Value))?.Id,
                StageId = ItemMonikerGuid.DeserialiseOrNull(context.ReplacePlaceholders(output_settings[STAGE_ID].Value))?.Id
            };
        }

        private static async Task<ClientResult> UploadToTargetAsync(IContext context, NorvetraClient client, RiaUploadOptions upload_options, RiaTargetOptions target_options, string document_path, IMetadataCollection metadata, IEnumerable<Note> notes, IDocumentReferenceCollection document_references)
        {
            // The target is resolved before anything is uploaded, so a missing destination fails
            // without sending the file.
            var target_result = await ResolveRiaTargetAsync(context.Logger, client, target_options, upload_options.CreateMissingQueues).ConfigureAwait(false);
            if (!target_result.Success)
            {
                return target_result;
            }

            // Upload failures return the client's result unchanged, and no document reference is
            // added.
            var result = await client.UploadAsync(target_result.Value, document_path, metadata, notes).ConfigureAwait(false);
            if (!result.Success)
            {
                return result;
            }

            // The uploaded document id is formatted once and the same string is used for the
            // reference value, display text and link.
            var id = $"{result.Value}";
            context.Logger.LogDebug("Adding document reference: DocumentId=" + id);

            document_references.Add("DOCID", "Document ID", id, id, id, DocumentReferenceTypes.SearchableHyperlink);

            return ClientResult.Ok();
        }

        /// <summary>
        /// When QueueByName is set, the queue is looked up by name (and created if
        /// create_missing_queues allows it) before the destination check.
        /// </summary>
        private static async Task<ClientResult<Target>> ResolveRiaTargetAsync(ILogger logger, NorvetraClient client, RiaTargetOptions options, bool create_missing_queues)
        {
            if (!string.IsNullOrEmpty(options.QueueByName))
            {
                logger.LogInformation("Attempting to locate the queue by name '{Name}'. PageId={PageId} QueueTypeId={TypeId}", options.QueueByName, options.PageId, options.QueueTypeId);
                var queue_result = await client.GetOrCreateQueueByNameAsync(options.QueueTypeId, options.PageId, options.QueueByName, create_missing_queues).ConfigureAwait(false);
                if (queue_result.Success)
                {
                    logger.LogInformation("Queue Id = {QueueId}", queue_result.Value.Id);
                    // Overwrites any QueueId taken from settings with the queue found by name.
                    options.QueueId = queue_result.Value.Id;
                }
                else
                {
                    return queue_result.AsType<Target>();
                }
            }

            // QueueByName is not part of this check, because a successful name lookup above has
            // already set QueueId. For example, with PageId " " and every Guid null, the
            // whitespace page id fails the check and the error result is returned.
            if (options.StageId.HasValue || options.QueueId.HasValue || options.QueueTypeId.HasValue || !string.IsNullOrWhiteSpace(options.PageId) || options.ItemId.HasValue)
            {
                return ClientResult.Ok(new Target(options.StageId, options.QueueId, options.QueueTypeId, options.PageId, options.ItemId));
            }
            else
            {
                logger.LogWarning("RIA destination is not configured");
                return ClientResult<Target>.Error("RIA destination is not configured");
            }
        }
    }

    /// <summary>
    /// Mutable holder for the destination ids; ResolveRiaTargetAsync may change QueueId on the
    /// instance it is given.
    /// </summary>
    internal class RiaTargetOptions
    {
        public string PageId { get; set; }

        public Guid? QueueId { get; set; }

        public Guid? QueueTypeId { get; set; }

        public string QueueByName { get; set; }

        public Guid? StageId { get; set; }

        public Guid? ItemId { get; set; }

        /// <summary>True when a destination is named: a stage, queue, queue type, queue name, page or item.</summary>
        public bool AnyConfigured() => StageId.HasValue || QueueId.HasValue || QueueTypeId.HasValue || !string.IsNullOrWhiteSpace(QueueByName)
            || !string.IsNullOrWhiteSpace(PageId) || ItemId.HasValue;
    }
}
