/*
 * Implements the SFTP connector's document-output action, which uploads one finished document to a
 * folder on the server. SettingDefinitions declares a hidden form-position setting and an Output
 * Folder browse setting, and hooks OnBrowseSetting so the user can pick that folder in a
 * BrowseDialog. OutputDocument reads the settings through LoadSettings, opens a fresh client
 * through the shared Connector, uploads, and disposes the client in a finally block.
 */
using System;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Sftp.Library;
using PriraTor.Connectors.Sftp.UI.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Sftp.Client.Actions
{
    internal class JobOutputDocument : IJobOutputDocument
    {
        private const string FORM_POSITION = "FormPosition";
        private const string OUTPUT_FOLDER_PARAM_ID = "OutputFolder";

        private readonly Connector _connector;

        public JobOutputDocument(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {
            output_settings.SettingBrowsing += OnBrowseSetting;

            // The Form Position Setting
            output_settings.AddTextSetting(FORM_POSITION,
                                           "Form Position",
                                           "",
                                           ConnectorTextBoxValidations.None,
                                           "");

            output_settings.AddBrowseSetting(OUTPUT_FOLDER_PARAM_ID,
                                             "Output Folder",
                                             "Enter the target folder on the SFTP server",
                                             ConnectorBrowseButtons.Folder, ConnectorEditModes.DropDownList,
                                             string.Empty);

            output_settings[FORM_POSITION].Visible = false;

            return true;
        }

        /// <summary>
        /// The folder is read from the setting's Value as is, while FormPosition keeps the ISetting
        /// object so it can be handed to ShowDialog.
        /// </summary>
        private static JobOutputDocumentSettings LoadSettings(ISettings action_settings)
        {
            return new JobOutputDocumentSettings
                   {
                       FormPosition = action_settings[FORM_POSITION],
                       OutputFolder = action_settings[OUTPUT_FOLDER_PARAM_ID].Value
                   };
        }

        /// <summary>
        /// Uploads document_path to the configured output folder. Results differ by cause: a failed
        /// connection or an exception gives Error, while an upload that runs but reports no success
        /// gives Failed.
        /// </summary>
        public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path,
                                           IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            // Declared outside the try so the finally block can dispose it; it stays null when the
            // connection fails, which the null-conditional Dispose allows.
            IConnectionInstance scan_service_client = null;

            try
            {
                var action_params = LoadSettings(output_settings);

                var client_result = _connector.CreateClient(context, connection_settings);
                if (client_result.IsFailed)
                {
                    return ActionResult.Error;
                }

                scan_service_client = client_result.Client;

                // The upload runs synchronously on the calling thread, and the connection is
                // closed in finally right after it.
                var result = scan_service_client.Instance.UploadFile(document_path, action_params.OutputFolder);
                return result.IsSuccess ? ActionResult.Success : ActionResult.Failed;
            }
            catch (Exception error)
            {
                context.Logger.LogWarning(error, error.ToString());
                context.LogUserErrorMessage("OutputDocument Ex: " + error.Message);
                return ActionResult.Error;
            }
            finally
            {
                scan_service_client?.Dispose();
            }
        }

        /// <summary>
        /// Same flow as the import action's browse handler, but for OUTPUT_FOLDER_PARAM_ID. A
        /// folder-only dialog (last argument false) opens at the current output folder, and only an
        /// OK result skips the final e.Cancel.
        /// </summary>
        protected void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            IConnectionInstance scan_service_client = null;

            try
            {
                var action_params = LoadSettings(e.ActionSettings);

                var client_result = _connector.CreateClient(e.Context, e.ConnectionSettings);
                if (client_result.IsFailed)
                {
                    e.Cancel = true;
                    return;
                }

                scan_service_client = client_result.Client;

                if (e.CurrentSetting.Id == OUTPUT_FOLDER_PARAM_ID)
                {
                    var form_tools = e.Context.GetService<IFormTools>();
                    using (var browse_dialog = new BrowseDialog(e.Context.Logger, form_tools, scan_service_client.Instance, action_params.OutputFolder, false))
                    {
                        e.Context.Logger.LogInformation("Showing Browse Form");

                        if (e.Context.GetService<IWindowManager>().ShowDialog(browse_dialog, action_params.FormPosition, e.Context.OwnerWindowHandle) == DialogResult.OK)
                        {
                            e.NewValue = browse_dialog.NodePath;
                            e.Context.Logger.LogInformation("Item returned = " + browse_dialog.NodePath);
                            return;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                e.Context.Logger.LogWarning(error, error.ToString());
                e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + error.Message);
            }
            finally
            {
                scan_service_client?.Dispose();
            }

            // Reached after a browse on another setting, a non-OK dialog result or a caught
            // exception; each of these cancels the browse.
            e.Cancel = true;
        }
    }
}
