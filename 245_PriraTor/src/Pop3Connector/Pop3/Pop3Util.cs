/*
 * Downloads emails from a POP3 server and writes each message either as a single .eml file or as
 * its allowed attachments, with an optional XML index file beside each output. The two async entry
 * points open a Pop3Session, run the blocking download on a thread-pool task, and turn connection
 * failures or exceptions into an error DownloadResult after logging them for both developer and
 * user. The selection path first shows a modal form that fills the chosen emails through a ref
 * parameter, then disconnects and reconnects before downloading only those. CanProcessEmail and
 * ProcessEmail each work on one message, and EmailFieldsToXml builds the index document that
 * ProcessEmail requests.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.Xml;

using Pop3Connector.Client;
using Pop3Connector.VisualElements;
using Pop3Connector.Forms;

using Pop3Connector.Api;

using PriraTor.Connectors.Shared.Client.Cache;


namespace Pop3Connector.Pop3
{
    static class Pop3Util
    {
        /// <summary>
        /// Local timestamp format with a 24-hour clock and slash-separated date, used for the
        /// sent/local and downloaded nodes of the index XML.
        /// </summary>
        const string SYSTEM_DATETIME_FORMAT = "yyyy/MM/dd HH:mm:ss";
        // UTC in ISO 8601
        const string UTC_DATETIME_FORMAT = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'";

        // Attachments larger than 50MB trigger a garbage collection after being written
        const int LARGE_FILE_SIZE = 50 * 1024 * 1024;

        /// <summary>
        /// Connects one session and hands the whole download to its DownloadAvailableEmails, which
        /// appends produced file paths to the caller's two lists. A failed connect returns an error
        /// result without downloading; any exception from connect or download is caught, logged for
        /// developer and user, and returned as an error result rather than thrown.
        /// </summary>
        internal static async Task<DownloadResult> DownloadAvailableEmailsAsync(IContext context,
            EmailConnectionOptions connect_options, EmailDownloadOptions download_options, string save_to_folder,
            List<string> output_file_paths, List<string> index_file_paths)
        {
            try
            {
                // The using block disposes the session on every exit, including the early return
                // after a failed connect.
                using (var pop3_session = new Pop3Session(context.Logger))
                {
                    if (!pop3_session.Connect(connect_options, out string error_message))
                    {
                        context.Logger.LogWarning("Unable to connect to POP3 server - {0}", error_message);
                        context.LogUserErrorMessage("Unable to connect to POP3 server - {0}", error_message);
                        return DownloadResult.Error(error_message);
                    }

                    // The session's download call returns its result directly, so it runs on the
                    // thread pool to keep the caller free; ConfigureAwait(false) lets the rest of
                    // this method resume off the caller's context.
                    var download_result = await Task.Run(() =>
                         pop3_session.DownloadAvailableEmails(download_options, save_to_folder,
                         output_file_paths, index_file_paths, context)
                    ).ConfigureAwait(false);

                    // A failed result is logged and then returned unchanged, so the caller still
                    // gets the session's own result object.
                    if (!download_result.Succeeded)
                    {
                        context.Logger.LogWarning("Failed to download emails from POP3 server - {0}", error_message);
                        context.LogUserErrorMessage("Failed to download emails from POP3 server - {0}", error_message);
                    }

                    return download_result;
                }
            }
            catch (Exception e)
            {
                context.Logger.LogWarning("Download available emails error - {0}", e.Message);
                context.LogUserErrorMessage("Download available emails error - {0}", e.Message);
                return DownloadResult.Error(e.Message);
            }
        }

        /// <summary>
        /// Lets the user pick emails in a modal form, then downloads only those. The form receives
        /// this same session, so it works over this connection; the session is disconnected in the
        /// finally block whether the form returns OK, is cancelled or throws, and a fresh
        /// connection is opened for the download. Cancelling returns a result with Cancelled set
        /// rather than an error.
        /// </summary>
        internal static async Task<DownloadResult> SelectAndDownloadEmailsAsync(IContext context,
            EmailConnectionOptions connection_options, EmailDownloadOptions download_options,
            SelectEmailsFormSettings form_settings, string save_to_folder,
            List<string> output_file_paths, List<string> index_file_paths)
        {
            try
            {
                using (var pop3_session = new Pop3Session(context.Logger))
                {
                    // Filled by the form through its ref parameter; it stays null unless the form
                    // sets it.
                    EmailItem[] selected_emails = null;

                    try
                    {
                        using (var select_form = new SelectEmails_Form())
                        {
                            if (select_form.ShowSelectEmailsForm(context,
                                connection_options, download_options, form_settings, 
                                pop3_session, ref selected_emails) != DialogResult.OK)
                            {
                                // Returning here still runs the finally block below, so the
                                // session is disconnected before the using block disposes it.
                                return new DownloadResult { Cancelled = true };
                            }
                        }
                    }
                    finally
                    {
                        // We have probably downloaded header fields for selected emails
                        pop3_session.Disconnect();
                    }

                    // Reconnects with the same options because the session was disconnected once
                    // the form closed; a failure here returns an error even though emails were
                    // already chosen.
                    if (!pop3_session.Connect(connection_options, out string error_message))
                    {
                        context.Logger.LogWarning("Unable to connect to POP3 server - {0}", error_message);
                        context.LogUserErrorMessage("Unable to connect to POP3 server - {0}", error_message);
                        return DownloadResult.Error(error_message);
                    }

                    // Downloads only the selected items, again on the thread pool so the blocking
                    // session call does not hold the caller.
                    var download_result = await Task.Run(() => 
                        pop3_session.DownloadEmails(selected_emails, download_options, save_to_folder, 
                        output_file_paths, index_file_paths, context)
                    ).ConfigureAwait(false);

                    if (!download_result.Succeeded)
                    {
                        context.Logger.LogWarning("Failed to download emails from POP3 server - {0}", error_message);
                        context.LogUserErrorMessage("Failed to download emails from POP3 server - {0}", error_message);
                    }

                    return download_result;
                }
            }
            catch (Exception e)
            {
                context.Logger.LogWarning("Select emails to download error - {0}", e.Message);
                context.LogUserErrorMessage("Select emails to download error - {0}", e.Message);
                return DownloadResult.Error(e.Message);
            }
        }

        /// <summary>
        /// Indicates whether email message content should be processed and downloaded
        /// as specified by filter options
        /// </summary>
        /// <param name="context"></param>
        /// <param name="email_message"></param>
        /// <param name="download_options"></param>
        /// <returns>Returns true to processs email, otherwise returns false to
        /// ignore email message</returns>
        internal static bool CanProcessEmail(IContext context, Chilkat.Email email_message,
            EmailDownloadOptions download_options)
        {
            try
            {
                // Can always process email if not filtering by attachments
                if (!download_options.FilterEmailsByAttachments)
                    return true;

                // Returns true at the first attachment whose extension matches an allowed entry,
                // ignoring case and the leading dot, so a.PDF matches pdf. A null allowed list
                // accepts any attachment, but with filtering on an email with no attachments still
                // yields false.
                for (int i = 0; i < email_message.NumAttachments; ++i)
                {
                    var attach_name = email_message.GetAttachmentFilename(i);
                    var extension = Path.GetExtension(attach_name);

                    if(download_options.AllowedAttachments == null
                        || download_options.AllowedAttachments.Any(a => 
                            string.Equals(a, extension.TrimStart('.'), StringComparison.CurrentCultureIgnoreCase)))
                    {
                        // Attachment extension is in allowed list
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors while reading attachments are only logged, so the email falls through to
                // false and is skipped.
                context.Logger.LogWarning(e, e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Writes one email under output_folder_path and reports the created files through the two
        /// out lists. In .eml mode one file is written per email; otherwise one file per allowed
        /// attachment, each with an optional XML index beside it. Returns false only for a null
        /// message or an exception; attachment mode with no attachments counts as success with
        /// nothing written. If an exception occurs partway, the lists still hold the paths written
        /// before it.
        /// </summary>
        internal static bool ProcessEmail(IContext context, Chilkat.Email email_message,
            string email_uid, string output_folder_path, EmailDownloadOptions download_options, 
            out List<string> output_file_paths, out List<string> index_file_paths)
        {
            // Assigned before any check so both out parameters are set on every return path,
            // including the null-message return.
            output_file_paths = new List<string>();
            index_file_paths = new List<string>();

            if (email_message == null)
            {
                context.Logger.LogWarning("Email message is null");
                return false;
            }

            try
            {
                // Chooses between saving the whole message as one .eml file and saving individual
                // attachments; the branches differ in default naming and in how a free file path
                // is chosen.
                if (download_options.GenerateEmlFile)
                {
                    string basename = download_options.DocumentBaseName;

                    // A blank base name falls back to a template whose NOW placeholder is resolved
                    // by the placeholder replacement steps below.
                    if(string.IsNullOrWhiteSpace(basename))
                    {
                        basename = "Email_<<NOW(yyyyMMdd'_'hhmmss)>>";
                    }

                    // Replace Email fields in basename
                    basename = EmailPlaceholderReplacer.Replace(basename, email_message, email_uid);

                    // Replace document scan data fields in basename
                    basename = context.ReplacePlaceholders(basename);

                    // Remove invalid characters from basename
                    basename = new InvalidCharacters(context.Logger).RemoveFromFilename(basename);

                    // Handle the scenario where basename is now empty
                    if(string.IsNullOrEmpty(basename))
                    {
                        context.Logger.LogWarning("Email has no basename after removing invalid characters, using generated name instead");
                        // This fallback is built directly rather than from placeholders, so it
                        // cannot be emptied again: Email_ followed by the current time as
                        // yyyyMMdd_HHmmss.
                        basename = string.Format("Email_{0}", DateTime.Now.ToString("yyyyMMdd_HHmmss"));
                    }

                    // Get target output path for attachment
                    var target_path = Path.Combine(output_folder_path, basename + ".eml");

                    // Generate unique path to avoid overwriting files
                    target_path = new UniqueFilePathGenerator(context.Logger).GenerateUniqueFilePath(target_path, "_").Path;

                    // Check if output path is too long for Windows
                    if (PathUtil.IsPathTooLong(target_path))
                    {
                        context.Logger.LogInformation("Adding long path prefix to target file path '" + target_path + "'");
                        target_path = new LongFilePath(context.Logger).Shorten(target_path);
                    }

                    // Setting needed to save email as .eml
                    email_message.AddHeaderField("X-Unsent", "0");

                    context.Logger.LogInformation(string.Format("Generating .eml file from email: {0}", target_path));
                    // The message is written with the X-Unsent header just added, and its path is
                    // recorded only after SaveEml returns.
                    email_message.SaveEml(target_path);

                    output_file_paths.Add(target_path);

                    // The index shares the .eml file's path with only the extension changed, so
                    // report.eml gets report.xml in the same folder.
                    if (download_options.CreateEmailIndexFile)
                    {
                        // Generate target path for XML file which mirrors path of the EML file
                        var xml_path = Path.ChangeExtension(target_path, ".xml");

                        EmailFieldsToXml(context.Logger, email_message, email_uid,
                            xml_path, download_options.ConvertHtmlBodyToXml, download_options.HtmlTagsToRemove);

                        index_file_paths.Add(xml_path);
                    }
                }
                else // Save attachments instead of the .eml file
                {
                    if (email_message.NumAttachments == 0)
                    {
                        context.Logger.LogWarning("Email has no attachments to download");
                        return true; // Nothing further to process
                    }

                    // Each attachment is filtered, named, optionally indexed and written on its
                    // own; a skipped attachment produces neither an output file nor an index.
                    for (int attach_i = 0; attach_i < email_message.NumAttachments; ++attach_i)
                    {
                        // The extension is taken from the raw name before invalid characters are
                        // removed, while the cleaned name is what the Attachment placeholders
                        // receive.
                        var original_basename = email_message.GetAttachmentFilename(attach_i);

                        var extension = Path.GetExtension(original_basename);

                        // Include only allowed attachment extensions
                        if (download_options.AllowedAttachments == null || download_options.AllowedAttachments.Any(a =>
                            string.Equals(a, extension.TrimStart('.'), StringComparison.CurrentCultureIgnoreCase)))
                        {
                            original_basename = new InvalidCharacters(context.Logger).RemoveFromFilename(original_basename);

                            string basename = download_options.DocumentBaseName;

                            if (string.IsNullOrEmpty(basename))
                            {
                                // Default name joins the current time with the attachment's base
                                // name placeholder.
                                basename = "<<NOW(yyyyMMddhhmmss)>> - <<Attachment:Base>>";
                            }

                            // Replace Email placeholders in basename
                            basename = EmailPlaceholderReplacer.Replace(basename, email_message, email_uid, original_basename, attach_i);

                            // Replace document scan data placeholders in basename
                            basename = context.ReplacePlaceholders(basename);

                            // Remove invalid characters from basename
                            basename = new InvalidCharacters(context.Logger).RemoveFromFilename(basename);

                            // Check if output file basename is now empty
                            if (string.IsNullOrEmpty(basename))
                            {
                                context.Logger.LogWarning("Attachment has no basename after removing invalid characters, using generated name instead");
                                // Fallback is the bare current time as 14 digits; the extension is
                                // appended next, giving for example that timestamp followed by
                                // .pdf.
                                basename = string.Format("{0:yyyyMMddHHmmss}", DateTime.Now);
                            }

                            // The extension keeps its leading dot and comes from the attachment's
                            // own name, so placeholders cannot change the file type; an attachment
                            // without an extension gets none.
                            var target_name = basename + extension;

                            // Get target file path for attachment
                            var target_path = Path.Combine(output_folder_path, target_name);

                            // Generate unique path
                            target_path = new UniqueFilePathGenerator(context.Logger)
                                .GenerateVersionedFilePath(target_path);

                            // Check if output path is too long for Windows
                            if (PathUtil.IsPathTooLong(target_path))
                            {
                                context.Logger.LogInformation("Adding long path prefix to target file path '" + target_path + "'");
                                target_path = new LongFilePath(context.Logger).Shorten(target_path);
                            }

                            // Create index for attachments if settings specify
                            if (download_options.CreateEmailIndexFile
                                && string.Compare(extension, ".xml", true) != 0) // Do not overwrite an attachment that is itself an XML file
                            {
                                // Generate target path for XML file which mirrors path of the attachment
                                var xml_path = Path.ChangeExtension(target_path, ".xml");

                                EmailFieldsToXml(context.Logger, email_message, email_uid,
                                    xml_path, download_options.ConvertHtmlBodyToXml, download_options.HtmlTagsToRemove);

                                index_file_paths.Add(xml_path);
                            }

                            context.Logger.LogInformation(string.Format("Saving attachment to '{0}'", target_path));

                            // The whole attachment is held in one array before it is written.
                            byte[] attach_contents = email_message.GetAttachmentData(attach_i);

                            // Use flag to decide whether to collect memory after writing file
                            bool collect_memory = (attach_contents.Length > LARGE_FILE_SIZE);

                            // Write attachment to the output path
                            File.WriteAllBytes(target_path, attach_contents);

                            // Dereference buffer to allow garbage collection
                            attach_contents = null;

                            // Collect memory from large attachments
                            if (collect_memory)
                            {
                                // Runs only for attachments over 52,428,800 bytes: a 60 MB file
                                // triggers a full collection and a wait for finalizers, a 10 MB
                                // file does not.
                                GC.Collect();
                                GC.WaitForPendingFinalizers();
                            }

                            // The path is recorded only after the write succeeds, so the list
                            // never names a file whose write threw.
                            output_file_paths.Add(target_path);
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Exceptions are logged with their full text and reported as false;
                // output_file_paths still lists any files already written.
                context.Logger.LogWarning(e, e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Builds an XML index whose root element email carries a uid attribute and holds to, cc,
        /// bcc, from (name, address, full, replyto), subject, sent (utc, local), downloaded,
        /// message-id and body, then saves it over any existing file at the target path. Recipients
        /// are joined with "; ", so two To addresses become "a@x; b@y" and none gives empty text.
        /// Any exception is logged and reported as false instead of being thrown.
        /// </summary>
        static bool EmailFieldsToXml(Microsoft.Extensions.Logging.ILogger logger, Chilkat.Email email_message, string email_uid,
            string xml_target_path, bool convert_html_body_to_xml, IEnumerable<string> html_tags_to_remove)
        {
            try
            {
                var xml_document = new SimpleXmlDocument(logger);

                var root_node = xml_document.CreateDefaultDocumentNode("email");

                root_node.AppendAttribute("uid", email_uid);

                var to_addresses = new List<string>();
                for (int i = 0; i < email_message.NumTo; ++i)
                    to_addresses.Add(email_message.GetTo(i));
                root_node.AppendChildNodeWithText("to", string.Join("; ", to_addresses));

                var cc_addresses = new List<string>();
                for (int i = 0; i < email_message.NumCC; ++i)
                    cc_addresses.Add(email_message.GetCC(i));
                root_node.AppendChildNodeWithText("cc", string.Join("; ", cc_addresses));

                var bcc_addresses = new List<string>();
                for (int i = 0; i < email_message.NumBcc; ++i)
                    bcc_addresses.Add(email_message.GetBcc(i));
                root_node.AppendChildNodeWithText("bcc", string.Join("; ", bcc_addresses));

                var from_node = root_node.AppendChildNode("from");
                from_node.AppendChildNodeWithText("name", email_message.FromName);
                from_node.AppendChildNodeWithText("address", email_message.FromAddress);
                from_node.AppendChildNodeWithText("full", email_message.From);

                // An empty or whitespace Reply-To falls back to the sender's address.
                var reply_to = email_message.ReplyTo.Trim();
                if (string.IsNullOrWhiteSpace(reply_to))
                    reply_to = email_message.FromAddress;
                from_node.AppendChildNodeWithText("replyto", reply_to);

                // Email subject
                root_node.AppendChildNodeWithText("subject", email_message.Subject);

                // Email send date/time in UTC and local system time
                var sent_node = root_node.AppendChildNode("sent");
                // The sent time is written twice from the same email date: as ISO 8601 UTC and as
                // the machine's local time.
                sent_node.AppendChildNodeWithText("utc", email_message.GetDt().AsUtcDateTime().ToString(UTC_DATETIME_FORMAT));
                sent_node.AppendChildNodeWithText("local", email_message.GetDt().AsLocalDateTime().ToString(SYSTEM_DATETIME_FORMAT));

                // Scan/capture file timestamp in local system time
                root_node.AppendChildNodeWithText("downloaded", DateTime.Now.ToString(SYSTEM_DATETIME_FORMAT));

                // A missing Message-ID header becomes empty text instead of a null node value.
                root_node.AppendChildNodeWithText("message-id", email_message.GetHeaderField("Message-ID") ?? string.Empty);

                // The HTML body is parsed and embedded as XML only when conversion is requested
                // and the email has an HTML body; otherwise the plain body is passed through
                // SanitizeXmlString and stored as text.
                if (convert_html_body_to_xml && email_message.HasHtmlBody())
                {
                    logger.LogInformation("Loading HTML document from text");

                    var html_text = email_message.GetHtmlBody();

                    // Create a parsed HTML document by loading HTML text
                    var html = new HtmlReader(logger).FromText(html_text);
                    
                    logger.LogInformation("Converting HTML document to XML");
                    var html_document = html.ToXmlDocument();

                    // Remove any user defined HTML tags from the converted XML
                    if (html_tags_to_remove != null && html_tags_to_remove.Any())
                    {
                        logger.LogInformation("Removing HTML tags: " + string.Join(";", html_tags_to_remove));
                        // Each configured tag name is removed from the converted document node
                        // before it is copied into the index.
                        html_tags_to_remove.ToList().ForEach(tag_name =>
                        {
                            html_document.DocumentNode.RemoveChild(tag_name);
                        });
                    }

                    logger.LogInformation("Appending copy of XML to index file");

                    // Store XML in a body node
                    root_node.AppendChildNode("body")
                        .AppendNodeCopy(html_document.DocumentNode);
                }
                else
                {
                    string body = SimpleXmlDocument.SanitizeXmlString(email_message.Body);
                    root_node.AppendChildNodeWithText("body", body);
                }

                // Save the email index in XML format
                xml_document.Save(xml_target_path, overwrite: true);

                return true;
            }
            catch(Exception e)
            {
                logger.LogWarning(e, e.ToString());
                return false;
            }
        }
    }
}
