/*
 * Lets a user pick a queue type for a field, narrowed by a page chosen in the field's settings.
 * SettingDefinitions registers one browse setting, PageId, together with the browse window
 * settings, and hooks OnSettingBrowsing, which opens a page picker and stores the pick as a
 * serialised string moniker. ShowBrowseDialogAsync builds a client, reads the stored page through
 * LoadBrowseOptions and opens a queue-type picker scoped to that page. It writes the chosen queue
 * type into display_values as a serialised Guid moniker.
 */
using System;
using System.Collections.Generic;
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
    public class QueueTypeBrowse : IAsyncKfiBrowse
    {
        /// <summary>
        /// PageId is the only setting key here. It is used when registering the setting, when
        /// reading it back, and when matching the setting being browsed.
        /// </summary>
        private const string PAGE_ID = "PageId";

        private readonly Connector _connector;

        public QueueTypeBrowse(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddBrowseSetting(PAGE_ID, "Page Id", "Page Id", ConnectorBrowseButtons.Browse, ConnectorEditModes.Editable);

            setting_definitions.AddBrowseWindowSettings();

            // The handler is raised when Browse is pressed on the PageId setting.
            setting_definitions.SettingBrowsing += OnSettingBrowsing;

            return true;
        }

        /// <summary>
        /// Placeholders in the stored page value are replaced using the context before it is
        /// deserialised. A missing page yields a null moniker, which callers read with ?.
        /// </summary>
        private static QueueTypeBrowseOptions LoadBrowseOptions(IContext context, ISettings kfi_field_settings)
        {
            var options = new QueueTypeBrowseOptions
            {
                BrowseWindowSettings = kfi_field_settings.LoadBrowseWindowSettings(),
                PageId = ItemMonikerString.DeserialiseOrNull(kfi_field_settings[PAGE_ID].ReplacePlaceholders(context))
            };

            return options;
        }

        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var connection_options = Connector.LoadConnectionOptions(e.Context, e.ConnectionSettings);

                // The browse is cancelled and the setting kept as it was when no client can be
                // made.
                if (!_connector.CreateClient(e.Context, connection_options, out NorvetraClient client))
                {
                    e.Cancel = true;
                    return;
                }

                var options = LoadBrowseOptions(e.Context, e.ActionSettings);

                // Any other setting id falls through and does nothing, leaving e.Cancel false and
                // NewValue unset.
                if (e.CurrentSetting.Id == PAGE_ID)
                {
                    // Both DFA and RIA pages are listed, and the picker opens on the stored page
                    // id when there is one.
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
                        // NewValue changes only when something was picked.
                        e.NewValue = item.Serialise();
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors are logged in full, shown to the user by message, and cancel the browse.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnSettingBrowsing Ex: " + ex.Message);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The field carries no hidden data.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
            out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        /// <summary>
        /// The field is text, holding the serialised queue-type moniker.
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

                // The queue types listed are those under the stored page. With no page stored,
                // PageId here is null.
                var breadcrumbs = new NorvetraRiaBreadcrumbs
                {
                    PageId = options.PageId?.Id
                };

                var mediator = new NorvetraBrowseWindowMediator(context.Logger, client, breadcrumbs, [BrowseTypes.QUEUE_TYPE]);
                // No starting selection is passed, so the picker does not preselect any queue type
                // already in display_values.
                var selection = DialogUtil.ShowBrowseWindow<QueueType>(context, mediator, null, options.BrowseWindowSettings);
                if (selection != null)
                {
                    var item = new ItemMonikerGuid
                    {
                        Id = selection.Id,
                        Name = selection.Name
                    };

                    context.Logger.LogInformation($"Item returned = {item.Id}");
                    // Clearing first means the list ends up with exactly one entry.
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
                // An exception returns Failed, which is kept apart from the Cancel returned when
                // the user closes without picking.
                return Task.FromResult(ActionResult.Failed);
            }
        }

        public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            // Success is returned without filling either list, so only the dialog produces a
            // value.
            return Task.FromResult(ActionResult.Success);
        }
    }

    /// <summary>
    /// Holds the page and window settings read by LoadBrowseOptions. PageId is null when no page
    /// could be read.
    /// </summary>
    record QueueTypeBrowseOptions
    {
        public ItemMonikerString PageId { get; init; }

        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
    }
}
