/*
 * Wraps Microsoft Graph mailbox calls for one user and turns every failure into a ClientResult
 * instead of letting exceptions escape. Each operation gets a fresh request builder from the
 * injected factory, runs a Graph request, and in its catch block passes the exception to
 * ProcessException, which sorts failures into cancelled, unauthorised or general errors. Some
 * methods are built from others: GetMailboxFolderAncestorsAndSelfAsync calls GetMailboxFolderAsync
 * once per level, and ResolveSignedAttachmentsAsync calls GetAttachmentAsync to fill in stub
 * attachments. Folder listing and search read every page before returning. GetMessagesAsync
 * instead returns a sequence of pages that only issues its requests when it is enumerated.
 */
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Extensions;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Pagination;
using Microsoft.Extensions.Logging;
using Microsoft.Graph;
using System.Net;
using System.Runtime.CompilerServices;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary
{
    public class OutlookMailboxClient
    {
        /// <summary>
        /// Largest number of folders asked for per page through Top in the listing and search
        /// methods. Graph serves the remaining items through NextPageRequest. The message queries
        /// do not use this value.
        /// </summary>
        private const int PAGE_SIZE = 200;

        private readonly ILogger _logger;
        /// <summary>
        /// Invoked at the start of every operation, so no request builder is kept between calls.
        /// The factory decides which user's mailbox is addressed.
        /// </summary>
        private readonly Func<IUserRequestBuilder> _userRequestBuilderFactory;

        public OutlookMailboxClient(ILogger logger, Func<IUserRequestBuilder> user_request_builder_factory)
        {
            _logger = logger;
            _userRequestBuilderFactory = user_request_builder_factory;
        }

        /// <summary>
        /// Sorts failures into three kinds. Any OperationCanceledException, which includes
        /// TaskCanceledException, becomes a Cancel result. A ServiceException with status 401
        /// becomes Unauthorised. Neither of these is logged. Everything else is logged as a warning
        /// and returned as Error with the exception message. For example, a ServiceException with
        /// status 404 hits the break, is logged, and comes back as Error.
        /// </summary>
        private ClientResult ProcessException(Exception ex)
        {
            switch (ex)
            {
                case OperationCanceledException cancel_ex: return ClientResult.Cancel(cancel_ex.Message);
                case ServiceException svc_ex:
                {
                    if (svc_ex.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        return ClientResult.Unauthorised(svc_ex.Message);
                    }
                    // Leaving the switch sends a service error with any other status down the
                    // logging and Error path below.
                    break;
                }
            }

            _logger.LogWarning(ex, ex.ToString());

            return ClientResult.Error(ex.Message);
        }

        /// <summary>
        /// folder_id may also be a well-known folder name; the ancestors method relies on this when
        /// it passes "msgfolderroot".
        /// </summary>
        public async Task<ClientResult<MailFolder>> GetMailboxFolderAsync(string folder_id, CancellationToken cancellation_token = default)
        {
            try
            {
                var user = _userRequestBuilderFactory();

                var folder = await user.MailFolders[folder_id]
                    .Request()
                    .GetAsync(cancellation_token).ConfigureAwait(false);

                return ClientResult.Ok(folder);
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Follows ParentFolderId links upward and returns the chain ordered from the top-most
        /// folder under the message root down to the requested folder. The root itself is not
        /// included. Example: for Alpha inside Projects inside Inbox, the list grows as [Alpha],
        /// then [Projects, Alpha], then [Inbox, Projects, Alpha]. The loop then stops because
        /// Inbox's parent is the root id. It makes one Graph call for the root plus one per level.
        /// If folder_id is null or is the root's id, the list comes back empty.
        /// </summary>
        public async Task<ClientResult<IReadOnlyList<MailFolder>>> GetMailboxFolderAncestorsAndSelfAsync(string folder_id, CancellationToken cancellation_token = default)
        {
            try
            {
                // we need to find the id of the 'message' root folder
                var message_root_folder_request = await GetMailboxFolderAsync("msgfolderroot", cancellation_token).ConfigureAwait(false);

                // The root id is needed as the stop marker, so a failed root lookup ends the walk.
                // The failure is handed back re-typed through AsType.
                if (!message_root_folder_request.Success) return message_root_folder_request.AsType<IReadOnlyList<MailFolder>>();

                // folder objects are in reverse order... so create a list that can be inserted into the top of the list
                var ancestors_and_self = new List<MailFolder>();

                var message_root_folder_id = message_root_folder_request.Value.Id;

                var next_folder_id = folder_id;

                // The walk also ends when a folder has no parent id, which covers folders that are
                // not under the message root.
                while (next_folder_id is not null && next_folder_id != message_root_folder_id)
                {
                    var child_folder_request = await GetMailboxFolderAsync(next_folder_id, cancellation_token).ConfigureAwait(false);

                    // The first failed lookup at any level aborts the walk with that failure, and
                    // the folders collected so far are dropped.
                    if (!child_folder_request.Success) return child_folder_request.AsType<IReadOnlyList<MailFolder>>();

                    var child_folder = child_folder_request.Value;

                    // Each parent is found after its child, so inserting at index 0 keeps
                    // ancestors ahead of descendants.
                    ancestors_and_self.Insert(0, child_folder);

                    next_folder_id = child_folder.ParentFolderId;
                }

                return ClientResult.Ok<IReadOnlyList<MailFolder>>(ancestors_and_self);
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Creates a folder with the given display name. If parent_folder_id is null or empty, the
        /// folder is created at the mailbox's top level; otherwise it is created as a child of that
        /// folder. The two request builders have different interface types, so the request is held
        /// as IBaseRequest and type-tested to call the matching AddAsync.
        /// </summary>
        public async Task<ClientResult<MailFolder>> CreateMailboxFolderAsync(string name, string? parent_folder_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                // IBaseRequest is a type both branches' requests share, so either can be stored
                // here.
                IBaseRequest io = null;

                var user = _userRequestBuilderFactory();

                if (string.IsNullOrEmpty(parent_folder_id))
                {
                    io = user.MailFolders.Request();
                }
                else
                {
                    io = user.MailFolders[parent_folder_id].ChildFolders.Request();
                }

                MailFolder new_folder = null;
                var create_folder = new MailFolder { DisplayName = name };

                if (io is IUserMailFoldersCollectionRequest)
                {
                    new_folder = await ((IUserMailFoldersCollectionRequest)io).AddAsync(create_folder, cancellation_token).ConfigureAwait(false);
                }
                else if (io is IMailFolderChildFoldersCollectionRequest)
                {
                    new_folder = await ((IMailFolderChildFoldersCollectionRequest)io).AddAsync(create_folder, cancellation_token).ConfigureAwait(false);
                }

                return ClientResult.Ok(new_folder);
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Lists the direct children of folder_id, or the top-level folders when it is null or
        /// empty. Subfolders are not searched recursively. It requests pages until NextPageRequest
        /// is null, so every folder is read before the method returns. Example: with 450 folders
        /// and PAGE_SIZE 200, it makes three requests returning 200, 200 and 50 folders.
        /// </summary>
        public async Task<ClientResult<List<MailFolder>>> GetMailboxFoldersAsync(string? folder_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                IBaseRequest io = null;

                var user = _userRequestBuilderFactory();

                if (string.IsNullOrEmpty(folder_id))
                {
                    io = user.MailFolders.Request().Top(PAGE_SIZE);
                }
                else
                {
                    io = user.MailFolders[folder_id].ChildFolders.Request().Top(PAGE_SIZE);
                }

                // Concat only chains each page onto the sequence; the single ToList at the end
                // turns all pages into one list.
                var folders = Enumerable.Empty<MailFolder>();

                if (io is IUserMailFoldersCollectionRequest)
                {
                    var next_request = (IUserMailFoldersCollectionRequest)io;

                    while (next_request is not null)
                    {
                        var next_page = await next_request.GetAsync(cancellation_token).ConfigureAwait(false);

                        folders = folders.Concat(next_page);

                        // NextPageRequest is null when the response carries no next link, which
                        // ends the loop.
                        next_request = next_page.NextPageRequest;
                    }
                }
                else if (io is IMailFolderChildFoldersCollectionRequest)
                {
                    var next_request = (IMailFolderChildFoldersCollectionRequest)io;

                    while (next_request is not null)
                    {
                        var next_page = await next_request.GetAsync(cancellation_token).ConfigureAwait(false);

                        folders = folders.Concat(next_page);

                        next_request = next_page.NextPageRequest;
                    }
                }

                return ClientResult.Ok(folders.ToList());
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Uses the same paging as GetMailboxFoldersAsync but adds an OData filter for display
        /// names containing folder_name. It searches only the one level requested, never deeper
        /// descendants.
        /// </summary>
        public async Task<ClientResult<List<MailFolder>>> SearchMailboxFoldersAsync(string folder_name, string? folder_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                IBaseRequest io = null;

                var user = _userRequestBuilderFactory();

                // Doubling single quotes escapes them inside the OData string literal. For
                // example, O'Brien becomes contains(displayName,'O''Brien').
                folder_name = folder_name?.Replace("'", "''");

                var filter = $"contains(displayName,'{folder_name}')";

                if (string.IsNullOrEmpty(folder_id))
                {
                    io = user.MailFolders.Request().Filter(filter).Top(PAGE_SIZE);
                }
                else
                {
                    io = user.MailFolders[folder_id].ChildFolders.Request().Filter(filter).Top(PAGE_SIZE);
                }

                var folders = Enumerable.Empty<MailFolder>();

                if (io is IUserMailFoldersCollectionRequest)
                {
                    var next_request = (IUserMailFoldersCollectionRequest)io;

                    while (next_request is not null)
                    {
                        var next_page = await next_request.GetAsync(cancellation_token).ConfigureAwait(false);

                        folders = folders.Concat(next_page);

                        next_request = next_page.NextPageRequest;
                    }
                }
                else if (io is IMailFolderChildFoldersCollectionRequest)
                {
                    var next_request = (IMailFolderChildFoldersCollectionRequest)io;

                    while (next_request is not null)
                    {
                        var next_page = await next_request.GetAsync(cancellation_token).ConfigureAwait(false);

                        folders = folders.Concat(next_page);

                        next_request = next_page.NextPageRequest;
                    }
                }

                return ClientResult.Ok(folders.ToList());
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Parses a .eml file with MimeKit, converts it with ToMessage, and adds the result to the
        /// given folder. The created message is returned. A missing file or a parse error is caught
        /// like a Graph error and returned as an Error result.
        /// </summary>
        public async Task<ClientResult<Message>> AppendEmlToMailboxAsync(string eml_file_path, string folder_id, CancellationToken cancellation_token = default)
        {
            try
            {
                MimeKit.MimeMessage mime_message;

                // The file is closed once parsing finishes, before the upload request is sent.
                using (var file_stream = new FileStream(eml_file_path, FileMode.Open, FileAccess.Read))
                {
                    mime_message = MimeKit.MimeMessage.Load(file_stream);
                }

                var user = _userRequestBuilderFactory();

                var message = mime_message.ToMessage();

                var new_message = await user.MailFolders[folder_id].Messages.Request().AddAsync(message, cancellation_token).ConfigureAwait(false);

                return ClientResult.Ok(new_message);
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Runs synchronously despite its name and returns a result that wraps a paged sequence of
        /// messages. A null or empty folder_id queries all of the user's messages; otherwise only
        /// that folder's messages are queried. skip_count and the filter options go into the
        /// request through the chained extension methods. The catch here only covers building the
        /// request; page requests start when the sequence is enumerated.
        /// </summary>
        public ClientResult<IApiCollection<Message>> GetMessagesAsync(string? folder_id, MessageFilterOptions message_filter_options, int skip_count = 0, CancellationToken cancellation_token = default)
        {
            try
            {
                var user = _userRequestBuilderFactory();

                return string.IsNullOrEmpty(folder_id)
                    ? GetUserMessagesAsync(user, message_filter_options, skip_count, cancellation_token)
                    : GetFolderMessagesAsync(user, folder_id, message_filter_options, skip_count, cancellation_token);
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Mailbox-wide variant. Its request has a different interface type from the folder
        /// variant, so overload resolution picks the matching GetFolderMessages.
        /// </summary>
        private ClientResult<IApiCollection<Message>> GetUserMessagesAsync(IUserRequestBuilder user, MessageFilterOptions message_filter_options, int skip_count, CancellationToken cancellation_token)
        {
            var user_folder_request = user.Messages
                .Request()
                .SkipEmails(skip_count)
                .WithExpandedMessageMetadata()
                .WithEmailLimitFilter(_logger, message_filter_options.DownloadCountLimit)
                .WithAttachmentsFilter(message_filter_options.SearchResultFilter)
                .WithEmailExclusionFilter(message_filter_options.FilterExpression)
                .WithOrderByFilter(message_filter_options.DownloadNewestEmailsFirst)
                .WithMessageCountFlag();

            var emails = new ApiCollection<Message>(GetFolderMessages(user_folder_request, cancellation_token));

            return ClientResult.Ok<IApiCollection<Message>>(emails);
        }

        /// <summary>
        /// Folder variant. It applies the same chain of options as GetUserMessagesAsync, in the
        /// same order, but starts from the given folder's Messages.
        /// </summary>
        private ClientResult<IApiCollection<Message>> GetFolderMessagesAsync(IUserRequestBuilder user, string folder_id, MessageFilterOptions message_filter_options, int skip_count, CancellationToken cancellation_token)
        {
            var mail_folder_request = user.MailFolders[folder_id]
                .Messages
                .Request()
                .SkipEmails(skip_count)
                .WithExpandedMessageMetadata()
                .WithEmailLimitFilter(_logger, message_filter_options.DownloadCountLimit)
                .WithAttachmentsFilter(message_filter_options.SearchResultFilter)
                .WithEmailExclusionFilter(message_filter_options.FilterExpression)
                .WithOrderByFilter(message_filter_options.DownloadNewestEmailsFirst)
                .WithMessageCountFlag();

            var emails = new ApiCollection<Message>(GetFolderMessages(mail_folder_request, cancellation_token));

            return ClientResult.Ok<IApiCollection<Message>>(emails);
        }


        /// <summary>
        /// An async iterator whose body does not run until the caller starts enumerating. Each
        /// following page is fetched only when the consumer asks for it. EnumeratorCancellation
        /// combines this token with any token passed to WithCancellation.
        /// </summary>
        private async IAsyncEnumerable<ICollectionPage<Message>> GetFolderMessages(IMailFolderMessagesCollectionRequest mail_folder_request, [EnumeratorCancellation] CancellationToken cancellation_token)
        {
            var page_request = mail_folder_request;
            
            while (page_request != null)
            {
                var page = await page_request.GetAsync(cancellation_token).ConfigureAwait(false);
                
                // The page is yielded before the next request is read, so a consumer that stops
                // early causes no further Graph calls.
                yield return page;
                page_request = page.NextPageRequest;
            }
        }

        /// <summary>
        /// Same lazy paging as the overload above, for the mailbox-wide message request type.
        /// </summary>
        private async IAsyncEnumerable<ICollectionPage<Message>> GetFolderMessages(IUserMessagesCollectionRequest user_folder_request, [EnumeratorCancellation] CancellationToken cancellation_token)
        {
            var page_request = user_folder_request;
            
            while (page_request != null)
            {
                var page = await page_request.GetAsync(cancellation_token).ConfigureAwait(false);
                
                yield return page;
                page_request = page.NextPageRequest;
            }
        }

        /// <summary>
        /// Calls Graph's move action for the message and returns the message object from the
        /// response.
        /// </summary>
        public async Task<ClientResult<Message>> MoveMessageAsync(string message_id, string folder_id, CancellationToken cancellation_token = default)
        {
            try
            {
                var user = _userRequestBuilderFactory();

                var message = await user.Messages[message_id]
                    .Move(folder_id)
                    .Request(null)
                    .PostAsync(cancellation_token)
                    .ConfigureAwait(false);

                return ClientResult.Ok(message);
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        public async Task<ClientResult<Message>> GetMessageAsync(string message_id, CancellationToken cancellation_token = default)
        {
            try
            {
                var user = _userRequestBuilderFactory();

                var message = await user.Messages[message_id]
                    .Request()
                    .WithExpandedMessageMetadata()
                    .GetAsync(cancellation_token)
                    .ConfigureAwait(false);

                return ClientResult.Ok(message);
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Fetches the message's raw MIME content. ResponseContentRead makes the HTTP layer read
        /// the whole body before the call completes. The caller receives the stream and is
        /// responsible for disposing it.
        /// </summary>
        public async Task<ClientResult<Stream>> GetMessageStreamAsync(string message_id, CancellationToken cancellation_token = default)
        {
            try
            {
                var user = _userRequestBuilderFactory();

                var message = await user.Messages[message_id]
                    .Content
                    .Request(null)
                    .GetAsync(cancellation_token, HttpCompletionOption.ResponseContentRead)
                    .ConfigureAwait(false);

                return ClientResult.Ok(message);
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Returns the non-generic Ok, because a delete has no entity to hand back.
        /// </summary>
        public async Task<ClientResult> DeleteMessageAsync(string message_id, CancellationToken cancellation_token = default)
        {
            try
            {
                var user = _userRequestBuilderFactory();

                await user.Messages[message_id].Request().DeleteAsync(cancellation_token).ConfigureAwait(false);

                return ClientResult.Ok();
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// The update body sets only IsRead, so the PATCH leaves the message's other properties as
        /// they are. The message returned by the service is passed back.
        /// </summary>
        public async Task<ClientResult<Message>> MarkMessageAsReadAsync(string message_id, CancellationToken cancellation_token = default)
        {
            try
            {
                var email_message = new Message { IsRead = true };

                var user = _userRequestBuilderFactory();

                var message = await user.Messages[message_id]
                    .Request()
                    .UpdateAsync(email_message, cancellation_token)
                    .ConfigureAwait(false);

                return ClientResult.Ok(message);
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Only email_message.Id is read from the message to address the attachment.
        /// </summary>
        public async Task<ClientResult<Attachment>> GetAttachmentAsync(Message email_message, string attachment_id, CancellationToken cancellation_token = default)
        {
            try
            {
                var user = _userRequestBuilderFactory();

                var attachment = await user.Messages[email_message.Id].Attachments[attachment_id]
                    .Request()
                    .GetAsync(cancellation_token)
                    .ConfigureAwait(false);

                return ClientResult.Ok(attachment);
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Builds the attachment request but sends it directly through the client's HttpProvider.
        /// This lets the URI point at the raw /$value content instead of the attachment's JSON. The
        /// body is copied into a MemoryStream so it stays usable after the response is disposed.
        /// This method takes no cancellation token.
        /// </summary>
        public async Task<ClientResult<Stream>> GetAttachmentMimeStreamAsync(Message email_message, string attachment_id)
        {
            try
            {
                var user = _userRequestBuilderFactory();

                using (var http_request = user.Messages[email_message.Id]
                    .Attachments[attachment_id]
                    .Request()
                    .GetHttpRequestMessage())
                {
                    // Example: a request URI ending in .../messages/{id}/attachments/{aid} becomes
                    // .../attachments/{aid}/$value.
                    http_request.RequestUri = new Uri($"{http_request.RequestUri.OriginalString}/$value");

                    _logger.LogInformation($"Fetching mime content for attachment id '{attachment_id}'");

                    using (var http_response = await user.Client.HttpProvider.SendAsync(http_request).ConfigureAwait(false))
                    {
                        _logger.LogInformation("Reading mime content from stream");

                        var response_stream = await http_response.Content.ReadAsStreamAsync().ConfigureAwait(false);

                        var stream = new MemoryStream();

                        await response_stream.CopyToAsync(stream).ConfigureAwait(false);
                        
                        // The stream is rewound after the copy left its position at the end, so
                        // the caller reads from the first byte.
                        stream.Position = 0;

                        return ClientResult.Ok<Stream>(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Returns the attachments from the page this single request returns.
        /// </summary>
        public async Task<ClientResult<List<Attachment>>> GetAttachmentsAsync(Message email_message, CancellationToken cancellation_token = default)
        {
            try
            {
                var user = _userRequestBuilderFactory();

                var attachments_request = await user.Messages[email_message.Id].Attachments
                   .Request()
                   .GetAsync(cancellation_token)
                   .ConfigureAwait(false);

                return ClientResult.Ok(attachments_request.ToList());
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// When load_signed_attachments is set and the list is non-empty, builds a new list. Each
        /// file attachment is expanded with ExpandAttachment. multipart/signed stubs without
        /// ContentBytes are fetched in full before expansion. Non-file attachments are added
        /// unchanged. Example: for a signed stub, a PDF file and an item attachment, the stub is
        /// fetched and expanded, the PDF is expanded, and the item is added as it is.
        /// </summary>
        public async Task<ClientResult<List<Attachment>>> ResolveSignedAttachmentsAsync(Message email_message, bool load_signed_attachments, IList<Attachment>? email_attachments = null, CancellationToken cancellation_token = default)
        {
            try
            {
                if (load_signed_attachments && email_attachments?.Any() == true)
                {
                    var attachments = new List<Attachment>();

                    foreach (var attachment in email_attachments)
                    {
                        if (attachment is FileAttachment file_attachment)
                        {
                            // A signed attachment listed without its bytes can't be expanded, so
                            // only that case costs an extra Graph call.
                            if (file_attachment.ContentType == "multipart/signed" && file_attachment.ContentBytes == null)
                            {
                                // as the smime signed attachment contains only a stub of the content
                                // we need to call to get the full attachment in order to retrieve the signed content
                                var attachment_response = await GetAttachmentAsync(email_message, file_attachment.Id, cancellation_token).ConfigureAwait(false);

                                // One failed fetch aborts the whole method with that failure, and
                                // the attachments resolved so far are dropped.
                                if (!attachment_response.Success) return attachment_response.AsType<List<Attachment>>();

                                attachments.AddRange((attachment_response.Value as FileAttachment).ExpandAttachment());
                            }
                            else
                            {
                                attachments.AddRange(file_attachment.ExpandAttachment());
                            }
                        }
                        else
                        {
                            // Only FileAttachment is expanded; other attachment kinds are kept as
                            // they are.
                            attachments.Add(attachment);
                        }
                    }

                    return ClientResult.Ok(attachments);
                }

                // When the flag is off or the list is empty, the input is returned as a list. A
                // null input gives Ok with a null value.
                return ClientResult.Ok(email_attachments?.ToList());
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }
    }
}
