/*
 * Downloads one Outlook message through the Graph client to disk, either as a whole .eml file or
 * as its filtered attachments, optionally writes an XML index file next to each output, and then
 * moves or deletes the message in the mailbox. CanProcessEmail is the pre-check that decides, by
 * the configured search filter, whether a message qualifies at all. ProcessEmailAsync wraps
 * ProcessEmailCore: the core records every output and index path it writes and returns both lists
 * even on failure, so the wrapper can delete them. EmailFieldsToXml builds each index from a
 * serialized model, fed by the two ConvertAttachmentToModel overloads for Graph and MimeKit
 * attachments. All instance state is read-only and set once in the constructor.
 */
#nullable enable
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using PriraTor.Connectors.Microsoft.Office365.Outlook.Common;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.Xml;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Extensions;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Models.Index;
using Microsoft.Extensions.Logging;
using Microsoft.Graph;
using MimeKit;
using Attachment = Microsoft.Graph.Attachment;
using Message = Microsoft.Graph.Message;
using Recipient = Microsoft.Graph.Recipient;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Library;

/// <summary>
/// Given an outlook mailbox and a folder within the mailbox, download all emails that match the
/// specified criteria.
/// </summary>
public class EmailImporter
{
    private readonly ILogger _logger;

    private readonly OutlookMailboxClient _outlookMailboxClient;
    /// <summary>
    /// Drives nearly every branch below: the search filter, .eml versus attachment output, the
    /// naming mask, index creation, the subfolder and the move target.
    /// </summary>
    private readonly EmailDownloadOptions _downloadOptions;
    /// <summary>
    /// Called after EmailPlaceholderReplacer, so it sees the mask with the email-specific
    /// placeholders already substituted and handles whatever placeholders remain.
    /// </summary>
    private readonly ReplacePlaceholdersDelegate _placeholderReplacer;
    /// <summary>
    /// Turns folder ids into readable folder paths; used only to log where a message is moved or
    /// deleted from.
    /// </summary>
    private readonly MailBoxFolderPathQuery _mailBoxFolderPathQuery;

    /// <summary>
    /// Used by unit tests to simulate the placeholder replacement methods calling Smart Zones.
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public delegate string ReplacePlaceholdersDelegate(string input);

    /// <summary>
    /// The folder path query is built from the same mailbox client that downloads, moves and
    /// deletes messages.
    /// </summary>
    public EmailImporter(
        ILogger logger,
        OutlookMailboxClient outlook_mailbox_client,
        EmailDownloadOptions download_options,
        ReplacePlaceholdersDelegate placeholder_replacer
    )
    {
        _logger = logger;
        _outlookMailboxClient = outlook_mailbox_client;
        _downloadOptions = download_options;
        _placeholderReplacer = placeholder_replacer;
        _mailBoxFolderPathQuery = new MailBoxFolderPathQuery(outlook_mailbox_client);
    }

