/*
 * Lets a user pick one Dropbox document for a field in a browse window and stores the chosen
 * file's Dropbox id as the field's only display value. SettingDefinitions declares the shared
 * start-folder and window settings and hooks the settings browse event, so the start folder can
 * itself be chosen in a folder-only window. ShowBrowseDialogAsync loads those settings, builds a
 * client from the connection settings and passes both to ShowWindow, which runs the dialog. A
 * failed client or any exception yields Error, while a dialog that ends without a pick yields
 * Cancel.
 */
using Dropbox.Api.Files;
using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Dropbox.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Dropbox.Client.Actions
{
    internal class BrowseDocuments : IAsyncKfiBrowse, IActionProvider
    {
        /// <summary>
        /// Used only for CreateClient; the client it produces is never kept here, so each browse
        /// builds its own.
        /// </summary>
        private readonly Connector _connector;
        public BrowseDocuments(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // Runs when a setting's browse is requested; a fresh client comes from the event's
            // connection settings, and if it can't be created the browse is cancelled before any
            // window opens.
            kfi_field_settings.SettingBrowsing += (sender, e) =>
            {
                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
                {
                    e.Cancel = true;
                    return;
                }

                BrowseSettingsManager.OnBrowseSetting(client, e);
            };

            return BrowseSettingsManager.SettingDefinitions(context, kfi_field_settings);
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // The file id is itself the field value, so no separate hidden value is reported.
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // One line is enough for the single id this action stores.
            field_type = KfiFieldTypes.SingleLine;
            return ActionResult.Success;
        }

        private ActionResult ShowWindow
        (
            IContext context,
            BrowseSettings browse_settings,
            IDropboxClient client,
            List<string> display_values,
            List<string> hidden_values
        )
        {
            context.Logger.LogInformation("Showing Browse Form");

            // Limiting the mediator to DOCUMENT entries matches the FileMetadata result the
            // generic call below expects.
            var mediator = new DropboxBrowseWindowMediator(context, client,
                [
                    BrowseTypes.DOCUMENT
                ]);

            FileMetadata result;
            var dialogResult = DialogUtil.ShowBrowseWindow<DropboxBrowseWindowMediator, FileMetadata>(context, mediator, browse_settings.RootFolder, browse_settings.BrowseWindowSettings, out result);

            // Only an explicit true counts as a pick; any other outcome returns Cancel and leaves
            // display_values as they were.
            if (dialogResult == true)
            {
                // Clearing first keeps exactly one value, so a previous id is replaced, not
                // appended.
                display_values.Clear();
                display_values.Add(result.Id);

                return ActionResult.Success;
            }

            return ActionResult.Cancel;
        }

        public Task<ActionResult> ShowBrowseDialogAsync
        (
            IContext context,
            ISettings connection_settings,
            ISettings kfi_field_settings,
            List<string> display_values,
            List<string> hidden_values,
            CancellationToken cancellation_token
        )
        {
            try
            {
                // An empty start-folder setting arrives here as a null RootFolder.
                BrowseSettings browse_settings = BrowseSettingsManager.LoadSettings(kfi_field_settings);

                // Returns Error without opening a window when no client can be built.
                if (!_connector.CreateClient(context, connection_settings, out var client))
                {
                    return Task.FromResult(ActionResult.Error);
                }

                // The dialog runs to completion before returning, and its result is wrapped in an
                // already finished task; the cancellation token is not consulted.
                return Task.FromResult(ShowWindow(context, browse_settings, client, display_values, hidden_values));
            }
            catch (Exception ex)
            {
                // Failures from loading settings, creating the client or showing the window are
                // logged in full, shown to the user by message, then fall through to Error.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ShowBrowseDialogAsync Ex: {ex.Message}");
            }

            return Task.FromResult(ActionResult.Error);
        }

        public Task<ActionResult> GetFieldValuesAsync
        (
            IContext context,
            ISettings connection_settings,
            ISettings kfi_field_settings,
            List<string> display_values,
            List<string> hidden_values,
            CancellationToken cancellation_token
        )
        {
            // Always Cancel: values come only from the browse dialog, never from this call.
            return Task.FromResult(ActionResult.Cancel);
        }
    }
}
