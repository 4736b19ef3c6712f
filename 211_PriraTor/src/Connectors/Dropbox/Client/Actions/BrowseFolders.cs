/*
 * Lets a user pick one Dropbox folder for a field in a browse window and stores that folder's
 * Dropbox id as the field's display value. The start-folder and window settings come from
 * BrowseSettingsManager, whose browse handler is wired into the settings during
 * SettingDefinitions. ShowBrowseDialogAsync loads the settings, creates a client from the
 * connection settings and hands both to ShowWindow, which opens a folder-only window. A client
 * that can't be created or any exception gives Error, and closing without a choice gives Cancel.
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
    internal class BrowseFolders : IAsyncKfiBrowse, IActionProvider
    {
        /// <summary>
        /// Only CreateClient is called on it; the resulting client is not stored, so every browse
        /// creates a new one.
        /// </summary>
        private readonly Connector _connector;
        public BrowseFolders(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // Handles a browse request on a setting by creating a client from the event's
            // connection settings; failure cancels the browse without showing a window.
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
            // The folder id stored as the display value needs no hidden companion.
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // A single-line field holds the one folder id.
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

            // Restricting the mediator to FOLDER entries matches the FolderMetadata result
            // requested below.
            var mediator = new DropboxBrowseWindowMediator(context, client,
                [
                    BrowseTypes.FOLDER
                ]);

            FolderMetadata result;
            var dialogResult = DialogUtil.ShowBrowseWindow<DropboxBrowseWindowMediator, FolderMetadata>(context, mediator, browse_settings.RootFolder, browse_settings.BrowseWindowSettings, out result);

            // Anything but true is treated as no choice and returns Cancel without touching
            // display_values.
            if (dialogResult == true)
            {
                // Clearing keeps the field at one value, replacing any earlier id.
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
                // A blank start-folder setting becomes a null RootFolder here.
                BrowseSettings browse_settings = BrowseSettingsManager.LoadSettings(kfi_field_settings);

                // No client means Error, and no window is shown.
                if (!_connector.CreateClient(context, connection_settings, out var client))
                {
                    return Task.FromResult(ActionResult.Error);
                }

                // The window runs synchronously; its outcome is returned as a completed task and
                // cancellation_token is not checked.
                return Task.FromResult(ShowWindow(context, browse_settings, client, display_values, hidden_values));
            }
            catch (Exception ex)
            {
                // Any exception is logged with its full text, reported to the user by message and
                // turned into Error below.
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
            // Always Cancel, so values are only ever set through the browse dialog.
            return Task.FromResult(ActionResult.Cancel);
        }
    }
}