    /// <summary>
    /// Can this email be processed based on output configuration. If UI has items bundled as single document, then each
    /// email can be a primary item but must have an attachment (which are part of 'ProcessEmailAsync'). 
    /// </summary>
    /// <param name="email"></param>
    /// <returns></returns>
    public async Task<bool> CanProcessEmail(Message email)
    {
        // Any exception in any branch is logged and falls through to the final return, so the
        // email is rejected instead of the error propagating.
        try
        {
            // A filter value matched by none of the three cases leaves the switch and returns
            // false at the end.
            switch (_downloadOptions.MessageFilterOptions.SearchResultFilter)
            {
                case EmailSearchFilter.Any:
                    return true;
                case EmailSearchFilter.WithoutAttachments:
                    // HasAttachments is nullable, so an unknown value (null) compares unequal to
                    // false and the email is skipped as if it had attachments.
                    if (email.HasAttachments == false)
                        return true;
                    _logger.LogDebug("Should skip email, it has one or more attachments");
                    return false;
                case EmailSearchFilter.WithFileAttachments:
                    // Phase 1: If attachments were retrieved at list-time (no paging), check for non-inline attachments before making per-item API calls
                    var non_inline_attachments = email.Attachments
                        .Where(x => x.IsInline == false)
                        .ToList();

                    // Only the non-inline attachments listed on the message are passed in,
                    // together with the option on signed attachments; the resolved list replaces
                    // them for every check below.
                    var attachments_result = await _outlookMailboxClient
                        .ResolveSignedAttachmentsAsync(email, _downloadOptions.LoadSignedAttachments, non_inline_attachments)
                        .ConfigureAwait(false);

                    // A failed resolve rejects the email with its error logged as a warning rather
                    // than thrown.
                    if (!attachments_result.Success)
                    {
                        _logger.LogWarning(attachments_result.ErrorMessage);
                        return false;
                    }

                    var attachments = attachments_result.Value;

                    // If no attachments, skip
                    if (!attachments.Any())
                    {
                        _logger.LogDebug("Should skip email, it has no attachments");
                        return false;
                    }

                    // If any attachment resolves to non-inline + matches filter, allow
                    foreach (var attachment in attachments)
                    {
                        // An attachment without a name cannot be tested against the filter, so it
                        // is skipped; if every attachment is unnamed, the email is rejected.
                        if (attachment.Name == null)
                        {
                            _logger.LogWarning($"Get attachment {attachment.Id} filename failed");
                            continue;
                        }

                        // The first match accepts the email. Example: attachments a.png and b.pdf
                        // with a filter that allows only pdf return true when b.pdf is reached.
                        if (_downloadOptions.AttachmentFilter.IsMatch(attachment))
                              return true;
                    }

                    _logger.LogDebug("Should skip email, none of the attachments match the allowed file extensions");
                    return false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }

        // Reached only after an exception, or for a filter value outside the handled cases.
        return false;
    }

    /// <summary>
    /// Process a single email based on selected output format configuration.
    /// </summary>
    /// <param name="output_folder_path"></param>
    /// <param name="email_message"></param>
    /// <param name="cancellation_token"></param>
    /// <returns></returns>
    public async Task<ClientResult<(List<string>, List<string>)>> ProcessEmailAsync(
        Message email_message,
        string output_folder_path,
        CancellationToken cancellation_token = default)
    {
        // The core returns its path lists even when it fails, which is what makes the cleanup
        // below possible.
        var result = await ProcessEmailCore(email_message, output_folder_path, cancellation_token).ConfigureAwait(false);
        var (client_result, output_file_paths, index_file_paths) = result;

        // On failure, each file path the core recorded, both downloads and index files, is handed
        // to the deleter, so a failed email does not leave the recorded files behind.
        if (!client_result.Success)
        {
            // ERROR: Delete ALL files created so far.
            var file_deleter = new LoggedSafeFileDeleter(_logger);
            output_file_paths.ForEach(file => file_deleter.Delete(file));
            index_file_paths.ForEach(file => file_deleter.Delete(file));
            // The non-generic failure result is cast to the tuple-typed result that callers
            // expect.
            return (ClientResult<(List<string>, List<string>)>)client_result;
        }

        // On success, the first list holds the downloaded files and the second the XML index files
        // written for them.
        return ClientResult.Ok((output_file_paths, index_file_paths));
    }

    /// <summary>
    /// Every exit, including exceptions, returns the result with both path lists. All file writing
    /// happens before the mailbox move or delete, and each failure returns early, so a message is
    /// only moved or deleted after its files were written.
    /// </summary>
    private async Task<(ClientResult, List<string> output_file_paths, List<string> index_file_paths)> ProcessEmailCore(
        Message email_message,
        string output_folder_path,
        CancellationToken cancellation_token)
    {
        // Created before the try block so the catch can still return whatever was collected up to
        // the failure.
        var output_file_paths = new List<string>();
        var index_file_paths = new List<string>();

        try
        {
            if (email_message is null)
            {
                _logger.LogWarning("Email message is null");

                return (ClientResult.Error("Email message is null"), output_file_paths, index_file_paths);
            }

            // Update output path if masking in use.
            if (!string.IsNullOrEmpty(output_folder_path))
            {
                // The subfolder option uses forward slashes, which are turned into backslashes
                // before combining. Example: "Mail/Invoices" becomes "Mail\Invoices" under the
                // output folder. With an empty output folder, no subfolder is added and
                // Path.Combine below yields a path relative to the working directory.
                var subfolder = _downloadOptions.FilesystemSubfolder.Replace('/', '\\');
                output_folder_path = Path.Combine(output_folder_path, subfolder);
                if (!Directory.Exists(output_folder_path))
                {
                    _logger.LogInformation($"Creating folder '{output_folder_path}'");
                    // CreateDirectory also creates any missing intermediate folders of the
                    // subfolder path.
                    Directory.CreateDirectory(output_folder_path);
                }
            }

            //  Output content according whether .eml output is required or not.
            if (_downloadOptions.GenerateEmlFile)
            {
                var base_name = _downloadOptions.DocumentBaseName;
                // A blank or whitespace-only mask falls back to a default mask that is resolved by
                // the placeholder delegate.
                if (string.IsNullOrWhiteSpace(base_name)) base_name = "Email_<<NOW(yyyyMMdd'_'hhmmss)>>";

                // Replace mask placeholder first in-case placeholder value contains invalid characters.
                base_name = EmailPlaceholderReplacer.Replace(base_name, email_message, "");
                base_name = _placeholderReplacer(base_name);
                // Cleaning runs after both replacements, so characters brought in by placeholder
                // values are removed as well.
                base_name = new InvalidCharacters(_logger).RemoveFromFilename(base_name);
                if (string.IsNullOrEmpty(base_name))
                {
                    _logger.LogWarning("Email has no basename after removing invalid characters, using generated name instead");
                    // The fallback timestamp uses a 24-hour clock, so names generated at the same
                    // clock hour in the morning and afternoon differ.
                    base_name = "Email_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
                }
                   
                // Always store the attachment with an .eml extension, so we can search for the file by the index file path.
                var target_file_path = Path.Combine(output_folder_path, base_name + ".eml");
                // Collisions with existing files are left to the generator, called with "_" as its
                // separator argument; only the Path of its result is used.
                target_file_path = new UniqueFilePathGenerator(_logger).GenerateUniqueFilePath(target_file_path, "_", string.Empty, 0).Path;
                // The length check runs on the final unique path, and only an over-long path is
                // replaced by its shortened long-path form.
                if (PathUtil.IsPathTooLong(target_file_path))
                {
                    _logger.LogInformation($"Adding long path prefix to target file path '{target_file_path}'");
                    target_file_path = new LongFilePath(_logger).Shorten(target_file_path);
                }

                _logger.LogInformation("Fetching mime content from server");

                // On a failed download the result is returned as-is; nothing has been written for
                // this email yet, so both lists are still empty.
                var download_result = await _outlookMailboxClient.GetMessageStreamAsync(email_message.Id, cancellation_token).ConfigureAwait(false);
                if (!download_result.Success)
                {
                    return (download_result, output_file_paths, index_file_paths);
                }

                // The using declaration disposes the downloaded stream at the end of the .eml
                // branch, after the message has been written.
                using var content_stream = download_result.Value;

                _logger.LogInformation("Reading mime content");

                // Passing false for persistent makes MimeKit load the content into memory rather
                // than keep reading from the server stream.
                var eml = await MimeMessage.LoadAsync(content_stream, false, cancellation_token).ConfigureAwait(false);

                // Set extended header X-Unsent to 0 to stop outlook opening the eml file like a draft email,
                // asking to send it again. To recreate the problem, open a .eml file saved by this tool in outlook.
                eml.Headers.Add("X-Unsent", "0");

                _logger.LogInformation($"Writing .eml to '{target_file_path}'");

                await eml.WriteToAsync(target_file_path, cancellation_token).ConfigureAwait(false);

                // The path is recorded right after the write, so a later failure in indexing,
                // moving or deleting leads the wrapper to delete this file.
                output_file_paths.Add(target_file_path);

                if (_downloadOptions.CreateEmailIndexFile)
                {
                    // The index shares the .eml path and differs only by extension. Example:
                    // "Email_A.eml" gets "Email_A.xml".
                    var index_file_path = Path.ChangeExtension(target_file_path, ".xml");
                    // Index entries come from the parsed MIME attachments and are numbered from 1
                    // by position; if Attachments is null, the model array is null.
                    var attachments_model = eml.Attachments?
                        .Select((attachment, index) => ConvertAttachmentToModel(_logger, attachment, index))
                        .ToArray();
                    var email_converted = await EmailFieldsToXml(email_message, index_file_path, attachments_model).ConfigureAwait(false);
                    // A failed index write does not fail the email; the index path is simply not
                    // recorded, and EmailFieldsToXml has already logged the reason.
                    if (email_converted)
                    {
                        index_file_paths.Add(index_file_path);
                    }
                }
            }
            else if (email_message.HasAttachments == true)
            {
                var attachments_result = await _outlookMailboxClient.GetAttachmentsAsync(email_message, cancellation_token).ConfigureAwait(false);
                if (!attachments_result.Success)
                {
                    return (attachments_result, output_file_paths, index_file_paths);
                }

                // Filtering happens before any naming, so attachment_index counts only wanted
                // attachments and is the zero-based number that the mask placeholders see.
                var expanded_attachments = attachments_result.Value.ExpandAttachments();
                var wanted_attachments = expanded_attachments
                    .Where(_downloadOptions.AttachmentFilter.IsMatch)
                    .ToArray();

                var attachment_index = 0;
                while (attachment_index < wanted_attachments.Length)
                {
                    var attachment = wanted_attachments[attachment_index];

                    var base_name = attachment.Name;
                    var ext = attachment.GetFileExtension();

                    // First replace characters that cannot be stored in filesystem file names.
                    base_name = new InvalidCharacters(_logger).RemoveFromFilename(base_name);

                    var file_path_mask = _downloadOptions.DocumentBaseName;
                    if (string.IsNullOrEmpty(file_path_mask))
                    {
                        // Default mask used when no document base name is configured; it combines
                        // a timestamp placeholder with the attachment's base name.
                        file_path_mask = "<<NOW(yyyyMMddhhmmss)>> - <<Attachment:Base>>";
                    }

                    // Replace mask placeholder first in-case placeholder value contains invalid characters.
                    var file_name_mask = EmailPlaceholderReplacer.Replace(file_path_mask, email_message, base_name, attachment_index);
                    file_name_mask = _placeholderReplacer(file_name_mask);

                    // ...then replace invalid characters in whole file name.
                    base_name = new InvalidCharacters(_logger).RemoveFromFilename(file_name_mask);
                    if (string.IsNullOrEmpty(base_name))
                    {
                        _logger.LogWarning("Attachment has no basename after removing invalid characters, using generated name instead");
                        // The fallback name has only second precision, so attachments saved within
                        // the same second rely on the versioned path below to differ.
                        base_name = $"{DateTime.Now:yyyyMMddHHmmss}";
                    }

                    // The mask covers only the base name; the extension comes from the attachment
                    // itself. Example: mask result "Invoice" plus ".pdf" gives "Invoice.pdf".
                    var file_name = base_name + ext;

                    // Generate a unique file path, because the name of the attachment does not have to be unique.
                    // Example: One folder may have multiple images all called 'image0001.png'.
                    var target_file_path = Path.Combine(output_folder_path, file_name);
                    // Uses the versioned-path generator here, not the unique-path call of the .eml
                    // branch, so equal attachment names within or across emails still get distinct
                    // files.
                    target_file_path = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(target_file_path);
                    if (PathUtil.IsPathTooLong(target_file_path))
                    {
                        _logger.LogInformation($"Adding long path prefix to target file path '{target_file_path}'");
                        target_file_path = new LongFilePath(_logger).Shorten(target_file_path);
                    }

                    // No index is written for an attachment that is itself .xml (compared
                    // case-insensitively), because ChangeExtension would return the attachment's
                    // own path and the index would overwrite it.
                    if (_downloadOptions.CreateEmailIndexFile && string.Compare(ext, ".xml", true) != 0)
                    {
                        var index_file_path = Path.ChangeExtension(target_file_path, ".xml");
                        // Passing 0 numbers this single entry as 1, since each attachment gets its
                        // own index listing only itself.
                        var attachment_model = ConvertAttachmentToModel(_logger, attachment, 0);
                        List<ApiLibrary.Models.Index.Attachment> attachments_model = [attachment_model];

                        // The index is written before the attachment content, so if saving the
                        // content fails afterwards, the recorded index is still deleted by the
                        // wrapper.
                        var email_converted = await EmailFieldsToXml(email_message, index_file_path, attachments_model).ConfigureAwait(false);
                        if (email_converted)
                        {
                            index_file_paths.Add(index_file_path);
                        }
                    }

                    _logger.LogInformation($"Saving attachment to '{target_file_path}'");

                    if (attachment is FileAttachment fileAttachment)
                    {
                        // Content is fetched per attachment only when the listing left
                        // ContentBytes empty and an id is available to request it.
                        if (fileAttachment.ContentBytes == null && fileAttachment.Id != null)
                        {
                            var attachment_result = await _outlookMailboxClient.GetAttachmentAsync(email_message, fileAttachment.Id, cancellation_token).ConfigureAwait(false);
                            if (!attachment_result.Success)
                            {
                                return (attachment_result, output_file_paths, index_file_paths);
                            }
                            // If the fetched attachment is not a FileAttachment, the cast yields
                            // null and nothing is written or recorded for it.
                            fileAttachment = attachment_result.Value as FileAttachment;
                        }

                        if (fileAttachment != null)
                        {
                            // Content larger than OutlookConstants.LARGE_FILE_SIZE is followed by
                            // a full garbage collection and a wait for finalizers after the write.
                            var is_large_file = fileAttachment.ContentBytes.Length > OutlookConstants.LARGE_FILE_SIZE;
                            File.WriteAllBytes(target_file_path, fileAttachment.ContentBytes);
                            if (is_large_file)
                            {
                                GC.Collect();
                                GC.WaitForPendingFinalizers();
                            }
                            output_file_paths.Add(target_file_path);
                        }
                    }
                    else if (attachment is ItemAttachment itemAttachment)
                    {
                        // Attached messages are fetched as MIME and saved as an email file at the
                        // path built above, with the extension reported by the attachment.
                        var attachment_result = await _outlookMailboxClient.GetAttachmentMimeStreamAsync(email_message, itemAttachment.Id).ConfigureAwait(false);
                        if (!attachment_result.Success)
                        {
                            return (attachment_result, output_file_paths, index_file_paths);
                        }

                        using (var content_stream = attachment_result.Value)
                        {
                            var eml = await MimeMessage.LoadAsync(content_stream, false, cancellation_token).ConfigureAwait(false);

                            // Set extended header X-Unsent to 0 to stop outlook opening the eml file like a draft email,
                            // asking to send it again. To recreate the problem, open an .eml file saved by this tool in outlook.
                            eml.Headers.Add("X-Unsent", "0");

                            _logger.LogInformation($"Writing attached message to '{target_file_path}'");

                            await eml.WriteToAsync(target_file_path, cancellation_token).ConfigureAwait(false);

                            output_file_paths.Add(target_file_path);
                        }
                    }

                    // The index advances after every wanted attachment, including ones for which
                    // nothing was written, so placeholder numbers stay tied to positions in the
                    // filtered list.
                    attachment_index++;
                }
            }
            else
            {
                // Logged with the message id; processing continues to the move or delete step
                // below.
                _logger.LogWarning("Email has no attachments to download. EmailId={EmailId}", email_message.Id);
            }

            // Skipped when the message already sits in the target folder (string equality, so both
            // null also skips). Example: with no target configured and a message in any folder,
            // the ids differ and the message is deleted below.
            if (email_message.ParentFolderId != _downloadOptions.MoveToFolderId)
            {
                // To log the name of the mailbox we came from, we have to
                // query it immediately, before moving the email.
                ClientResult<string> source_mailbox_folder_path_result = await _mailBoxFolderPathQuery.QueryFromId(email_message.ParentFolderId).ConfigureAwait(false);
                // Failing to resolve the source folder path aborts before any move or delete, and
                // the wrapper then deletes this email's files.
                if (!source_mailbox_folder_path_result.Success)
                {
                    return (source_mailbox_folder_path_result, output_file_paths, index_file_paths);
                }

                // Test again whether to move, because maybe the ParentFolderId was unexpected.
                if (!string.IsNullOrEmpty(_downloadOptions.MoveToFolderId))
                {
                    // The target path is resolved only for the log message; a failure here also
                    // aborts before the move.
                    var target_mailbox_folder_path_result = await _mailBoxFolderPathQuery.QueryFromId(_downloadOptions.MoveToFolderId).ConfigureAwait(false);
                    if (!target_mailbox_folder_path_result.Success)
                    {
                        return (target_mailbox_folder_path_result, output_file_paths, index_file_paths);
                    }

                    _logger.LogInformation("Moving email from mailbox folder {SourceMailboxFolder} to {TargetMailboxFolder}. EmailId={EmailId}", 
                        source_mailbox_folder_path_result.Value, target_mailbox_folder_path_result.Value, email_message.Id);
                                          
                    var move_result = await _outlookMailboxClient
                        .MoveMessageAsync(email_message.Id, _downloadOptions.MoveToFolderId, cancellation_token)
                        .ConfigureAwait(false);

                    // A failed move returns its result, so the files already written are rolled
                    // back by the wrapper even though the download succeeded.
                    if (!move_result.Success)
                    {
                        return (move_result, output_file_paths, index_file_paths);
                    }
                    
                    if(_downloadOptions.MarkAsReadAfterMove)
                    {
                        // The read flag is set on the id of the message returned by the move, not
                        // on the original id.
                        var read_result = await _outlookMailboxClient
                            .MarkMessageAsReadAsync(move_result.Value.Id, cancellation_token)
                            .ConfigureAwait(false);

                        if (!read_result.Success)
                        {
                            return (read_result, output_file_paths, index_file_paths);
                        }
                    }
                }
                else
                {
                    // With no target folder configured, every processed message that reaches this
                    // step is deleted from its source folder.
                    _logger.LogInformation("Deleting email from mailbox folder {SourceMailboxFolder}. EmailId={EmailId}", 
                        source_mailbox_folder_path_result.Value, email_message.Id);

                    var delete_result = await _outlookMailboxClient
                        .DeleteMessageAsync(email_message.Id, cancellation_token)
                        .ConfigureAwait(false);
                    if (!delete_result.Success)
                    {
                        return (delete_result, output_file_paths, index_file_paths);
                    }
                }
            }

            // Success is returned only after output, indexing and the mailbox action have all
            // completed.
            return (ClientResult.Ok(), output_file_paths, index_file_paths);
        }
        catch (Exception ex)
        {
            // Exceptions become an error result carrying the message text, and the lists gathered
            // so far are returned so the wrapper can delete them.
            _logger.LogWarning(ex, ex.ToString());
            return (ClientResult.Error(ex.Message), output_file_paths, index_file_paths);
        }
    }

    /// <summary>
    /// Converts a Graph attachment into a model
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="attachment"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private static ApiLibrary.Models.Index.Attachment ConvertAttachmentToModel(
        ILogger logger,
        Attachment attachment,
        int index)
    {
        // A missing name becomes an empty file name; the number is one-based, the extension comes
        // from the Graph attachment rather than the cleaned name, and a missing size becomes 0.
        var filename = new InvalidCharacters(logger).RemoveFromFilename(attachment.Name ?? string.Empty);
        
        return new ApiLibrary.Models.Index.Attachment
        {
            Number = index + 1,
            FileName = filename,
            BaseName = Path.GetFileNameWithoutExtension(filename),
            Extension = attachment.GetFileExtension(),
            Size = attachment.Size ?? 0
        };
    }

    /// <summary>
    /// Converts a MIME Kit attachment into a model
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="attachment"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private static ApiLibrary.Models.Index.Attachment ConvertAttachmentToModel(
        ILogger logger,
        MimeEntity attachment,
        int index)
    {
        string? filename;
        long? size;

        // The name and size depend on the MIME entity kind: a regular part uses its file name and
        // content stream length, an attached message uses its subject, and anything else uses its
        // Content-Disposition values.
        if (attachment is MimePart mimePart)
        {
            filename = mimePart.FileName;
            size = mimePart.Content.Stream?.Length; 
        }
        else if (attachment is MessagePart messagePart)
        {
            // The + binds tighter than ??, so a missing subject gives "Attachment" plus the
            // one-based number. Example: index 2 with no subject gives "Attachment3.eml"; the size
            // is recorded as 0.
            filename = (messagePart.Message.Subject ?? "Attachment" + (index + 1)) + ".eml";
            size = 0;
        }
        else 
        {
            filename = attachment.ContentDisposition?.FileName;
            size = attachment.ContentDisposition?.Size;
        }

        // A missing name becomes empty, so the base name and extension below are empty too, while
        // the size falls back to 0 if unknown.
        var clean_filename = new InvalidCharacters(logger).RemoveFromFilename(filename ?? string.Empty);

        return new ApiLibrary.Models.Index.Attachment
        {
            Number = index + 1,
            FileName = clean_filename,
            BaseName = Path.GetFileNameWithoutExtension(clean_filename),
            Extension = Path.GetExtension(clean_filename),
            Size = size ?? 0
        };
    }

    /// <summary>
    /// Convert an email into an index file used by other applications.
    /// 1. Converts email fields into an XML index file.
    /// 2. Converts HTML content into an XML index file.
    /// </summary>
    /// <param name="email_message"></param>
    /// <param name="xml_target_path"></param>
    /// <param name="attachments"></param>
    /// <returns></returns>
    private async Task<bool> EmailFieldsToXml(Message email_message, string xml_target_path, IList<ApiLibrary.Models.Index.Attachment>? attachments = null)
    {
        // Any exception is logged and returns false, which callers treat as "index not created"
        // without failing the email.
        try
        {
            // Recipient addresses are joined with "; " into single strings for the To, Cc and Bcc
            // fields.
            var to_recipients = email_message.ToRecipients.Select(x => x.EmailAddress.Address).ToList();
            var cc_recipients = email_message.CcRecipients.Select(x => x.EmailAddress.Address).ToList();
            var bcc_recipients = email_message.BccRecipients.Select(x => x.EmailAddress.Address).ToList();
            // Only the first Reply-To address is used; when there is none, the sender's address
            // fills the ReplyTo field.
            var reply_to = email_message.ReplyTo.FirstOrDefault();
            // Names of all attachments passed in, before filtering.
            var attachment_names = attachments?.Select(x => x.FileName).ToList();
            // Filtered entries are cloned and renumbered so the caller's models keep their
            // numbers. Example: a.png #1, b.pdf #2 and c.pdf #3 with a pdf-only filter give b.pdf
            // #1 and c.pdf #2.
            var wanted_attachments = attachments?
                .Where(_downloadOptions.AttachmentFilter.IsMatch)
                .Select((attachment, index) =>
                {
                    // Correct the attachment number, as it may change when attachments are filtered out.
                    var clone = attachment.Clone();
                    clone.Number = index + 1;
                    return clone;
                }).ToArray();
            var attachments_names = wanted_attachments?.Select(x => x.FileName).ToList();

            // Both attachment sections are set to null when empty; XmlSerializer leaves null
            // members out of the output.
            var email = new ApiLibrary.Models.Index.Email
            {
                Uid = email_message.Id,
                To = string.Join("; ", to_recipients),
                Cc = string.Join("; ", cc_recipients),
                Bcc = string.Join("; ", bcc_recipients),
                From = new Party
                {
                    Name = email_message.From?.EmailAddress?.Name,
                    Address = email_message.From?.EmailAddress?.Address,
                    FullName = email_message.From?.EmailAddress?.Name,
                    ReplyTo = reply_to?.EmailAddress?.Address ?? email_message.From?.EmailAddress?.Address
                },
                Subject = email_message.Subject,
                SentTime = new Sent
                {
                    Utc = email_message.SentDateTime!.Value.UtcDateTime.ToString(OutlookConstants.UTC_DATETIME_FORMAT, CultureInfo.InvariantCulture),
                    Local = email_message.SentDateTime!.Value.LocalDateTime.ToString(OutlookConstants.SYSTEM_DATETIME_FORMAT, CultureInfo.InvariantCulture)
                },
                Downloaded = DateTime.Now.ToString(OutlookConstants.SYSTEM_DATETIME_FORMAT),
                MessageId = email_message.InternetMessageId,
                Attachments = attachments is null || !attachments.Any()
                    ? null
                    : new Attachments
                    {
                        Names = string.Join("; ", attachment_names),
                        Count = $"{attachments?.Count()}",
                        Items = attachments?.ToArray()
                    },
                ImportAttachments = wanted_attachments is null || !wanted_attachments.Any() 
                    ? null
                    : new Attachments
                    {
                        Names = string.Join("; ", attachments_names),
                        Count = $"{wanted_attachments?.Count() ?? 0}",
                        Items = wanted_attachments
                    }
            };

            // At a minimum, produce a XML file with email content for metadata.
            var xml_template = SerializeXmlObject(email);
            var xml_document = new SimpleXmlDocument(_logger);
            if (!xml_document.LoadDocumentNodeFromText(xml_template, false, out var error))
            {
                _logger.LogWarning(error);
                return false;
            }

            // Optionally create a sub-level per HTML tag?
            if (_downloadOptions.ConvertHtmlBodyToXml && email_message.IsHtml())
            {
                _logger.LogInformation("Loading HTML document from text");

                var html_document = new HtmlReader(_logger).FromText(email_message.Body.Content);

                _logger.LogInformation("Converting HTML document to XML");

                var html_xml_document = html_document.ToXmlDocument();

                if (_downloadOptions.HtmlTagsToRemove != null && _downloadOptions.HtmlTagsToRemove.Any())
                {
                    _logger.LogInformation($"Removing HTML tags: {string.Join(";", _downloadOptions.HtmlTagsToRemove)}");
                    // Each configured tag name is removed from the converted HTML before it is
                    // copied into the index.
                    _downloadOptions.HtmlTagsToRemove.ToList().ForEach(tag_name => html_xml_document.DocumentNode.RemoveChild(tag_name, true));
                }

                _logger.LogInformation("Appending copy of XML to index file");
                // Any existing body element is removed before a new one is appended, so the
                // appended body takes its place.
                xml_document.DocumentNode.RemoveChild("body", keepTag: false);
                xml_document.DocumentNode.AppendChildNode("body").AppendNodeCopy(html_xml_document.DocumentNode);
            }
            else
            {
                xml_document.DocumentNode.RemoveChild("body", keepTag: false);
                // Sanitizing keeps the body text valid as an XML element value.
                xml_document.DocumentNode.AppendChildNode("body").Value = SimpleXmlDocument.SanitizeXmlString(email_message.Body.Content);
            }

            // FileMode.Create replaces an existing file at the index path instead of failing.
            using (var stream = new FileStream(xml_target_path, FileMode.Create, FileAccess.ReadWrite))
            {
                using (var writer = new StreamWriter(stream))
                {
                    await writer.WriteAsync(xml_document.Text(indent: true)).ConfigureAwait(false);
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Serializes any object to an XML string with UTF-8 settings and tab indentation, without
    /// namespace declarations; overrides default to none.
    /// </summary>
    private static string SerializeXmlObject<T>(T obj, XmlAttributeOverrides? overrides= null)
    {
        // CloseOutput makes disposing the XmlWriter close the underlying string writer as well.
        var settings = new XmlWriterSettings()
        {
            CloseOutput = true,
            Encoding = System.Text.Encoding.UTF8,
            Indent = true,
            IndentChars = "\t"
        };

        var sb = new StringBuilder();
        using (var writer = new Utf8StringWriter(sb))
        {
            using (var xmlWriter = XmlWriter.Create(writer, settings))
            {
                // Do not have s1, s2 etc added as keys for namespaces that are not defined.
                var namespaces = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace stops the serializer from adding
                // the default xsi and xsd namespace declarations to the root element.
                namespaces.Add("", "");

                overrides ??= new();
                var serializer = new XmlSerializer(typeof(T), overrides);

                serializer.Serialize(xmlWriter, obj, namespaces);
            }
        }

        // Read only after both writers are disposed, so all buffered output has been flushed into
        // the builder.
        return sb.ToString();
    }
}
