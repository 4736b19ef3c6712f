/*
 * Lets a job pick one Laserfiche document and copy it into a local folder, recording where it came
 * from. SettingDefinitions registers a single browse setting and attaches OnBrowseSetting, which
 * opens a folder browser on a new connection to fill that setting. ImportDocument later uses the
 * stored folder as the browser's starting point, lets the user choose an entry, exports it to
 * target_folder and adds its repository path as a document reference. Each operation opens its own
 * connection through the shared Connector and disposes it before returning, and exceptions are
 * logged and shown to the user rather than thrown.
 */
using PriraTor.Connectors.Laserfiche.Forms;
using PriraTor.Connectors.Laserfiche.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PriraTor.Connectors.Laserfiche.Client.Actions
{
    internal class JobImportDocumentProvider : IJobImportDocument
    {
        #region Constants / Boolean expressions / Algebraics / Delegates / External Identifiers

        /// <summary>
        /// Key of the browse setting: SettingDefinitions registers it, OnBrowseSetting matches on
        /// it and ImportDocument reads its value, so all three must use the same string.
        /// </summary>
        private const string DEFAULT_FOLDER = "DefaultFolder";

        #endregion Constants / Boolean expressions / Algebraics / Delegates / External Identifiers

        #region Field Declarations

        /// <summary>
        /// Connection factory shared by both operations; no connection is kept between calls.
        /// </summary>
        private readonly Connector _connector;
        #endregion Field Declarations

        #region Constructors / Destructors

        public JobImportDocumentProvider(Connector connector)
        {
            _connector = connector;
        }

        #endregion Constructors / Destructors

        #region Event Handlers (including void form feature event listeners)

        #endregion Event Handlers (including void form feature event listeners)

        #region Interfaces Methods

        /// <summary>
        /// Prompts user for required settings.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="import_document_settings">User provided settings.</param>
        /// <returns></returns>
        public bool SettingDefinitions(IContext context,
                                                 ISettings import_document_settings)
        {
            // The value of this setting is not typed in but supplied by the SettingBrowsing
            // handler attached next.
            import_document_settings.AddBrowseSetting(DEFAULT_FOLDER,
                                                      "Default Folder",
                                                      "Select the default folder to browse when choosing a document.");
            // Browse requests for any setting of this object reach OnBrowseSetting, which acts
            // only on DEFAULT_FOLDER.
            import_document_settings.SettingBrowsing += OnBrowseSetting;

            // Always returns true; nothing here can reject the definitions.
            return true;
        }

        /// <summary>
        /// Handles the SettingBrowsing event of import_document_settings
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnBrowseSetting(object sender,
                                     SettingBrowsingEventArgs e)
        {
            try
            {
                // Without a connection the browse is cancelled and NewValue is left untouched.
                if (!_connector.CreateConnection(e.Context, e.ConnectionSettings, out var connection))
                {
                    e.Cancel = true;
                    return;
                }

                // The using block disposes the connection even if the dialog throws.
                using (connection)
                {
                    // Any other setting id falls through with neither NewValue nor Cancel set.
                    if (e.CurrentSetting.Id == DEFAULT_FOLDER)
                    {
                        using (var browseForm = new BrowseFolder_Form())
                        {
                            // Starts the browser from an empty path with false; ImportDocument
                            // opens the same dialog with the stored folder and true instead.
                            if (browseForm.ShowDialog("", connection.Instance, false) == DialogResult.OK)
                            {
                                // The chosen entry's full repository path becomes the setting
                                // value, which ImportDocument later hands to the dialog as its
                                // starting path.
                                e.NewValue = browseForm.SelectedItemInfo.FullPath;
                            }
                            else
                            {
                                // Closing the dialog with any result other than OK cancels the
                                // browse.
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only its message; the
                // browse is then cancelled.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage(ex.Message);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Prompts user for documents to import, retrieves those documents and return as a list of strings.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="connection_settings">User provided connection settings.</param>
        /// <param name="import_document_settings">input & output settings.</param>
        /// <param name="files_to_import">Collection of full paths (including filename) where the retrieved documents are to be stored.</param>
        /// <param name="files_to_delete">Collection of full paths (including filename) of the stored documents that can be deleted after processing.</param>
        /// <param name="target_folder">The target folder.</param>
        /// <param name="returned_document_path">The returned_document_path parameter is a folder provided by the calling application where the retrieved documents are to be stored.</param>
        /// <param name="document_references">Reference to the collection of document references.</param>
        /// <returns>
        /// Result of the action.
        /// </returns>
        public ActionResult ImportDocument(IContext context,
                                           ISettings connection_settings,
                                           ISettings import_document_settings,
                                           IEnumerable<string> files_to_import,
                                           IEnumerable<string> files_to_delete,
                                           string target_folder,
                                           out string returned_document_path,
                                           IDocumentReferenceCollection document_references)
        {
            // The out parameter must be set on every path, so it starts empty and stays empty
            // unless ExportFile assigns it.
            returned_document_path = "";

            try
            {
                // A connection failure is reported as Failed, unlike a user cancel, which returns
                // Cancel.
                if (!_connector.CreateConnection(context, connection_settings, out var connection))
                {
                    return ActionResult.Failed;
                }

                using (connection)
                {
                    // The value may be empty if the setting was never filled; it is passed
                    // unchanged as the dialog's starting path.
                    var defaultFolder = import_document_settings[DEFAULT_FOLDER].Value;

                    using (var browse = new BrowseFolder_Form())
                    {
                        if (browse.ShowDialog(defaultFolder, connection.Instance, true) == DialogResult.OK)
                        {
                            var itemInfo = browse.SelectedItemInfo;

                            // Folders and any other entry type are refused with a message and end
                            // in Cancel below.
                            if (itemInfo.EntryType == EntryTypes.Document)
                            {
                                // ExportFile writes the document into target_folder, sets
                                // returned_document_path and replaces itemInfo, so the reference
                                // below uses the returned info's FullPath, not the browser
                                // selection.
                                if (connection.Instance.ExportFile(itemInfo.FullPath,
                                                                   target_folder,
                                                                   out returned_document_path,
                                                                   out itemInfo))
                                {
                                    context.Logger.LogInformation("Updating PreviousDocumentReference");
                                    // The same full path is stored as all three values under
                                    // LaserficheFullPath; an output step that looks up previous
                                    // references of this type, as OutputDocument does, gets this
                                    // path.
                                    document_references.Add("DOCID",
                                                            "Document ID",
                                                            itemInfo.FullPath,
                                                            itemInfo.FullPath,
                                                            itemInfo.FullPath,
                                                            DocumentReferenceTypes.LaserficheFullPath);
                                    return ActionResult.OK;
                                }
                            }
                            else
                            {
                                context.LogUserErrorMessage("Only items of type 'Document' can be imported");
                            }
                        }
                    }
                    // Reached when the dialog is not OK, the entry is not a document, or
                    // ExportFile returns false; all three report Cancel rather than Failed.
                    return ActionResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                // Any exception during connection, browsing or export ends here and is reported as
                // Failed.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Failed;
            }
        }

        #endregion Interfaces Methods

        #region Event Invokers

        #endregion Event Invokers

        #region Default Implementations

        #endregion Default Implementations

        #region Internal Methods

        #endregion Internal Methods

        #region Private Methods

        #endregion Private Methods
    }
}
