/*
 * Defines and runs an output action that uploads a finished document to a Google Drive folder.
 * SettingDefinitions adds a folder browse setting and browse-window settings, and hooks
 * OnBrowseSetting to the browsing event. The handler opens a folder-only browse window and stores
 * the pick as a serialised ItemMoniker. OutputDocument reads that moniker back through
 * LoadSettings, builds a drive client from the connection settings and uploads the file at
 * document_path, blocking until the upload finishes.
 */
using System;
using PriraTor.Connectors.Google.Drive.Extensions;
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Google.Drive.UI;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using File = Google.Apis.Drive.v3.Data.File;

namespace PriraTor.Connectors.Google.Drive.Client.Actions
{
    internal class RoutingOutputDocument : IRoutingOutputDocument, IActionProvider
    {
        private const string OUTPUT_FOLDER_PARAM_ID = "OutputFolder";
        private readonly Connector _connector;

        public RoutingOutputDocument(Connector connector)
        {
            _connector = connector;
        }
        
        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {
            output_settings.SettingBrowsing += OnBrowseSetting;

            _ = output_settings.AddBrowseSetting(OUTPUT_FOLDER_PARAM_ID, "Output Folder", "Enter the target folder on Google Drive");
            _ = output_settings.AddBrowseWindowSettings();

            return true;
        }

        private static RoutingOutputDocumentSettings LoadSettings(ISettings action_settings)
        {
            // An empty value does not give null here. It falls back to a moniker with
            // Constants.DEFAULT_ID named "Root", so OutputFolder from this method is never null.
            string value = action_settings[OUTPUT_FOLDER_PARAM_ID].Value;

            var settings = new RoutingOutputDocumentSettings
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                OutputFolder = !string.IsNullOrEmpty(value) ? ItemMoniker.Deserialise(value) : new ItemMoniker { Id = Constants.DEFAULT_ID, Name = "Root" }
            };


            return settings;
        }

        /// <summary>
        /// Returns Failure when no client can be built or when any exception is thrown, after
        /// logging it; otherwise the upload's own result is converted. GetAwaiter().GetResult()
        /// blocks the caller and rethrows the upload's exception unwrapped, so the catch sees it
        /// directly.
        /// </summary>
        public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                var settings = LoadSettings(output_settings);

                if (!_connector.CreateClient(context, connection_settings, out var drive_client))
                {
                    return ActionResult.Failure;
                }
                var result = drive_client.UploadFileAsync(document_path, settings.OutputFolder?.Id).GetAwaiter().GetResult();

                return result.ToActionResult();
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"OutputDocument Ex: {ex.Message}");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// As in the import handler, every path other than a confirmed pick in the folder window
        /// ends in e.Cancel = true.
        /// </summary>
        internal void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var settings = LoadSettings(e.ActionSettings);

                if(!_connector.CreateClient(e.Context, e.ConnectionSettings, out var drive_client))
                {
                    e.Cancel = true;
                    return;
                }

                if(e.CurrentSetting.Id == OUTPUT_FOLDER_PARAM_ID)
                {
                    e.Context.Logger.LogInformation("Showing Browse Form");

                    var mediator = new GoogleDriveBrowseWindowMediator(e.Context, drive_client, BrowseTypes.FOLDER);

                    if (DialogUtil.ShowBrowseWindow(e.Context, mediator, settings.OutputFolder?.Id, settings.BrowseWindowSettings, out File selected_project) == true)
                    {
                        // Both the id and the name are kept, and the serialised text is what
                        // LoadSettings deserialises on the next read.
                        var selectedEntry = new ItemMoniker
                        {
                            Id = selected_project.Id,
                            Name = selected_project.Name
                        };

                        e.NewValue = selectedEntry.Serialise();
                        e.Context.Logger.LogInformation($"Item returned = {selected_project.Id}");
                        return;
                    }
                }
            }
            catch (System.Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
            }

            e.Cancel = true;
        }
    }
}
