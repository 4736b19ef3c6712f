/*
 * Appends the file at a document path to a folder of a Graph mailbox as an output action, then
 * records the new item's id as a document reference. SettingDefinitions registers a mailbox text
 * setting, a folder browse setting defaulting to "Inbox" and the browse-window settings, and
 * subscribes OnBrowseSetting to browse requests. OutputDocument and OnBrowseSetting both read the
 * settings through LoadSettings and create a client through the shared connector before any
 * mailbox call.
 */
using System;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;
using PriraTor.Connectors.Microsoft.Office365.Outlook.Common;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Graph;
using Microsoft.Extensions.Logging;
using Sdk = PriraTor.Connectors.Sdk.Client;
using SdkActions = PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client.Actions
{
    // Inside this namespace "Sdk" would name the PriraTor.Connectors.Sdk namespace before the file's alias.
    using Sdk = global::PriraTor.Connectors.Sdk.Client;

    /// <summary>
    /// One OutputDocument method serves both the job-output and routing-output interfaces; the
    /// connector passed in is the only state held.
    /// </summary>
    public class AppendEmailFileToMailboxOutput : SdkActions.IJobOutputDocument, SdkActions.IRoutingOutputDocument
    {
        public AppendEmailFileToMailboxOutput(Connector connector)
        {
            _connector = connector;
        }


        public bool SettingDefinitions(Sdk.IContext context, Sdk.ISettings setting_definitions)
        {
            // OnBrowseSetting then runs for each browse request on these settings; it handles only
            // FOLDER and cancels the rest.
            setting_definitions.SettingBrowsing += OnBrowseSetting;

            setting_definitions.AddTextSetting(
                setting_id: MAILBOX,
                display_name: MAILBOX,
                description: "The user id or user principal name (e.g. invoices@prirator.local) of the mailbox" +
                    " to append emails to. Or leave blank for the authenticated user's mailbox" +
                    " (not available when using application permissions)",
                validation_type: Sdk.ConnectorTextBoxValidations.STRING);
            setting_definitions.AddBrowseSetting(
                setting_id: FOLDER,
                display_name: FOLDER,
                description: "Select the mailbox folder to append emails to",
                browse_button: Sdk.ConnectorBrowseButtons.PROVIDED,
                edit_mode: Sdk.ConnectorEditModes.ALLOW_CUSTOM_VALUE,
                value: "Inbox");

            // The prefix must match the one LoadSettings passes to LoadBrowseWindowSettings, or
            // the stored browse-window values are not read back.
            setting_definitions.AddBrowseWindowSettings(BROWSE_MAILBOXES_PREFIX);

            return true;
        }


        #region Output Job Document

        private const string MAILBOX = "Mailbox";
        private const string FOLDER = "Folder";
        private const string BROWSE_MAILBOXES_PREFIX = "BrowseMailboxes";

        private readonly Connector _connector;


        /// <summary>
        /// The mailbox text is passed on as stored, even when blank, while the folder setting is
        /// deserialised into a MailFolderIdentity.
        /// </summary>
        private static AppendEmailFileToMailboxOutputSettings LoadSettings(Sdk.ISettings action_settings)
        {
            var mailbox_id = action_settings[MAILBOX].Value;

            var folder_serializer = new MailFolderIdentitySettingSerialiser();
            var folder_serialized = action_settings[FOLDER].Value;
            var folder = folder_serializer.Deserialise(folder_serialized);

            var browse_window_settings = action_settings.LoadBrowseWindowSettings(BROWSE_MAILBOXES_PREFIX);

            var settings = new AppendEmailFileToMailboxOutputSettings()
            {
                MailboxId = mailbox_id,
                Folder = folder,
                BrowseWindowSettings = browse_window_settings
            };

            return settings;
        }

        public Sdk.ActionResult OutputDocument(Sdk.IContext context, Sdk.ISettings connection_settings,
            Sdk.ISettings output_settings, string document_path,
            IDocumentReferenceCollection document_references, Sdk.IDocumentInfo document_info)
        {
            try
            {
                var settings = LoadSettings(output_settings);

                // The client is created before the folder is checked, so a connection failure
                // returns FATAL_ERROR ahead of any settings problem.
                var create_client_result = _connector.CreateClient(context, connection_settings, out var client);
                if (!create_client_result)
                    return Sdk.ActionResult.FATAL_ERROR;

                // When deserialising the folder setting yields null, the job ends here with
                // FATAL_ERROR before any call to the mailbox.
                if (settings.Folder == null)
                {
                    context.Logger.LogWarning("A valid mailbox is required.");
                    context.LogUserErrorMessage("A valid mailbox is required.");
                    return Sdk.ActionResult.FATAL_ERROR;
                }

                // The interface method is synchronous, so the async append is blocked on with
                // GetAwaiter().GetResult(); its exceptions surface unwrapped in the catch below.
                var append_result = client.GetMailboxClient(settings.MailboxId).AppendEmlToMailboxAsync(document_path, settings.Folder.Id).GetAwaiter().GetResult();
                if (append_result.Success)
                {
                    context.Logger.LogDebug("Adding document reference: DocumentId=" + append_result.Value.Id);
                    // The new item's id fills all three value arguments of the DOCID reference.
                    document_references.Add("DOCID", "Document ID", append_result.Value.Id, append_result.Value.Id, append_result.Value.Id, DocumentReferenceTypes.DocumentId);
                }
                else if (!append_result.Cancelled)
                {
                    // Cancelled appends are not logged; other failures reach both the log and the
                    // user, and the result's own ToActionResult decides what is returned.
                    context.Logger.LogWarning(append_result.ErrorMessage);
                    context.LogUserErrorMessage(append_result.ErrorMessage);
                }

                return append_result.ToActionResult();
            }
            catch (Exception e)
            {
                // Any exception, including one from deserialising settings or from the append,
                // becomes FATAL_ERROR with a method-name prefix on the user message.
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage("OutputDocument Ex: " + e.Message);
                return Sdk.ActionResult.FATAL_ERROR;
            }
        }

        #endregion


        protected void OnBrowseSetting(object sender, Sdk.SettingBrowsingEventArgs e)
        {
            try
            {
                var settings = new AppendEmailFileToMailboxOutputSettings();

                settings = LoadSettings(e.ActionSettings);

                var create_client_result = _connector.CreateClient(e.Context, e.ConnectionSettings, out var client);
                if (!create_client_result)
                {
                    e.Cancel = true;
                    return;
                }

                // For the folder setting the handler returns without setting Cancel, so the browse
                // stands; every other setting, and any exception, falls through to e.Cancel =
                // true.
                if (e.CurrentSetting.Id == FOLDER)
                {
                    // The mailbox is read straight from the action settings, so the listed folders
                    // belong to whatever mailbox is currently entered.
                    var mailbox_id = e.ActionSettings[MAILBOX].Value;
                    var mailbox_client = client.GetMailboxClient(mailbox_id);

                    ClientUtils.BrowseMailboxes(e, mailbox_client, settings.BrowseWindowSettings);
                    return;
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
            }

            e.Cancel = true;
        }
    }


    /// <summary>
    /// Immutable values gathered by LoadSettings; Folder is null when the folder setting
    /// deserialises to null.
    /// </summary>
    record AppendEmailFileToMailboxOutputSettings
    {
        public string MailboxId { get; init; }
        public MailFolderIdentity Folder { get; init; }
        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
    }
}
