/*
 * Uploads a finished job document to a OneDrive folder chosen in the output settings.
 * SettingDefinitions registers a browse setting for that folder along with the browse-window
 * settings, and subscribes OnBrowseSetting. OnBrowseSetting opens a drive/folder picker and stores
 * the chosen item as a serialised IdHandler string. OutputDocument later reads the same string
 * back and deserialises it into item, drive and user ids. It then creates a client from the
 * connection settings and uploads the document, so the stored setting value is the only state
 * linking browsing and uploading.
 */
using System;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Microsoft.OneDrive.UI;
using PriraTor.Connectors.Microsoft.OneDrive.UI.WPF;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions
{
    internal class JobOutputDocument : IJobOutputDocument
    {
        /// <summary>
        /// Settings key holding the serialised folder id; the loader and the browse handler's id
        /// check both depend on it.
        /// </summary>
        const string OUTPUT_FOLDER_PARAM_ID = "OutputFolder";

        private readonly Connector _connector;

        public JobOutputDocument(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {
            output_settings.AddBrowseSetting($"{OUTPUT_FOLDER_PARAM_ID}",
                "Output Folder",
                "Enter the target folder on Microsoft OneDrive",
                ConnectorBrowseButtons.Browse);
            output_settings.AddBrowseWindowSettings();
            // Every browse button on these settings reaches OnBrowseSetting, which filters by
            // setting id itself.
            output_settings.SettingBrowsing += OnBrowseSetting;
            return true;
        }

        record JobOutputDocumentSettings
        {
            public IBrowseWindowSettings BrowseWindowSettings { get; init; }
            public string OutputFolder { get; init; }
        }

        /// <summary>
        /// An empty stored folder becomes null, so callers see null for an unset folder rather than
        /// an empty string.
        /// </summary>
        private JobOutputDocumentSettings LoadJobOutputDocumentSettings(ISettings action_settings)
        {
            var settings = new JobOutputDocumentSettings
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                OutputFolder = string.IsNullOrEmpty(action_settings[OUTPUT_FOLDER_PARAM_ID].Value)
                    ? null : action_settings[OUTPUT_FOLDER_PARAM_ID].Value
            };
            return settings;
        }

        public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                JobOutputDocumentSettings jobOutputDocumentSettings = LoadJobOutputDocumentSettings(output_settings);
                // A failed client creation returns Error without throwing, so the catch block's
                // logging does not run for it.
                if (!_connector.CreateClient(context, connection_settings, out OneDriveClient oneDriveClient))
                {
                    return ActionResult.Error;
                }

                IdHandler destination = IdHandler.Deserialise(jobOutputDocumentSettings.OutputFolder);

                // Upload the file to the specified destination folder
                var result = oneDriveClient.UploadFileAsync(document_path, destination.ItemId, destination.DriveId, destination.UserId).GetAwaiter().GetResult();

                return result.ToActionResult();
            }
            catch (Exception ex)
            {
                // The full exception goes to the logger, while the user only sees its message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"OutputDocument Ex: {ex.Message}");
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// NewValue is set and Cancel left untouched only when the folder setting is browsed and
        /// the dialog returns true. Every other path, including a failed client, another setting id
        /// or an exception, ends with e.Cancel = true.
        /// </summary>
        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                // Settings are loaded first so the picker can open at the currently stored folder
                // using the saved window settings.
                var jobOutputDocumentSettings = LoadJobOutputDocumentSettings(e.ActionSettings);
                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out OneDriveClient oneDriveClient))
                {
                    e.Cancel = true;
                    return;
                }
                if (e.CurrentSetting.Id == OUTPUT_FOLDER_PARAM_ID)
                {
                    // The picker is given only the DRIVE and FOLDER browse types.
                    var mediator = new OneDriveBrowseWindowMediator(e.Context, oneDriveClient, 
                        new[] { BrowseTypes.DRIVE, BrowseTypes.FOLDER });
                    e.Context.Logger.LogInformation("Showing Browse Form");
                    var (result, id) = DialogUtil.ShowBrowseWindowForId(e.Context, mediator, jobOutputDocumentSettings.OutputFolder,
                       jobOutputDocumentSettings.BrowseWindowSettings);
                    // The dialog result is a nullable bool; null is treated like false, so only an
                    // explicit true accepts the selection.
                    if (result ?? false)
                    {
                        e.NewValue = IdHandler.Serialise(id);
                        e.Context.Logger.LogInformation($"Item returned = Drive Id: {id?.DriveId}, Item Id: {id?.ItemId}");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
            }
            // Reached by every path that did not return after a successful selection.
            e.Cancel = true;
        }
    }
}
