/*
 * Wraps one Chilkat MailMan to read a POP3 mailbox and save its messages through Pop3Util. The
 * constructor creates and unlocks the MailMan. Connect sets host, credentials and TLS mode and
 * opens the session, and every later call reuses that same shared _mailConnection.
 * GetAvailableEmails lists filtered messages as EmailItem summaries, DownloadEmails saves a chosen
 * set by UIDL, and DownloadAvailableEmails checks the count and saves messages straight from a
 * copied bundle. Each saved message passes through ProcessEmail, which deletes it from the server
 * on success and removes its written files on failure. Disconnect ends the POP3 session and
 * Dispose releases the MailMan.
 */
#region

using System;
using System.Collections.Generic;
using Chilkat;
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;
using Pop3Connector.Types;

#endregion

namespace Pop3Connector.Pop3
{
    internal class Pop3Session : IDisposable
    {
        /// <summary>
        /// Passed to MailMan.UnlockComponent in the constructor; a failed unlock is only logged as
        /// a warning, so construction still succeeds.
        /// </summary>
        private const string UNLOCK_CODE = "YOUR_CHILKAT_UNLOCK_CODE";
        /// <summary>
        /// Assigned to MailMan.ConnectTimeout in Connect, right before Pop3BeginSession opens the
        /// session.
        /// </summary>
        private const int CONNECTION_TIMEOUT = 10;

        private readonly ILogger _logger;
        /// <summary>
        /// The one MailMan shared by all methods. Its LastErrorText is read after failed calls to
        /// build log and error messages, and only Dispose releases it.
        /// </summary>
        private MailMan _mailConnection;


        /// <summary>
        /// Throws ArgumentNullException for a null logger before any MailMan is created.
        /// </summary>
        public Pop3Session(ILogger logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            _logger = logger;

            _mailConnection = new MailMan();
            if (!_mailConnection.UnlockComponent(UNLOCK_CODE))
            {
                _logger.LogWarning(_mailConnection.LastErrorText);
                _mailConnection.IsUnlocked(); //debug unlock issue
            }
        }

        /// <summary>
        /// Returns true when Pop3BeginSession succeeds, and error_message stays null in that case.
        /// On false, error_message holds the MailMan's LastErrorText, or the exception message if
        /// any step threw. Exceptions are caught here and never escape to the caller.
        /// </summary>
        public bool Connect(EmailConnectionOptions connection_options, out string error_message)
        {
            var connectResult = false;
            error_message = null;

            try
            {
                // General Connection Settings
                _mailConnection.MailHost = connection_options.Server;
                _mailConnection.MailPort = connection_options.Port;
                _mailConnection.PopUsername = connection_options.Username;
                _mailConnection.PopPassword = connection_options.Password;
                // Both TLS flags are cleared first, so a second Connect on the same session does
                // not keep an earlier mode. Any SecurityType other than the two cases below
                // connects without TLS.
                _mailConnection.PopSsl = false;
                _mailConnection.Pop3Stls = false;

                switch (connection_options.SecurityType)
                {
                    // Explicit mode sets Pop3Stls, which upgrades a plain connection, while
                    // implicit mode sets PopSsl for TLS from the start. Both require certificate
                    // verification.
                    case SecurityTypes.ExplicitSSLTLS:
                        _logger.LogInformation("Setting POP3 Security = Explicit TLS/SSL");
                        _mailConnection.Pop3Stls = true;
                        _mailConnection.RequireSslCertVerify = true;
                        break;
                    case SecurityTypes.ImplicitSSLTLS:
                        _logger.LogInformation("Setting POP3 Security = Implicit TLS/SSL");
                        _mailConnection.PopSsl = true;
                        _mailConnection.RequireSslCertVerify = true;
                        break;
                }

                _logger.LogInformation($"Connecting to POP3 Server = {connection_options.Server}, Port = {connection_options.Port}");

                _mailConnection.ConnectTimeout = CONNECTION_TIMEOUT;
                connectResult = _mailConnection.Pop3BeginSession();
                if (!connectResult)
                {
                    error_message = _mailConnection.LastErrorText;
                    _logger.LogWarning($"POP3 Connect Failed - {error_message}");
                }
            }
            catch (Exception e)
            {
                error_message = e.Message;
                _logger.LogWarning(e, e.ToString());
                connectResult = false;
            }

            return connectResult;
        }

