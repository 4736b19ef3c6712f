/*
 * Static helpers for the Outlook connector that let a user pick a mailbox folder for a setting and
 * that download mailbox messages to a local folder. Browsing shows a folder-only browse window,
 * builds a folder identity from the chosen id and stores its serialised form as the setting value.
 * One download path takes emails the user ticks in a selection dialog and re-fetches each one by
 * id. The other pages through the source folder's listing, applying the configured count limit and
 * the importer's CanProcessEmail check. Both hand each message to an EmailImporter and collect the
 * document and index paths it returns into an ImportItems result, reporting progress through one
 * progress item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Pagination;
using PriraTor.Connectors.Microsoft.Office365.Outlook.Common;
using PriraTor.Connectors.Microsoft.Office365.Outlook.Library;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Presenters;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using Microsoft.Graph;
using Environment = PriraTor.Connectors.Shared.Core.Environment;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client;

public static class ClientUtils
{
    #region Browse

    /// <summary>
    /// Adapter for the settings browse event: it copies the current value and passes it by ref to
    /// the overload below. Only a Success result writes NewValue and clears Cancel. Any other
    /// result, including a dismissed window (Undefined), sets Cancel so the setting keeps its old
    /// value.
    /// </summary>
    public static void BrowseMailboxes(SettingBrowsingEventArgs e, OutlookMailboxClient client, IBrowseWindowSettings? settings = null)
    {
        var field_value = e.CurrentSetting.Value;

        var action_result = BrowseMailboxes(e.Context, client, ref field_value, settings);
        if (action_result == ActionResult.Success)
        {
            e.NewValue = field_value;
            e.Cancel = false;
            return;
        }

        e.Cancel = true;
    }

    /// <summary>
    /// field_value is overwritten only on Success. When the window returns no selection, the
    /// caller's value is left exactly as passed in.
    /// </summary>
    public static ActionResult BrowseMailboxes(IContext context, OutlookMailboxClient client, ref string field_value, IBrowseWindowSettings? settings = null)
    {
        // The mediator is given only BrowseTypes.FOLDER, so the window offers folders as the
        // selectable kind.
        var window_mediator = new OutlookFolderWindowMediator(context, client, new[] { BrowseTypes.FOLDER });

        // An empty current value becomes null, so the window opens with nothing preselected
        // instead of looking up an empty id.
        var initial_selection = !string.IsNullOrEmpty(field_value) ? field_value : null;
        var selection = DialogUtil.ShowFolderBrowseWindow(context, window_mediator, initial_selection, settings);

        // A null selection means the window closed without a choice; Undefined lets the event
        // overload cancel the change.
        if (selection == null)
            return ActionResult.Undefined;

        var identity_builder = new MailFolderIdentityBuilder(client);
        // The selected id is turned into a folder identity through the client, and the serialised
        // identity string is what gets stored, not the raw id.
        var identity = identity_builder.Build(selection.Id);
        var serialiser = new MailFolderIdentitySettingSerialiser();

        field_value = serialiser.Serialise(identity);

        return ActionResult.Success;
    }

    #endregion

    /// <summary>
    /// Shows the select-emails dialog, then downloads only the emails ticked there. It first checks
    /// that the source folder and the deleted items folder can be fetched. Each selected message is
    /// then re-fetched, checked against deleted items and passed to the importer. An
    /// OperationCanceledException maps to Undefined; any other exception is logged, shown to the
    /// user and maps to Failed.
    /// </summary>
    internal static async Task<ImportItems> SelectAndDownloadEmailsAsync(IContext context, OutlookMailboxClient client, EmailDownloadOptions download_options,
                                                                SelectEmailsSettings form_settings, string save_to_folder, CancellationToken cancellation_token = default)
    {
        try
        {
            var dialog_result = DialogUtil.ShowSelectEmailsWindow(new SelectEmailsWindowPresenter(context.Logger, client, download_options, form_settings), context, form_settings.FormPosition, out var selected_emails);
            var output_file_paths = new List<string>();
            var index_file_paths = new List<string>();

            // A null dialog result counts as false, so closing the dialog any way other than
            // confirming returns Failed.
            if (!dialog_result.GetValueOrDefault())
            {
                return new ImportItems() { Result = ActionResult.Failed};
            }

            // The progress maximum is the number of selected emails, and each step later reports
            // message_index + 1 against it.
            using (IProgressItem progress = context.ProgressItems.CreateItem(@"Downloading Email(s) ... Please Wait", "", selected_emails.Count, 0))
            {
                    // An empty selection is reported as Failed rather than as a successful
                    // download of nothing.
                    if (selected_emails == null || !selected_emails.Any())
                    {
                        context.Logger.LogInformation("No emails items specified for download");
                        progress.Complete("No emails items specified for download");
                        return new ImportItems { Result = ActionResult.Failed };
                    }
                // The source folder is fetched only to confirm it is reachable; a cancelled lookup
                // returns without a progress message but still maps the result.
                var mailbox_result = await client.GetMailboxFolderAsync(download_options.SourceFolderId, cancellation_token).ConfigureAwait(false);
                if (!mailbox_result.Success)
                {
                    if (!mailbox_result.Cancelled)
                    {
                        progress.Complete($"Unable to select mailbox and subfolder - {mailbox_result.ErrorMessage}");
                    }
                    return new ImportItems() { Result = mailbox_result.ToActionResult() };
                }


                var message_count = selected_emails.Count;
                if (message_count > 0)
                {
                    // The well-known "deleteditems" folder is fetched once so its id can be
                    // compared with each message's parent folder id in the loop.
                    var deleted_items_result = await client.GetMailboxFolderAsync("deleteditems", cancellation_token).ConfigureAwait(false);
                    if (!deleted_items_result.Success)
                    {
                        if (!deleted_items_result.Cancelled)
                        {
                            progress.Complete($"Get deleted items folder failed - {deleted_items_result.ErrorMessage}");
                        }
                        return new ImportItems() { Result = deleted_items_result.ToActionResult() };
                    }
                    var deleted_items_folder = deleted_items_result.Value!;
                    // This sum counts only the length of each body's content string; attachments
                    // are not added here, unlike in DownloadAvailableEmailsAsync.
                    var total_bytes_downloaded = 0;

                    
                    var email_importer = new EmailImporter(context.Logger, client, download_options, value => context.ReplacePlaceholders(value));

                    int message_index = 0;
                   // Every path that continues the loop increments message_index itself first;
                   // without that the same email would be fetched forever.
                   while( message_index < message_count)
                    {
                        var email_item = selected_emails[message_index];

                        // The selected item is replaced by the message fetched by its id, so the
                        // later checks and the import use the fetched copy.
                        var messages_result = await client.GetMessageAsync(email_item.Id, cancellation_token).ConfigureAwait(false);
                        if (!messages_result.Success)
                        {
                            // A cancelled fetch leaves the loop. The method then still logs,
                            // completes progress and returns Success with whatever paths were
                            // collected so far.
                            if (messages_result.Cancelled)
                                break;

                            // Any other fetch failure is only logged, and that email is skipped.
                            context.Logger.LogWarning(messages_result.ErrorMessage);
                            message_index++;
                            continue;
                        }

                        email_item = messages_result.Value!;
                        if (email_item == null)
                        {
                            var errorMessage = $"Retrieve email {message_index + 1} of {message_count} failed";
                            progress.Update(errorMessage, message_index + 1);
                            context.Logger.LogWarning(errorMessage);
                            message_index++;
                            continue;
                        }

                        // One selected email found in deleted items aborts the whole run with
                        // Failed, and paths already collected are not returned.
                        if (IsEmailDeleted(email_item, deleted_items_folder))
                        {
                            context.Logger.LogWarning($"Email with uid {email_item.Id} is deleted");
                            return new ImportItems() { Result = ActionResult.Failed };
                        }

                        total_bytes_downloaded += email_item.Body.Content.Length;

                        var status_message = $"Downloading email {message_index + 1} of {message_count}";
                        context.Logger.LogInformation(status_message);

                        progress.StatusMessage = status_message;

                        context.Logger.LogInformation("Email details: Subject={Subject} From={FromAddress} Id={EmailId}", email_item.Subject, email_item.From?.EmailAddress?.Address, email_item.Id);
                        var email_result = await email_importer.ProcessEmailAsync(email_item, save_to_folder, cancellation_token).ConfigureAwait(false);
                        // Item1 holds document paths and Item2 holds index paths; a null list is
                        // treated as empty.
                        if (email_result.Success)
                        {
                            output_file_paths.AddRange(email_result.Value.Item1 ?? new List<string>());
                            index_file_paths.AddRange(email_result.Value.Item2 ?? new List<string>());
                            status_message = $"Retrieved email {message_index + 1} of {message_count}";
                            progress.Update(status_message, message_index + 1);
                        }
                        else
                        {
                            // The first import failure stops the run. A cancelled import skips the
                            // failure message but still maps its result.
                            if (!email_result.Cancelled)
                            {
                                context.Logger.LogInformation($"Download emails failed: {email_result.ErrorMessage}");
                                progress.Complete($"Download emails failed");
                            }
                            return new ImportItems() { Result = email_result.ToActionResult() };
                        }

                        message_index++;
                    }

                    context.Logger.LogInformation($"Total bytes downloaded = {Environment.ByteFormatter.FormatValue(total_bytes_downloaded)}");
                    // message_count is the number selected, so this figure includes any emails
                    // skipped after a failed fetch.
                    context.Logger.LogInformation($"Downloaded {message_count} emails");
                    progress.Complete($"Download of {message_count} emails complete");
                }
                else
                {
                    context.Logger.LogInformation("No emails to download");
                    progress.Complete($"No emails to download");
                }
            }

            return new ImportItems() { Result = ActionResult.Success, Documents = output_file_paths.ToArray(), Indexes = index_file_paths.ToArray() };
        }
        catch (OperationCanceledException)
        {
            // Cancellation surfaced as an exception maps to Undefined, not Failed.
            return new ImportItems() { Result = ActionResult.Undefined };
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"SelectAndDownloadEmailsAsync Ex: {ex.Message}");
            return new ImportItems() { Result = ActionResult.Failed };
        }
    }

    /// <summary>
    /// Only a message whose direct parent is the deleted items folder matches; a message in a
    /// subfolder of it has a different parent id.
    /// </summary>
    private static bool IsEmailDeleted(Message message, MailFolder deleted_items_folder)
    {
        return message.ParentFolderId == deleted_items_folder.Id;
    }

    /// <summary>
    /// Downloads messages from the source folder listing without a dialog. It processes the listing
    /// page by page and stops once the download count limit is reached. Messages are skipped when
    /// the item is null or the importer's CanProcessEmail returns false. An Unauthorized
    /// ServiceException maps to IdentityNotValid; every other exception, including cancellation,
    /// maps to Failed.
    /// </summary>
    internal static async Task<ImportItems> DownloadAvailableEmailsAsync(IContext context, OutlookMailboxClient client, EmailDownloadOptions download_options, string save_to_folder, CancellationToken cancellation_token = default)
    {
        try
        {
            var output_file_paths = new List<string>();
            var index_file_paths = new List<string>();

            // The progress maximum starts at 1 and is replaced by the listing's total count once
            // the first page is known.
            using (IProgressItem progress = context.ProgressItems.CreateItem(@"Downloading Email(s) ... Please Wait", "Checking for unread emails", 1, 0))
            {
                var mailbox_result = await client.GetMailboxFolderAsync(download_options.SourceFolderId, cancellation_token).ConfigureAwait(false);
                if (!mailbox_result.Success)
                {
                    if (!mailbox_result.Cancelled)
                    {
                        context.Logger.LogInformation($"Unable to select mailbox and subfolder: {mailbox_result.ErrorMessage}");
                        progress.Complete($"Unable to select mailbox and subfolder: {mailbox_result.ErrorMessage}");
                    }
                    return new ImportItems() { Result = mailbox_result.ToActionResult() };
                }

                // GetMessages throws on a non-cancelled failure, so this early return is reached
                // only when the listing was cancelled.
                var (get_messages_result, page_collection) = GetMessages(client, download_options, 0, cancellation_token);
                if (get_messages_result != ActionResult.Success)
                {
                    return new ImportItems() { Result = get_messages_result };
                }

                // A null TotalItemCount becomes 0; this figure is only logged and does not drive
                // the loop.
                int mailbox_message_count = mailbox_result.Value.TotalItemCount ?? 0;
                context.Logger.LogInformation($"Found {mailbox_message_count} total messages in mailbox");

                // get first page
                var collection_has_messages = await page_collection.GetFirstPageAsync(cancellation_token).ConfigureAwait(false);

                // if there are messages, process them here, continually checking for another page
                if (collection_has_messages)
                {
                    // The total count of the listing is used as the progress maximum and as the
                    // "of N" in every status line.
                    int candidate_message_count = page_collection.TotalCount;
                    progress.StatusMax = candidate_message_count;

                    var email_importer = new EmailImporter(context.Logger, client, download_options, value => context.ReplacePlaceholders(value));
                    var downloaded_message_count = 0;
                    int total_bytes_downloaded = 0;
                    // mailbox_message_number advances for every visited item, including null and
                    // skipped ones, so the progress position moves even when nothing is
                    // downloaded.
                    var mailbox_message_number = 0;
                    int skipped_messages_count = 0;

                    while (collection_has_messages)
                    {
                        // firstly, check that message number doesn't exceed config limit
                        var message_count = page_collection.Items.Count;

                        context.Logger.LogInformation($"Current page message count = {message_count}");
                        // With a positive limit, when downloaded plus this page's count reaches
                        // the limit, the page is cut to the remainder and paging stops. Example:
                        // limit 10, 7 downloaded, page of 5: 10 - 7 gives 3 items processed, then
                        // the loop ends. Skipped items among those 3 do not count, so fewer than
                        // 10 may be downloaded.
                        if (download_options.MessageFilterOptions.DownloadCountLimit > 0
                            && (downloaded_message_count + message_count) >= download_options.MessageFilterOptions.DownloadCountLimit)
                        {
                            context.Logger.LogInformation($"Restricting download to {download_options.MessageFilterOptions.DownloadCountLimit} emails");
                            message_count = download_options.MessageFilterOptions.DownloadCountLimit - downloaded_message_count;
                            collection_has_messages = false;
                        }



                        // process messages
                        for (int message_index = 0; message_index < message_count; message_index++)
                        {
                            // this just incriments all the emails in the folder not the downloaded mails
                            mailbox_message_number++;
                            var email_item = page_collection.Items[message_index];
                            // A null entry is reported against the progress bar but counts neither
                            // as downloaded nor as skipped.
                            if (email_item == null)
                            {
                                var errorMessage = $"Retrieve email {mailbox_message_number} of {candidate_message_count} failed";
                                progress.Update(errorMessage, mailbox_message_number);
                                context.Logger.LogWarning(errorMessage);
                                continue;
                            }

                            // Items the importer refuses are counted in skipped_messages_count,
                            // which becomes the skip offset when the listing is queried again.
                            if (!await email_importer.CanProcessEmail(email_item).ConfigureAwait(false))
                            {
                                var skipped_message = $"Skipped email {mailbox_message_number} of {candidate_message_count} messages";
                                context.Logger.LogInformation(skipped_message);
                                progress.Update(skipped_message, mailbox_message_number);
                                skipped_messages_count++;
                                continue;
                            }

                            context.Logger.LogInformation($"Downloading email {mailbox_message_number} of {candidate_message_count} messages");

                            context.Logger.LogInformation("Email details: Subject={Subject} From={FromAddress} Id={EmailId}", email_item.Subject, email_item.From?.EmailAddress?.Address, email_item.Id);
                            var email_result = await email_importer.ProcessEmailAsync(email_item, save_to_folder, cancellation_token).ConfigureAwait(false);

                            if (email_result.Success)
                            {
                                // Unlike the selection path, the byte total here adds attachment
                                // sizes to the body length, treating missing attachments as 0.
                                total_bytes_downloaded += email_item.Body.Content.Length;
                                total_bytes_downloaded += email_item.Attachments?.Sum(attachment => attachment.Size) ?? 0;
                                output_file_paths.AddRange(email_result.Value.Item1 ?? new List<string>());
                                index_file_paths.AddRange(email_result.Value.Item2 ?? new List<string>());
                                var status_message = $"Retrieved email {mailbox_message_number} of {candidate_message_count} messages";
                                progress.Update(status_message, mailbox_message_number);
                                downloaded_message_count++;
                            }
                            else
                            {
                                // The first failed import ends the whole run with its mapped
                                // result, and already collected paths are not returned.
                                if (!email_result.Cancelled)
                                {
                                    context.Logger.LogInformation($"Download emails failed: {email_result.ErrorMessage}");
                                    progress.Complete($"Download emails failed");
                                }
                                return new ImportItems() { Result = email_result.ToActionResult() };
                            }
                        }

                        //the outlook connection needs to be refreshed and re-establish so it can retrive the next portiopn of the messages
                        if (collection_has_messages)
                        {
                            // When the source and move-to folder ids differ, the listing is
                            // queried again from the start, skipping only the refused items,
                            // instead of asking for the next page. This relies on processed
                            // messages no longer appearing in the new listing; otherwise they
                            // would be processed again.
                            if (download_options.SourceFolderId != download_options.MoveToFolderId)
                            {
                                (get_messages_result, page_collection) = GetMessages(client, download_options, skipped_messages_count, cancellation_token);
                                if (get_messages_result != ActionResult.Success)
                                {
                                    return new ImportItems() { Result = get_messages_result };
                                }

                                // try to get any new pages first
                                collection_has_messages = await page_collection.GetFirstPageAsync(cancellation_token).ConfigureAwait(false);

                                // if there are no new results then all emails have been processed
                                if (!collection_has_messages)
                                {
                                    // An empty re-queried listing means no unprocessed messages
                                    // remain, so paging ends.
                                    break;
                                }
                            }
                            else
                            {
                                // normal case - get next results
                                collection_has_messages = await page_collection.GetNextPageAsync(cancellation_token).ConfigureAwait(false);
                            }
                        }

                        // next cycle and try to get the next page, eventually until all results processed and downloaded
                    }

                    context.Logger.LogInformation($"Total bytes downloaded = {PriraTor.Connectors.Shared.Core.Environment.ByteFormatter.FormatValue(total_bytes_downloaded)}");
                    context.Logger.LogInformation($"Downloaded {downloaded_message_count} emails");
                    // The completion text uses the listing's total count, not
                    // downloaded_message_count, so it includes skipped and null items.
                    progress.Complete($"Download of {candidate_message_count} emails complete");
                }
                else
                {
                    context.Logger.LogInformation("No emails found for download");
                    progress.Complete($"No emails to download");
                }
            }

            return new ImportItems() { Result = ActionResult.Success, Documents = output_file_paths.ToArray(), Indexes = index_file_paths.ToArray() };
        }
        catch (ServiceException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new ImportItems() { Result = ActionResult.IdentityNotValid };
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"DownloadAvailableEmailsAsync Ex: {ex.Message}");
            return new ImportItems() { Result = ActionResult.Failed };
        }
    }

    /// <summary>
    /// Wraps the message listing call with the given skip offset. A failure that is not a
    /// cancellation throws, and the caller's general catch turns it into Failed with a user error
    /// message. Otherwise it returns the mapped result and the collection, which callers use only
    /// after checking for Success.
    /// </summary>
    private static (ActionResult, IApiCollection<Message>?) GetMessages(OutlookMailboxClient client, EmailDownloadOptions download_options, int skip_count, CancellationToken cancellation_token)
    {
        var get_messages_result = client.GetMessagesAsync(download_options.SourceFolderId, download_options.MessageFilterOptions, skip_count, cancellation_token);

        if (!get_messages_result.Success && !get_messages_result.Cancelled)
        {
            throw new Exception($"Get available emails list failed: {get_messages_result.ErrorMessage}");
        }

        return (get_messages_result.ToActionResult(), get_messages_result.Value);
    }
}
