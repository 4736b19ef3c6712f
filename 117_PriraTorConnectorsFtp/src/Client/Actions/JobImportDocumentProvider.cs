/*
 * Lets a job workflow import one file from an FTP server. SettingDefinitions declares a browsable
 * folder setting and a hidden setting for the browse form's position, and ImportDocument later
 * reads both to let the user pick a file and download it into the local target folder.
 * ImportDocument and the folder-browse handler both get their FTP session from the owning
 * Connector, so they reuse whichever session it currently holds. SettingDefinitions has to run
 * first, because it subscribes the browse handler and adds the setting ids that the other methods
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Ftp.Client;
using PriraTor.Connectors.Ftp.Library;

namespace PriraTor.Connectors.Ftp.Client.Actions
{
    /// <summary>
    /// Holds only the Connector reference; all connection state lives in that Connector.
    /// </summary>
    internal class JobImportDocumentProvider : IJobImportDocument
    {
        private const string IMPORT_FOLDER_PROPERTY_ID = "ImportFolder";
        private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";
        private const string SELECT_FILE_PROPERT_ID = "SelectFileToImport";
        private const string BROWSE_FORM_POSITION_ID = "FolderBrowseFormPosition";

        private readonly Connector _connector;

        public JobImportDocumentProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Define the import settings.
        /// </summary>
        /// <param name="context">The current context of the connector.</param>
        /// <param name="import_document_settings">The settings from the new document type wizard.</param>
        public bool SettingDefinitions(IContext context, ISettings import_document_settings)
        {
            // After this subscription, each browse click on a setting in this collection reaches
            // OnImportDocumentsSettingBrowsing, which filters by setting id.
            import_document_settings.SettingBrowsing += OnImportDocumentsSettingBrowsing;

            import_document_settings.AddBrowseSetting(IMPORT_FOLDER_PROPERTY_ID, "Folder",
                "Enter the folder on the FTP server to import from.", ConnectorBrowseButtons.Folder);

            // This hidden text setting is handed to the FTP browse helpers so they can keep the
            // dialog's position between uses; it is never shown in the wizard.
            import_document_settings.AddTextSetting(BROWSE_FORM_POSITION_ID,
                "Browse Form - Position", "");
            import_document_settings[BROWSE_FORM_POSITION_ID].Visible = false;

            return true;
        }

        /// <summary>
        /// Download the requested file to the local target.
        /// </summary>
        /// <param name="context">The current context of the connector.</param>
        /// <param name="connection_settings">The settings from the new document type wizard.</param>
        /// <param name="import_document_settings">The settings from the new workflow step wizard.</param>
        /// <param name="files_to_import">Unused.</param>
        /// <param name="files_to_delete">Unused.</param>
        /// <param name="target_folder">The local target folder.</param>
        /// <param name="returned_document_path">Where the file was downloaded to.</param>
        /// <param name="document_references">A mailbox to pass info between actions</param>
        /// <returns>The result of the action.</returns>
        public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings,
            IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder,
            out string returned_document_path, IDocumentReferenceCollection document_references)
        {
            // An out parameter must be set on every path, so it is assigned first; the early
            // returns and the catch block all leave it empty.
            returned_document_path = "";

            try
            {
                (ActionResult ar, FtpSession session) = _connector.GetOrCreateSession(context, connection_settings);
                // A non-success result from the connector is passed through unchanged; on Failure
                // the connector has already shown its message to the user.
                if (ar != ActionResult.Success)
                {
                    return ar;
                }

                string source_path = import_document_settings[IMPORT_FOLDER_PROPERTY_ID].Value;

                // The async helper below is awaited synchronously with GetAwaiter().GetResult(),
                // which blocks this thread until the selection and download end; its exceptions
                // arrive unwrapped in the catch block.
                ISetting browser_form_setting = import_document_settings[BROWSE_FORM_POSITION_ID];

                (ActionProviderResult result, string local_path) =
                    FtpUtil.SelectAndImportFileAsync(session, source_path, target_folder, false,
                    context, browser_form_setting,
                    context.OwnerWindowHandle).GetAwaiter().GetResult();

                // Only Success fills returned_document_path, UserCancelled is passed on, and any
                // other helper result falls through to Failure.
                switch (result)
                {
                    case ActionProviderResult.Success:

                        returned_document_path = local_path;
                        return ActionResult.Success;

                    case ActionProviderResult.UserCancelled:
                        return ActionResult.UserCancelled;
                }

                return ActionResult.Failure;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only its message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ImportDocument Ex: " + ex.Message);
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Only a successful folder pick sets e.NewValue and returns early; every other path ends
        /// at e.Cancel = true, so the setting keeps its value when the session fails, the dialog
        /// yields no folder, an exception occurs or a different setting was browsed.
        /// </summary>
        private void OnImportDocumentsSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                if (e.CurrentSetting.Id == IMPORT_FOLDER_PROPERTY_ID)
                {
                    (ActionResult ar, FtpSession session) = _connector.GetOrCreateSession(e.Context, e.ConnectionSettings);
                    if (ar != ActionResult.Success)
                    {
                        e.Cancel = true;
                        return;
                    }

                    ISetting browser_form_setting = e.ActionSettings[BROWSE_FORM_POSITION_ID];
                    string folder_name = e.CurrentSetting.Value;
                    // Browsing starts from the empty path; the out argument replaces folder_name
                    // with the chosen folder, which is used only when the call returns true.
                    if (FtpUtil.BrowseFolders(session, "", e.Context, browser_form_setting,
                        e.Context.OwnerWindowHandle, out folder_name))
                    {
                        e.NewValue = folder_name;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnImportDocumentsSettingBrowsing Ex: " + ex.Message);
            }
            e.Cancel = true;
        }


    }
}
