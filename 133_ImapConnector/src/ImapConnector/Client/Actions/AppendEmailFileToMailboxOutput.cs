/*
 * Appends an email file to a chosen IMAP mailbox as a job or routing output step, and lets the
 * user pick that mailbox from a list while editing settings. SettingDefinitions registers one
 * browsable Mailbox setting and hooks OnBrowseSetting to the browse event. That handler connects
 * using the connection settings and, for the Mailbox setting, hands the open session to
 * OnBrowseMailbox, which writes the picked mailbox into the event's NewValue. OutputDocument opens
 * its own session for each document, reads the saved Mailbox setting and appends the file at
 * document_path. Each path blocks on the async IMAP calls, and failures either cancel the browse
 * or return ActionResult.Error.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;

using Microsoft.Extensions.Logging;

using ImapConnector.Imap;

namespace ImapConnector.Client.Actions
{
    public class AppendEmailFileToMailboxOutput : IJobOutputDocument, IRoutingOutputDocument
    {
        /// <summary>
        /// Serves as both the setting id and its display name; the browse handler and
        /// OutputDocument both match on this key.
        /// </summary>
        private const string MAILBOX = "Mailbox";

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddBrowseSetting(MAILBOX,
                                                 displayName: MAILBOX,
                                                 description: "Append email to this mailbox.",
                                                 buttons: ConnectorBrowseButtons.Normal,
                                                 edit_mode: ConnectorEditModes.Normal);

            // Every browse of a setting in this set reaches OnBrowseSetting; only the Mailbox id
            // gets a list, and any other id just connects and returns.
            setting_definitions.SettingBrowsing += OnBrowseSetting;

            return true;
        }


        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var options = Connector.ParseConnectionSettings(e.Context, e.ConnectionSettings);

                // With a using declaration, the session is disposed when the method exits; the
                // braces below only group statements.
                using var imap_connection = new ImapSession(e.Context.Logger);
                {
                    // Blocks the calling thread until the connection attempt ends; on failure the
                    // error is shown and the browse is cancelled before any listing.
                    var connect_result = imap_connection.ConnectAsync(options).GetAwaiter().GetResult();
                    if (connect_result.Success == false)
                    {
                        MessageBox.Show(connect_result.ErrorMessage, "Unable to connect to IMAP server", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        e.Cancel = true;
                        return;
                    }

                    if (e.CurrentSetting.Id == MAILBOX)
                    {
                        OnBrowseMailbox(imap_connection, e);
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse, connect and browse errors all end here: the full text is logged, the
                // message is shown, and the browse is cancelled.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                MessageBox.Show(ex.Message, "Browse setting exception. Error=" + ex.Message);
                e.Cancel = true;
            }
        }


        private static void OnBrowseMailbox(ImapSession imap_connection, SettingBrowsingEventArgs e)
        {
            try
            {
                var mailboxes_result = imap_connection.GetMailboxesAndFoldersAsync("", "*").GetAwaiter().GetResult();
                if (mailboxes_result.Success == false)
                {
                    MessageBox.Show(mailboxes_result.ErrorMessage, "Unable to get Mailboxes", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                    return;
                }

                List<string> mailboxes = mailboxes_result.Value;
                // Sorts the result's list in place with the default string comparer, so the
                // chooser shows names alphabetically.
                mailboxes.Sort();
                // The current setting value is passed as the preselection; only a Success result
                // stores the chosen folder, and anything else cancels the browse.
                if (e.Context.GetService<PriraTor.Connectors.Sdk.UI.IFormTools>().ShowChooseFromListForm(
                    "IMAP Mailboxes", "", mailboxes, e.CurrentSetting.Value, out var folder, "", e.Context.OwnerWindowHandle) == ActionResult.Success)
                {
                    e.NewValue = folder;
                }
                else
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                MessageBox.Show(ex.Message, "Browse mailbox exception. Error=" + ex.Message);
                e.Cancel = true;
            }
        }


        public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings,
                                           string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            string mailbox_path;

            try
            {
                var options = Connector.ParseConnectionSettings(context, connection_settings);

                using var imap_connection = new ImapSession(context.Logger);
                {
                    var connect_result = imap_connection.ConnectAsync(options).GetAwaiter().GetResult();
                    if (connect_result.Success == false)
                    {
                        context.LogUserErrorMessage("Unable to connect to IMAP server - " + connect_result.ErrorMessage);
                        return ActionResult.Error;
                    }

                    // The mailbox is only checked after a connection has succeeded; a null or
                    // empty value is logged and reported, returning Error without appending.
                    mailbox_path = output_settings[MAILBOX].Value;
                    if (string.IsNullOrEmpty(mailbox_path))
                    {
                        context.Logger.LogWarning("A valid mailbox is required.");
                        context.LogUserErrorMessage("A valid mailbox is required.");
                        return ActionResult.Error;
                    }

                    // Client calls are thread-blocking
                    var append_result = Task.Run(() =>
                    {
                        // Task.Run runs the append on a thread-pool thread and .Result blocks
                        // until it completes; an exception inside reaches the catch below wrapped
                        // in an AggregateException.
                        return imap_connection.AppendEmlToMailboxAsync(document_path, mailbox_path);
                    }).Result;

                    // A failed append is reported only through its ErrorMessage in the user log.
                    if (append_result.Success)
                    {
                        return ActionResult.Success;
                    }
                    else
                    {
                        context.LogUserErrorMessage(append_result.ErrorMessage);
                        return ActionResult.Error;
                    }
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Error;
            }
        }
    }
}
