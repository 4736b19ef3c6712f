/*
 * Provides an upload action that appends a document's email file to an IMAP mailbox named by a
 * required upload field. GetBuiltinUploadFields declares the single string Mailbox field.
 * BrowseStaticFieldValue connects and, for that field, lets OnBrowseMailbox show the sorted
 * mailbox list and return the choice through its ref parameter. UploadDocumentAsync opens a
 * session for each document, reads the Mailbox field and appends the file with awaited calls,
 * while the browse path blocks on the same async methods. There are no upload settings or custom
 * fields; errors go to the user log and return ActionResult.Error, and a declined choice returns
 * Cancel.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;

using Microsoft.Extensions.Logging;

using ImapConnector.Imap;

namespace ImapConnector.Client.Actions
{
    public class AppendEmailFileToMailboxUpload : IAsyncUploadDocument
    {
        /// <summary>
        /// Can refer to the constant declared below it because a const is a compile-time value, so
        /// the array always holds "String".
        /// </summary>
        private static readonly string[] FIELD_TYPES = [STRING_FIELD_TYPE];

        private const string MAILBOX = "Mailbox";
        private const string STRING_FIELD_TYPE = "String";

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // no upload settings
            return true;
        }


        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            // Declares Mailbox as required, with an empty second argument, and passes "String"
            // both as the only entry in the type list and as its own type.
            upload_field_set.AddField(MAILBOX, "", required: true, FIELD_TYPES, STRING_FIELD_TYPE);

            return ActionResult.Success;
        }


        /// <summary>
        /// Returns Cancel as an already-completed task because there are no custom fields to offer.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            // there are no custom fields
            return Task.FromResult(ActionResult.Cancel);
        }


        /// <summary>
        /// field_value carries the current value in and the chosen mailbox out; it is left
        /// unchanged on Error or Cancel.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                var options = Connector.ParseConnectionSettings(context, connection_settings);

                using var imap_connection = new ImapSession(context.Logger);
                {
                    // Blocks the calling thread on the async connect; a failure is reported and
                    // returns Error before any field name is checked.
                    var connect_result = imap_connection.ConnectAsync(options).GetAwaiter().GetResult();
                    if (connect_result.Success == false)
                    {
                        context.LogUserErrorMessage(connect_result.ErrorMessage);
                        return ActionResult.Error;
                    }

                    if (field_name == MAILBOX)
                    {
                        return OnBrowseMailbox(context, imap_connection, ref field_value);
                    }

                    // Any field other than Mailbox still opens a connection first and then returns
                    // Cancel.
                    return ActionResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Error;
            }
        }


        private static ActionResult OnBrowseMailbox(IContext context, ImapSession imap_connection, ref string field_value)
        {
            try
            {
                // Blocks on the async listing; a failed listing is reported to the user log and
                // returns Error.
                var mailboxes_result = imap_connection.GetMailboxesAndFoldersAsync("", "*").GetAwaiter().GetResult();
                if (mailboxes_result.Success == false)
                {
                    context.LogUserErrorMessage(mailboxes_result.ErrorMessage);
                    return ActionResult.Error;
                }

                List<string> mailboxes = mailboxes_result.Value;
                // Sorts in place with the default string comparer so the chooser shows the
                // mailboxes alphabetically.
                mailboxes.Sort();
                // Passes the current field value as the preselection; only a Success result
                // overwrites field_value.
                if (context.GetService<PriraTor.Connectors.Sdk.UI.IFormTools>().ShowChooseFromListForm(
                    "IMAP Mailboxes", "", mailboxes, field_value, out var folder, "", context.OwnerWindowHandle) == ActionResult.Success)
                {
                    field_value = folder;
                    return ActionResult.Success;
                }
                else
                {
                    return ActionResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Error;
            }
        }


        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings,
                                                            IFieldSet upload_field_set, string document_path, string index_file_path,
                                                            IDocumentReferenceCollection document_references,
                                                            IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                var options = Connector.ParseConnectionSettings(context, connection_settings);

                using var imap_connection = new ImapSession(context.Logger);
                {
                    // Because of ConfigureAwait(false), the code after this await may continue on
                    // a thread-pool thread instead of the caller's context.
                    var connect_result = await imap_connection.ConnectAsync(options).ConfigureAwait(false);
                    if (connect_result.Success == false)
                    {
                        context.LogUserErrorMessage("Unable to connect to IMAP server - " + connect_result.ErrorMessage);
                        return ActionResult.Error;
                    }

                    // The mailbox is the required Mailbox upload field; if it is empty, the upload
                    // fails with the required-mailbox message.
                    string mailbox_path = upload_field_set.Fields[MAILBOX].Value;
                    if (string.IsNullOrEmpty(mailbox_path))
                    {
                        context.Logger.LogWarning("A valid mailbox is required.");
                        context.LogUserErrorMessage("A valid mailbox is required.");
                        return ActionResult.Error;
                    }

                    // Awaiting directly lets an exception reach the catch unwrapped, so the user
                    // log shows the original message.
                    var append_result = await imap_connection.AppendEmlToMailboxAsync(document_path, mailbox_path).ConfigureAwait(false);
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
                // The logger receives the full exception text, while the user log gets only its
                // message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Error;
            }
        }
    }
}