        /// <summary>
        /// Ends the POP3 session. Any exception is logged and swallowed, so the call cannot throw
        /// during cleanup.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                _logger.LogInformation("Disconnecting POP3 session");
                _mailConnection.Pop3EndSession();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }
 
        }

        /// <summary>
        /// Saves the emails named by email_items, fetched one by one by UIDL, and appends the
        /// written message and index file paths to the two caller lists. A null or empty array
        /// returns success with no work. A message the server fails to return is logged and
        /// skipped, but the first ProcessEmail failure stops the loop and returns an error. Files
        /// saved for earlier messages stay in the lists. Items are not rechecked with
        /// CanProcessEmail here.
        /// </summary>
        public DownloadResult DownloadEmails(EmailItem[] email_items, EmailDownloadOptions download_options, string output_folder, List<string> output_file_paths, List<string> index_file_paths, IContext context)
        {
            // StatusMax equals the item count, so progress after email ix is ix + 1; for 3 items
            // it ends at 3 of 3.
            using (var progress_item = context.ProgressItems.CreateItem("Downloading Email(s) ... Please Wait", "", email_items?.Length ?? 0))
            {
                try
                {
                    var count = email_items?.Length ?? 0;
                    if (count > 0)
                    {
                        var ix = 0;
                        while (ix < count)
                        {
                            // Each fetched Email is disposed at the end of its own iteration.
                            using (var email = _mailConnection.FetchEmail(email_items[ix].Uidl))
                            {
                                if (email == null)
                                {
                                    var error_message = $"Retrieve email {ix + 1} of {count} failed";
                                    progress_item.Update(error_message, ix + 1);
                                    _logger.LogWarning(error_message);
                                    _logger.LogWarning($"POP3 Error = {_mailConnection.LastErrorText}");
                                }
                                else
                                {
                                    var progress_message = $"Downloading email {ix + 1} of {count}";
                                    _logger.LogInformation(progress_message);

                                    progress_item.StatusMessage = progress_message;
                                    // delete_email is true, so a message saved successfully is
                                    // also removed from the server by its UIDL.
                                    if (ProcessEmail(context, email, output_folder, download_options, true, out var eml_files, out var csv_files, out var error_message))
                                    {
                                        output_file_paths.AddRange(eml_files);
                                        index_file_paths.AddRange(csv_files);
                                        progress_item.StatusValue = ix + 1;
                                    }
                                    else
                                    {
                                        _logger.LogInformation($"Download emails failed: {error_message}");
                                        progress_item.Complete("Download emails failed");

                                        return DownloadResult.Error(error_message);
                                    }
                                }

                                // ix advances after both branches, so a failed fetch does not stop
                                // the run.
                                ix++;
                            }
                        }

                        // count is the requested total and includes any messages whose fetch
                        // failed.
                        _logger.LogInformation($"POP3 server downloaded {count} emails");
                        progress_item.Complete($"Download of {count} emails complete");
                    }
                    else
                    {
                        _logger.LogInformation("No emails to download");
                        progress_item.Complete("No emails to download");
                    }

                    return DownloadResult.Success();
                }
                catch (Exception ex)
                {
                    // Any exception ends the run as an error result instead of propagating.
                    progress_item.Complete("Download emails failed");
                    _logger.LogWarning(ex, ex.ToString());

                    return DownloadResult.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Saves messages without a prior listing. CheckMail gives the server count, then CopyMail
        /// brings the messages into a bundle that is read by index. Only messages that pass
        /// Pop3Util.CanProcessEmail are saved. When DownloadCountLimit is positive, only that many
        /// indices from the start of the bundle are read. Output lists are appended as in
        /// DownloadEmails.
        /// </summary>
        public DownloadResult DownloadAvailableEmails(EmailDownloadOptions download_options, string output_folder, List<string> output_file_paths, List<string> index_file_paths, IContext context)
        {
            using (var progress_item = context.ProgressItems.CreateItem("Downloading Email(s) ... Please Wait", "Checking for unread emails", 1))
            {
                try
                {
                    var email_count = _mailConnection.CheckMail();
                    _logger.LogInformation("POP3 server message count = " + email_count);

                    // A negative count from CheckMail is treated as a server error and returned
                    // with LastErrorText.
                    if (email_count < 0)
                    {
                        _logger.LogWarning($"POP3 Error = {_mailConnection.LastErrorText}");
                        progress_item.Complete("Download emails failed");

                        return DownloadResult.Error(_mailConnection.LastErrorText);
                    }

                    if (email_count > 0)
                    {
                        using (var email_bundle = _mailConnection.CopyMail())
                        {
                            // The count is reread from the bundle because the bundle is what
                            // GetEmail indexes.
                            email_count = email_bundle.MessageCount;
                            // if the download count limit has been exceeded, then limit the number of downloaded emails
                            if (download_options.DownloadCountLimit > 0 && email_count > download_options.DownloadCountLimit)
                            {
                                _logger.LogInformation($"Restricting download to {download_options.DownloadCountLimit} emails");
                                // Worked case: the bundle holds 12 and the limit is 5, so indices
                                // 0 to 4 are read; a limit of 0 or less leaves all 12.
                                email_count = download_options.DownloadCountLimit;
                            }

                            // Step 1 is the transfer, then there is one step per email. With 3
                            // emails StatusMax is 4, and after email ix the value is ix + 2,
                            // reaching 4 after the last.
                            progress_item.StatusMax = 1 + email_count; // STARTING ... 1 /  Processing E-mail ... 1 of n / DONE

                            var ix = 0;
                            progress_item.Update("Transferring Email", 1);

                            while (ix < email_count) // Looping through the Emails in the EmailBundle.
                            {
                                using (var email = email_bundle.GetEmail(ix))
                                {
                                    if (email == null)
                                    {
                                        var error_message = $"Retrieve email {ix + 1} of {email_count} failed";
                                        progress_item.Update(error_message, ix + 2);

                                        _logger.LogWarning(error_message);
                                        _logger.LogWarning($"POP3 Error = {email_bundle.LastErrorText}");
                                    }
                                    else
                                    {
                                        // Filtered-out messages are only logged and stay on the
                                        // server, because only ProcessEmail deletes.
                                        if (Pop3Util.CanProcessEmail(context, email, download_options))
                                        {
                                            var progress_message = $"Downloading email {ix + 1} of {email_count}";
                                            _logger.LogInformation(progress_message);

                                            progress_item.StatusMessage = progress_message;
                                            if (ProcessEmail(context, email, output_folder, download_options, true, out var eml_files, out var csv_files, out var error_message))
                                            {
                                                output_file_paths.AddRange(eml_files);
                                                index_file_paths.AddRange(csv_files);
                                                progress_item.StatusValue = ix + 2;
                                            }
                                            else
                                            {
                                                _logger.LogInformation($"Download emails failed: {error_message}");
                                                progress_item.Complete("Download emails failed");

                                                return DownloadResult.Error(error_message);
                                            }
                                        }
                                        else
                                        {
                                            var progress_message = $"Skipped email {ix + 1} of {email_count}";

                                            _logger.LogInformation(progress_message);
                                            // Skipped messages set progress to ix + 1, one below
                                            // the ix + 2 used by the other branches.
                                            progress_item.Update(progress_message, ix + 1);
                                        }
                                    }
                                }

                                ix++;
                            }
                        }

                        // email_count is the value after the limit and includes skipped and failed
                        // messages.
                        _logger.LogInformation($"POP3 server downloaded {email_count} emails");
                        progress_item.Complete($"Download of {email_count} emails complete");
                    }
                    else
                    {
                        _logger.LogInformation("No emails to download");
                        progress_item.Complete("No emails to download");
                    }

                    return DownloadResult.Success();
                }
                catch (Exception ex)
                {
                    progress_item.Complete("Download emails failed");
                    _logger.LogWarning(ex, ex.ToString());

                    return DownloadResult.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Builds EmailItem summaries for bundle messages that pass CanProcessEmail, reading up to
        /// DownloadCountLimit indices when that limit is positive. Fetch failures are logged and
        /// skipped. Unlike the download methods, an exception is logged and then rethrown to the
        /// caller. No message is deleted here.
        /// </summary>
        public EmailItem[] GetAvailableEmails(IContext context, EmailDownloadOptions download_options)
        {
            var emails = new List<EmailItem>();

            try
            {
                using (var email_bundle = _mailConnection.CopyMail())
                {
                    var count = email_bundle.MessageCount;
                    _logger.LogInformation("POP3 message count = " + count);

                    // if the download count limit has been exceeded, then limit the number of downloaded emails
                    if (download_options.DownloadCountLimit > 0 && count > download_options.DownloadCountLimit)
                    {
                        _logger.LogInformation($"Restricting query to {download_options.DownloadCountLimit} emails");

                        count = download_options.DownloadCountLimit;
                    }

                    for (var ix = 0; ix < count; ix++)
                    {
                        using (var email = email_bundle.GetEmail(ix))
                        {
                            if (email == null)
                            {
                                _logger.LogWarning($"Fetch email {ix + 1} of {count} failed");
                                _logger.LogWarning($"POP3 Error = {email_bundle.LastErrorText}");
                            }
                            else
                            {
                                if (Pop3Util.CanProcessEmail(context, email, download_options))
                                {
                                    // The UIDL stored here is the value DownloadEmails later
                                    // passes to FetchEmail.
                                    var item = new EmailItem
                                    {
                                        Uidl = email.Uidl,
                                        Subject = email.Subject,
                                        From = email.From,
                                        Received = email.LocalDateStr,
                                        NumAttachments = email.NumAttachments,
                                        SizeInBytes = email.Size
                                    };
                                    // Plain text is preferred. When it is null or empty, the HTML
                                    // body is used and UseHTMLFormat is set, so an email with
                                    // neither body gets the HTML value and true.
                                    if (string.IsNullOrEmpty(email.GetPlainTextBody()))
                                    {
                                        item.BodyText = email.GetHtmlBody();
                                        item.UseHTMLFormat = true;
                                    }
                                    else
                                    {
                                        item.BodyText = email.GetPlainTextBody();
                                        item.UseHTMLFormat = false;
                                    }

                                    emails.Add(item);
                                }
                                else
                                {
                                    _logger.LogInformation($"Skipping email {ix + 1} of {count}");
                                }
                            }
                        }
                    }
                }

                return emails.ToArray();
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Returns true only when Pop3Util.ProcessEmail succeeds and, with delete_email set,
        /// DeleteByUidl does not throw. On a false result the finally block deletes whatever files
        /// the out lists hold, so a caller never receives paths for a failed message. error_message
        /// stays empty when Pop3Util returns false without throwing.
        /// </summary>
        private bool ProcessEmail(IContext context, Email email_message, string output_folder_path, EmailDownloadOptions download_options, bool delete_email, out List<string> output_file_paths, out List<string> index_file_paths, out string error_message)
        {
            var result = false;

            // Both out lists start as null. Pop3Util may or may not have filled them before
            // throwing, which is why the finally block uses null-conditional calls.
            output_file_paths = null;
            index_file_paths = null;
            error_message = "";

            try
            {
                result = Pop3Util.ProcessEmail(context, email_message, email_message.Uidl, output_folder_path, download_options, out output_file_paths, out index_file_paths);

                // Deletion comes only after the files are written, so a message is not removed
                // from the server before it has been saved.
                if (result && delete_email)
                {
                    _logger.LogDebug("Deleting email from mailbox");
                    _mailConnection.DeleteByUidl(email_message.Uidl);
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, e.ToString());

                error_message = e.Message;
                result = false;
            }
            finally
            {
                // Runs both for a false return and for a caught exception, including a failure in
                // DeleteByUidl after the files were already written.
                if (!result)
                {
                    _logger.LogInformation("Deleting files from failed email download");

                    var file_deleter = new PriraTor.Connectors.Shared.Core.IO.LoggedSafeFileDeleter(_logger);
                    output_file_paths?.ForEach(file => file_deleter.Delete(file));
                    index_file_paths?.ForEach(file => file_deleter.Delete(file));
                }
            }

            return result;
        }

        /// <summary>
        /// Releases the MailMan without ending the POP3 session first, since Disconnect is a
        /// separate call. Exceptions are logged, not thrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_mailConnection != null)
                {
                    _logger.LogDebug("Disposing MailMan");
                    _mailConnection.Dispose();
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, e.ToString());
            }
        }
    }
}
