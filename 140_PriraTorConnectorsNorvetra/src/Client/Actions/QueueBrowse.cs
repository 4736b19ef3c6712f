/*
 * Lets a user pick a queue for a field from a browse window, narrowed by a page and a queue type
 * chosen earlier in the field's own settings. SettingDefinitions registers the two browse settings
 * and the browse window settings, and hooks OnSettingBrowsing; that handler opens a page picker or
 * a queue-type picker and writes the pick back as a serialised moniker. ShowBrowseDialogAsync
 * reads those stored values through LoadBrowseOptions, turns them into breadcrumbs and opens a
 * queue picker. The chosen queue replaces display_values. Both paths build a client from the
 * connection settings first and stop if that fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Norvetra.Library;
using PriraTor.Connectors.Norvetra.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.WebApps.Pages.Indexing;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Norvetra.Client.Actions
{
    public class QueueBrowse : IAsyncKfiBrowse
    {
        /// <summary>
        /// These keys name the settings when they are registered, when they are read back in
        /// LoadBrowseOptions, and when OnSettingBrowsing matches e.CurrentSetting.Id.
        /// </summary>
        private const string PAGE_ID = "PageId";
        private const string QUEUE_TYPE_ID = "QueueTypeId";

        private readonly Connector _connector;

        public QueueBrowse(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddBrowseSetting(PAGE_ID, "Page Id", "Page Id", ConnectorBrowseButtons.Browse, ConnectorEditModes.Editable);
            setting_definitions.AddBrowseSetting(QUEUE_TYPE_ID, "Queue Type Id", "Queue Type Id", ConnectorBrowseButtons.Browse, ConnectorEditModes.Editable);

            setting_definitions.AddBrowseWindowSettings();

            // Pressing Browse on either setting raises this handler, and the handler then works
            // out which setting was pressed.
            setting_definitions.SettingBrowsing += OnSettingBrowsing;

            return true;
        }

        /// <summary>
        /// Placeholders are replaced using the context before each value is deserialised. Callers
        /// read the monikers with ?., so a null moniker becomes a null id.
        /// </summary>
        private static QueueBrowseOptions LoadBrowseOptions(IContext context, ISettings kfi_field_settings)
        {
            var options = new QueueBrowseOptions
            {
                PageId = ItemMonikerString.DeserialiseOrNull(kfi_field_settings[PAGE_ID].ReplacePlaceholders(context)),
                QueueTypeId = ItemMonikerGuid.DeserialiseOrNull(kfi_field_settings[QUEUE_TYPE_ID].ReplacePlaceholders(context)),

                BrowseWindowSettings = kfi_field_settings.LoadBrowseWindowSettings()
            };

            return options;
        }

        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var connection_options = Connector.LoadConnectionOptions(e.Context, e.ConnectionSettings);

                // If no client can be created, the browse is cancelled and the setting keeps its
                // old value.
                if (!_connector.CreateClient(e.Context, connection_options, out NorvetraClient client))
                {
                    e.Cancel = true;
                    return;
                }

                // The options come from the action settings, so a queue-type browse can use a page
                // that was picked just before.
                var options = LoadBrowseOptions(e.Context, e.ActionSettings);

                switch (e.CurrentSetting.Id)
                {
                    case PAGE_ID:
                    {
                        // The page picker offers both DFA and RIA pages, takes no breadcrumbs, and
                        // opens on the stored page id, or on null if none is stored.
                        var mediator = new NorvetraBrowseWindowMediator(e.Context.Logger, client, [BrowseTypes.DFA_PAGE, BrowseTypes.RIA_PAGE]);
                        var selection = DialogUtil.ShowBrowseWindow<IndexingPage>(e.Context, mediator, options.PageId?.Id, options.BrowseWindowSettings);
                        if (selection != null)
                        {
                            var item = new ItemMonikerString
                            {
                                Id = selection.Id,
                                Name = selection.Name
                            };

                            e.Context.Logger.LogInformation("Item returned = " + item.Id);
                            // Only a non-null selection sets NewValue. Closing the window without
                            // a pick leaves the setting unchanged.
                            e.NewValue = item.Serialise();
                        }

                        break;
                    }

                    case QUEUE_TYPE_ID:
                    {
                        // Only the page scopes the queue types. Any queue type already stored is
                        // used just as the starting selection.
                        var breadcrumbs = new NorvetraRiaBreadcrumbs
                        {
                            PageId = options.PageId?.Id
                        };

                        var mediator = new NorvetraBrowseWindowMediator(e.Context.Logger, client, breadcrumbs, [BrowseTypes.QUEUE_TYPE]);
                        // The Guid id is turned into text to preselect the current queue type. A
                        // missing moniker or a null id passes null.
                        var selection = DialogUtil.ShowBrowseWindow<QueueType>(e.Context, mediator, options.QueueTypeId?.Id?.ToString(), options.BrowseWindowSettings);
                        if (selection != null)
                        {
                            var item = new ItemMonikerGuid
                            {
                                Id = selection.Id,
                                Name = selection.Name
                            };

                            e.Context.Logger.LogInformation($"Item returned = {item.Id}");
                            e.NewValue = item.Serialise();
                        }

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged in full, only its message is shown to the user, and the
                // browse is cancelled.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnSettingBrowsing Ex: " + ex.Message);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Nothing goes into hidden_values; the result lives only in display_values.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
            out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        /// <summary>
        /// The field holds text, which is the serialised queue moniker.
        /// </summary>
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Text;
            return ActionResult.Success;
        }

        public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            try
            {
                if (!_connector.CreateClient(context, Connector.LoadConnectionOptions(context, connection_settings), out NorvetraClient client))
                {
                    return Task.FromResult(ActionResult.Failed);
                }

                var options = LoadBrowseOptions(context, kfi_field_settings);

                // The first display value, if there is one, becomes the starting selection. An
                // empty list gives null.
                var extra_information_value = display_values.FirstOrDefault();

                // Both the page and the queue type narrow the queue list. The page is passed as
                // its id only, while the queue type is passed as the whole moniker.
                var breadcrumbs = new NorvetraRiaBreadcrumbs
                {
                    PageId = options.PageId?.Id,
                    QueueTypeId = options.QueueTypeId
                };

                var mediator = new NorvetraBrowseWindowMediator(context.Logger, client, breadcrumbs, [BrowseTypes.QUEUE]);
                var selection = DialogUtil.ShowBrowseWindow<Queue>(context, mediator, extra_information_value, options.BrowseWindowSettings);
                if (selection != null)
                {
                    var item = new ItemMonikerGuid
                    {
                        Id = selection.Id,
                        Name = selection.Name
                    };

                    context.Logger.LogInformation($"Item returned = {item.Id}");
                    // Clearing first leaves exactly one value, the serialised queue moniker.
                    display_values.Clear();
                    display_values.Add(item.Serialise());

                    return Task.FromResult(ActionResult.Success);
                }

                // The user cancelled the browse window - don't continue processing.
                return Task.FromResult(ActionResult.Cancel);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialogAsync Ex: " + ex.Message);
                // Failed marks an error, which is kept apart from the Cancel returned when the
                // user closes the window.
                return Task.FromResult(ActionResult.Failed);
            }
        }

        public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            // Returns success without touching either list, so values are produced only through
            // the dialog.
            return Task.FromResult(ActionResult.Success);
        }
    }

    /// <summary>
    /// Holds the settings as read by LoadBrowseOptions. A null moniker means the setting could not
    /// be read into a value.
    /// </summary>
    record QueueBrowseOptions
    {
        public ItemMonikerString PageId { get; init; }
        public ItemMonikerGuid QueueTypeId { get; init; }

        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
    }
}
