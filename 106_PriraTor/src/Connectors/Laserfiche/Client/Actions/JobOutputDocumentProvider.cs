/*
 * Lets a job save a document into a Laserfiche repository through an interactive index-card form.
 * SettingDefinitions registers three browse settings and two Yes/No check boxes and attaches
 * OnBrowseSetting, which fills the browse settings from a folder browser or from volume and
 * template name lists read over a new connection. OutputDocument copies those values into the
 * form's settings, prefers a folder taken from an earlier LaserficheFullPath document reference,
 * and maps the form's dialog result onto ActionResult. Each operation opens and disposes its own
 * connection from the shared Connector, and exceptions are logged and shown to the user instead of
 * propagating.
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
    internal class JobOutputDocumentProvider : IJobOutputDocument
    {
        #region Constants / Boolean expressions / Algebraics / Delegates / External Identifiers

        /// <summary>
        /// Setting keys; the definitions, the browse switch and OutputDocument all look settings up
        /// by these strings, so they must stay in agreement.
        /// </summary>
        private const string DEFAULT_FOLDER = "DefaultFolder";

        private const string DEFAULT_VOLUME = "DefaultVolume";

        private const string DEFAULT_TEMPLATE = "DefaultTemplate";

        private const string GENERATE_SEARCHABLE_TEXT = "GenerateSearchableText";

        private const string IS_ELECTRONIC_FILE = "IsElectronicFile";

        #endregion Constants / Boolean expressions / Algebraics / Delegates / External Identifiers

        #region Field Declarations

        /// <summary>
        /// Connection factory shared by all operations; each call opens and disposes its own
        /// connection.
        /// </summary>
        private readonly Connector _connector;
        #endregion Field Declarations

        #region Constructors / Destructors

        public JobOutputDocumentProvider(Connector connector)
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
        /// <param name="output_settings">User provided settings.</param>
        /// <returns></returns>
        public bool SettingDefinitions(IContext context,
                                                 ISettings output_settings)
        {
            // This folder is only the fallback start path; OutputDocument replaces it when an
            // earlier LaserficheFullPath reference exists.
            output_settings.AddBrowseSetting(DEFAULT_FOLDER,
                                             "Default Folder",
                                             "Select the default folder to browse when choosing a document.");

            // Volume and template are browse settings too, but OnBrowseSetting fills them from
            // name lists read from the server rather than from a folder tree.
            output_settings.AddBrowseSetting(DEFAULT_VOLUME,
                                             "Default Volume",
                                             "Specify the default volume to display on the index card, or leave blank.");

            output_settings.AddBrowseSetting(DEFAULT_TEMPLATE,
                                             "Default Template",
                                             "Specify the default template to display on the index card, or leave blank.");

            // Read back through Checked in OutputDocument and passed to the form as
            // GenerateSearchableText.
            output_settings.AddCheckBoxSetting(GENERATE_SEARCHABLE_TEXT,
                                               "Generate Searchable Text",
                                               @"Generate searchable text for document pages. [Uses the Laserfiche Toolkits inbuilt OCR Engine]",
                                               "Yes",
                                               "No",
                                               true);

            // Its Checked state becomes formSettings.IsElectronicFile in OutputDocument.
            output_settings.AddCheckBoxSetting(IS_ELECTRONIC_FILE,
                                               "Is Electronic File",
                                               "Select Yes to import the file into the Laserfiche server, or No to import the pages.",
                                               "Yes",
                                               "No",
                                               true);

            // One handler serves all three browse settings, dispatching on the setting id.
            output_settings.SettingBrowsing += OnBrowseSetting;

            return true;
        }

        /// <summary>
        /// Handles the SettingBrowsing event of output_settings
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

                using (connection)
                {
                    // The check box settings and any unknown id go to default and leave the event
                    // unchanged.
                    switch (e.CurrentSetting.Id)
                    {
                        case DEFAULT_FOLDER:
                            using (var browseForm = new BrowseFolder_Form())
                            {
                                // Same folder browser call as the import provider's, starting from
                                // an empty path with false.
                                if (browseForm.ShowDialog("", connection.Instance, false) == DialogResult.OK)
                                {
                                    e.NewValue = browseForm.SelectedItemInfo.FullPath;
                                }
                                else
                                {
                                    e.Cancel = true;
                                }
                            }
                            break;

                        case DEFAULT_VOLUME:
                            // Names come from the connected repository, so the list shows what the
                            // server holds when the user browses.
                            IEnumerable<string> volumes = connection.Instance.GetVolumeNames();

                            // The owner window handle parents the list dialog to the host window;
                            // only an OK result stores the selection.
                            if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Select a Volume",
                                                                                          "",
                                                                                          volumes,
                                                                                          null, out var selectedVolume, "",
                                                                                          e.Context.OwnerWindowHandle) == ActionResult.OK)
                            {
                                // The chosen volume name becomes the setting value that
                                // OutputDocument later passes as DefaultVolume.
                                e.NewValue = selectedVolume;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                            break;

                        case DEFAULT_TEMPLATE:
                            // Template names are read the same way as volume names and offered in
                            // the same list dialog.
                            IEnumerable<string> templates = connection.Instance.GetTemplateNames();

                            if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Select a Template",
                                                                                          "",
                                                                                          templates,
                                                                                          null, out var selectedTemplate, "",
                                                                                          e.Context.OwnerWindowHandle) == ActionResult.OK)
                            {
                                // The chosen template name becomes the value OutputDocument passes
                                // as DefaultTemplate.
                                e.NewValue = selectedTemplate;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                            break;

                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception is logged, the user sees only its message, and the browse is
                // cancelled.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage(ex.Message);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Sends the document to the file output repository.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="connection_settings">User provided connection settings.</param>
        /// <param name="output_settings">input & output settings.</param>
        /// <param name="document_path">The path of the document.</param>
        /// <param name="document_references">Reference to the collection of document references.</param>
        /// <param name="document_info">The document information.</param>
        public ActionResult OutputDocument(IContext context,
                                       ISettings connection_settings,
                                       ISettings output_settings,
                                       string document_path,
                                       IDocumentReferenceCollection document_references,
                                       IDocumentInfo document_info)
        {
            try
            {
                // A connection failure returns Failed before any form is shown.
                if (!_connector.CreateConnection(context, connection_settings, out var connection))
                {
                    return ActionResult.Failed;
                }

                using (connection)
                {
                    // All defaults are placed in this settings object before the form is created,
                    // so they are in place when ShowDialog runs.
                    var formSettings = new OutputDocument_Form.FormSettings();

                    formSettings.DocumentPath = document_path;

                    formSettings.DefaultEntryPath = output_settings[DEFAULT_FOLDER].Value;
                    formSettings.DefaultTemplate = output_settings[DEFAULT_TEMPLATE].Value;
                    formSettings.DefaultVolume = output_settings[DEFAULT_VOLUME].Value;
                    // Check box values are read through Checked, browse values through Value.
                    formSettings.GenerateSearchableText = output_settings[GENERATE_SEARCHABLE_TEXT].Checked;
                    formSettings.IsElectronicFile = output_settings[IS_ELECTRONIC_FILE].Checked;

                    // An earlier LaserficheFullPath reference, such as the one ImportDocument
                    // adds, takes priority over the configured folder; only the first such item is
                    // used. Example: default folder \Inbox and previous reference \Cases\A gives
                    // DefaultEntryPath \Cases\A.
                    if (context.PreviousDocumentReferences.ContainsType(DocumentReferenceTypes.LaserficheFullPath))
                    {
                        formSettings.DefaultEntryPath = context.PreviousDocumentReferences.FirstItemByType(DocumentReferenceTypes.LaserficheFullPath).InternalValue;
                    }

                    using (var form = new OutputDocument_Form())
                    {
                        // The form receives the connection, the prepared settings and
                        // document_references; its dialog result alone decides what this method
                        // returns.
                        switch (form.ShowDialog(context, connection.Instance, formSettings, document_references))
                        {
                            case DialogResult.OK:
                                return ActionResult.OK;

                            case DialogResult.Cancel:
                                return ActionResult.Cancel;

                            // Any result other than OK or Cancel, such as Abort, is treated as
                            // Failed.
                            default:
                                return ActionResult.Failed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from connecting, preparing or showing the form are logged, shown to
                // the user and reported as Failed.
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
