/*
 * Wraps the NORVETRA account, indexing, page and forms service clients behind methods that return
 * ClientResult values instead of throwing. Each public method passes a delegate to ClientCall,
 * which runs it, maps cancellation to Cancel and maps any other exception to a logged Error. Every
 * call builds a new service client from the shared ConnectionOptions, each with its own
 * DefaultHttpClientHandler, and disposes it when the delegate finishes. Queue lookup turns a
 * free-form name into a queue by trying an explicit type id, a "type||queue" pair, an email-style
 * personal queue name or a shared queue type's "default" queue, and can create missing queues.
 */
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Pages;
using PriraTor.WebApps.Pages.Indexing;
using PriraTor.WebApps.SDK.Pages.Forms;
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System;
using System.Runtime.CompilerServices;

namespace PriraTor.Connectors.Norvetra.Library
{
    public class NorvetraClient
    {
        readonly ILogger _logger;
        readonly ConnectionOptions _connectionOptions;

        public NorvetraClient(ILogger logger, ConnectionOptions connection_options)
        {
            _logger = logger;
            _connectionOptions = connection_options;
        }

        DefaultHttpClientHandler CreateHttpClientHandler() => new(_logger, _connectionOptions.IgnoreSslCertificateErrors);

        AccountClient CreateAccountClient() => new(_connectionOptions.ServerUrl, _connectionOptions.ApiKey, default, default, CreateHttpClientHandler());

        IndexingClient CreateIndexingClient() => new(_connectionOptions.ServerUrl, _connectionOptions.ApiKey, default, default, CreateHttpClientHandler());

        PageClient CreatePageClient() => new(_connectionOptions.ServerUrl, _connectionOptions.ApiKey, default, default, CreateHttpClientHandler());

        FormsClient CreateFormsClient() => new(_connectionOptions.ServerUrl, _connectionOptions.ApiKey, default, default, CreateHttpClientHandler());

        /// <summary>
        /// OperationCanceledException is caught first, so cancelled or timed-out calls become
        /// Cancel without a log entry, because TaskCanceledException derives from it. An
        /// AggregateException is flattened, and its first inner exception supplies both the log
        /// entry and the message. Any other exception, such as a parse failure or a service error,
        /// becomes Error with its own message.
        /// </summary>
        async Task<ClientResult<TResult>> ClientCall<TResult>(ParamsAction<TResult> func)
        {
            try
            {
                return await func().ConfigureAwait(false); // Executes the delegate
            }
            catch (OperationCanceledException ex)
            {
                return ClientResult<TResult>.Cancel(ex.Message);
            }
            catch (AggregateException ex)
            {
                var root_exception = ex.Flatten().InnerException!;
                _logger.LogWarning(root_exception, root_exception.ToString());
                return ClientResult<TResult>.Error(root_exception.Message);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<TResult>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Applies the same mapping as the generic overload, for delegates whose ClientResult
        /// carries no value.
        /// </summary>
        async Task<ClientResult> ClientCall(ParamsAction func)
        {
            try
            {
                return await func().ConfigureAwait(false); // Executes the delegate
            }
            catch (OperationCanceledException ex)
            {
                return ClientResult.Cancel(ex.Message);
            }
            catch (AggregateException ex)
            {
                var root_exception = ex.Flatten().InnerException!;
                _logger.LogWarning(root_exception, root_exception.ToString());
                return ClientResult.Error(root_exception.Message);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Asks the account service for the current user. Only an authenticated user counts as
        /// success, so a server that is reachable but rejects the credentials still yields Error.
        /// </summary>
        public Task<ClientResult> TestConnectAsync(CancellationToken cancellation_token = default)
        => ClientCall(async () =>
        {
            User user;

            // The account client is disposed before the user is checked, so it is disposed on both
            // the success branch and the failure branch.
            using (var client = CreateAccountClient())
                user = await client.CurrentUser(cancellation_token);

            if (user.Authenticated)
            {
                _logger.LogInformation("Connection successful using " + user.Name);
                return ClientResult.Ok();
            }

            _logger.LogInformation("User credentials could not be verified.");
            return ClientResult.Error("User credentials could not be verified.");
        });

        public Task<ClientResult<IEnumerable<IndexingPage>>> GetRiaPagesAsync(CancellationToken cancellation_token = default)
        {
            return ClientCall(async () =>
            {
                using IndexingClient indexing_client = CreateIndexingClient();

                _logger.LogDebug("Getting RIA pages");
                IEnumerable<IndexingPage>? pages = await indexing_client.GetPages(cancellationToken: cancellation_token).ConfigureAwait(false);

                // A null page list from the service is reported as an empty, successful result.
                return ClientResult<IEnumerable<IndexingPage>>.Ok(pages ?? []);
            });
        }

        public Task<ClientResult<IEnumerable<IndexingPage>>> GetDfaPagesAsync(CancellationToken cancellation_token = default)
        {
            return ClientCall(() =>
            {
                using IndexingClient _ = CreateIndexingClient();

                _logger.LogDebug("Getting DFA pages");
                return Task.FromResult(ClientResult<IEnumerable<IndexingPage>>.Ok(default));
            });
        }

        public Task<ClientResult<IEnumerable<QueueType>>> GetQueueTypesAsync(string page_id, CancellationToken cancellation_token = default)
        {
            return ClientCall(async () =>
            {
                using IndexingClient indexing_client = CreateIndexingClient();

                _logger.LogDebug("Getting Queue Types");
                IEnumerable<QueueType>? queue_types = await indexing_client.GetQueueTypes(page_id, cancellationToken: cancellation_token).ConfigureAwait(false);

                return ClientResult<IEnumerable<QueueType>>.Ok(queue_types ?? []);
            });
        }

        /// <summary>
        /// queue_type_id is optional; null or empty means no type filter is applied.
        /// </summary>
        public Task<ClientResult<IEnumerable<Queue>>> GetQueuesAsync(string? queue_type_id = default, CancellationToken cancellation_token = default)
        {
            return ClientCall(async () =>
            {
                using IndexingClient indexing_client = CreateIndexingClient();

                _logger.LogDebug("Getting Queues");
                // A non-empty id must parse as a Guid. For example, "abc" makes the Guid
                // constructor throw FormatException, which ClientCall returns as Error.
                Guid? queue_type = !string.IsNullOrEmpty(queue_type_id) ? new(queue_type_id) : default;

                IEnumerable<Queue>? queues = await indexing_client.GetQueues(default, queue_type, default, cancellation_token).ConfigureAwait(false);

                return ClientResult<IEnumerable<Queue>>.Ok(queues ?? []);
            });
        }

        /// <summary>
        /// Resolves the name in a fixed order and stops at the first rule that applies: an explicit
        /// type_id, then a "type||queue" pair, then an email address as a personal queue, and
        /// finally the "default" queue of a shared queue type whose name equals name exactly. Only
        /// the first three paths can create a missing queue, and only when create_missing_queues is
        /// true.
        /// </summary>
        public Task<ClientResult<Queue>> GetOrCreateQueueByNameAsync(Guid? type_id, string page_id, string name, bool create_missing_queues, CancellationToken cancellation_token = default)
        {
            return ClientCall(async () =>
            {
                using IndexingClient indexing_client = CreateIndexingClient();

                // Queue Type and Name provided.
                if (type_id.HasValue)
                {
                    _logger.LogInformation($"Finding queue with queue type id '{type_id.Value}' and name '{name}'");
                    // With a type id, the page id is not validated, and name is used as the queue
                    // name as it stands, with no "||" splitting or email check.
                    return await GetOrCreateQueue(page_id, type_id.Value, name, indexing_client, create_missing_queues, cancellation_token).ConfigureAwait(false);
                }

                _logger.LogInformation($"Finding queue on page id '{page_id}' with name '{name}'");

                // Check optional target Page Id is valid.
                if (!string.IsNullOrEmpty(page_id))
                {
                    // The page check runs only when a page id is given, and it compares ids
                    // ignoring case. An unknown id ends the lookup with Error before any queue is
                    // queried.
                    IEnumerable<IndexingPage>? all_pages = await indexing_client.GetPages(cancellationToken: cancellation_token).ConfigureAwait(false);
                    if (!all_pages.Any(page => page.Id.Equals(page_id, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        _logger.LogWarning("Could not locate queue with name '{Name}'. The target page id '{PageId}' does not exist", name, page_id);
                        return ClientResult<Queue>.Error($"Could not locate queue with name '{name}'. The target page id '{page_id}' does not exist.");
                    }
                }

                // Queue Type Name + Queue Name combo.
                if (name.Contains("||"))
                {
                    // Split the name into Queue Type Name and Queue Name.
                    var name_parts = name.Split(["||"], StringSplitOptions.None);
                    // Exactly one "||" is allowed. "Invoices || Inbox" splits into "Invoices " and
                    // " Inbox", which trim to the type "Invoices" and the queue "Inbox", while
                    // "a||b||c" gives three parts and an Error.
                    if (name_parts.Length != 2)
                        return ClientResult<Queue>.Error("Unexpected number of results when trying to determine queue type name and queue name.");

                    var queue_type_name = name_parts[0].Trim();
                    var queue_name = name_parts[1].Trim();

                    // Find the Queue Type from the provided Type Name.
                    var queue_types = await indexing_client.GetQueueTypes(page_id, cancellationToken: cancellation_token).ConfigureAwait(false);
                    // Queue type names are matched with ordinal, case-sensitive equality, unlike
                    // queue names, which GetQueueByNameAsync compares ignoring case.
                    QueueType? type = queue_types.FirstOrDefault(q => q.Name.Equals(queue_type_name));
                    if (type == null)
                        return ClientResult<Queue>.Error("Could not locate queue type with name '" + queue_type_name + "'.");

                    // We've found the queue type, so find a queue in that queue type with the provided Queue name.
                    return await GetOrCreateQueue(page_id, type.Id, queue_name, indexing_client, create_missing_queues, cancellation_token).ConfigureAwait(false);
                }

                // Check if the Name is a Personal Queue (Valid email address).
                if (IsValidEmail(name))
                {
                    return await GetOrCreatePersonalQueueByName(page_id, name, indexing_client, create_missing_queues, cancellation_token).ConfigureAwait(false);
                }

                // Just the Queue Name provided. We'll look for the queue named 'default' only, which is the base level for most
                // queue types.        
                var shared_queue_types = await indexing_client.GetQueueTypes(page_id, "shared", cancellation_token).ConfigureAwait(false);
                // Only shared queue types are listed here, and the whole name must equal a type
                // name exactly.
                var queue_type = shared_queue_types.FirstOrDefault(q => q.Name.Equals(name));
                if (queue_type == null)
                    return ClientResult<Queue>.Error($"Could not locate shared queue type with name '{name}'.");

                // We've found the queue type, so find a queue in that queue type with the name 'default'.
                var queue = (await indexing_client.GetQueues(default, queue_type.Id, "default", cancellation_token).ConfigureAwait(false))?.FirstOrDefault();
                // The queue query filters by the type id and the name "default", and the first
                // queue returned is used. A null or empty list ends in Error, and this path never
                // creates a queue, whatever create_missing_queues says.
                if (queue == null)
                    return ClientResult<Queue>.Error($"Could not locate queue named 'default' for queue type with name '{queue_type.Name}'.");

                return ClientResult<Queue>.Ok(queue);
            });
        }

        /// <summary>
        /// The pattern needs exactly one "@" with no whitespace on either side, and at least one
        /// dot after it with text on both sides; case is ignored.
        /// </summary>
        static bool IsValidEmail(string email)
        {
            var regex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.IgnoreCase);
            return regex.IsMatch(email);
        }

        /// <summary>
        /// A queue is created only when the lookup returned NotFound and creation is allowed. Any
        /// other lookup result is returned unchanged.
        /// </summary>
        async Task<ClientResult<Queue>> GetOrCreateQueue(string page_id, Guid? type_id, string name, IndexingClient indexing_client, bool create_missing_queues, CancellationToken cancellation_token = default)
        {
            ClientResult<Queue> get_result = await GetQueueByNameAsync(page_id, type_id, name, indexing_client, cancellation_token).ConfigureAwait(false);

            if (get_result.Status == ResultStatus.NotFound && create_missing_queues)
            {
                return await CreateQueueAsync(type_id, name, indexing_client, cancellation_token).ConfigureAwait(false);
            }

            return get_result;
        }

        /// <summary>
        /// The lookup passes no type id, so a personal queue is matched by name under any queue
        /// type on the page.
        /// </summary>
        async Task<ClientResult<Queue>> GetOrCreatePersonalQueueByName(string page_id, string name, IndexingClient indexing_client, bool create_missing_queues, CancellationToken cancellation_token = default)
        {
            ClientResult<Queue> queue_result = await GetQueueByNameAsync(page_id, null, name, indexing_client, cancellation_token).ConfigureAwait(false);

            if (queue_result.Status == ResultStatus.NotFound && create_missing_queues)
            {
                var queue_types = await indexing_client.GetQueueTypes(page_id, cancellationToken: cancellation_token).ConfigureAwait(false);
                // The first queue type whose Type is "personal" is used. If none exists, the
                // NotFound result from the lookup is returned even when creation is allowed.
                QueueType? personal_type = queue_types.FirstOrDefault(x => x.Type == "personal");

                // No Personal queue types exist so we can't create a personal queue.
                if (personal_type != null)
                {
                    return await CreateQueueAsync(personal_type.Id, name, indexing_client, cancellation_token).ConfigureAwait(false);
                }
            }

            return queue_result;
        }

        async Task<ClientResult<Queue>> CreateQueueAsync(Guid? type_id, string name, IndexingClient indexing_client, CancellationToken cancellation_token = default)
        {
            // A missing type id yields Error without any request, because CreateQueue is called
            // with a concrete Guid.
            if (!type_id.HasValue)
            {
                _logger.LogInformation("No type id provided when trying to create queue.");
                return ClientResult<Queue>.Error("No type id provided when trying to create queue.");
            }

            _logger.LogInformation("Creating new queue");
            Queue queue = await indexing_client.CreateQueue(type_id.Value, name, cancellationToken: cancellation_token).ConfigureAwait(false);
            return ClientResult<Queue>.Ok(queue);
        }

        async Task<ClientResult<Queue>> GetQueueByNameAsync(string page_id, Guid? type_id, string name, IndexingClient indexing_client, CancellationToken cancellation_token = default)
        {
            // The service is asked to filter by name, and the result is filtered again here with a
            // case-insensitive comparison. The first match wins, so when names differ only in
            // case, the queue the service listed first is used.
            var queues = await indexing_client.GetQueues(page_id, type_id, name, cancellationToken: cancellation_token).ConfigureAwait(false);
            var queue = queues.FirstOrDefault(q => string.Equals(q.Name, name, StringComparison.CurrentCultureIgnoreCase));

            if (queue != null)
            {
                _logger.LogInformation("Found queue: Id={QueueId}", queue.Id);
                return ClientResult<Queue>.Ok(queue);
            }

            _logger.LogWarning("Could not locate queue with name '{Name}'.", name);
            // NotFound, rather than Error, is what lets the get-or-create helpers decide to create
            // the queue.
            return ClientResult<Queue>.NotFound("Could not locate queue with name '" + name + "'.");
        }

        /// <summary>
        /// The file is opened read-only and uploaded under its bare file name, so "C:\in\a.pdf" is
        /// sent as "a.pdf". The stream stays open until UploadFile completes, and a missing file
        /// throws an exception that ClientCall returns as Error. On success, the result carries the
        /// Guid that UploadFile returns.
        /// </summary>
        public Task<ClientResult<Guid>> UploadAsync(Target target, string file_path, IMetadataCollection metadata, IEnumerable<PriraTor.WebApps.Pages.Indexing.Note>? notes = default, CancellationToken cancellation_token = default)
        {
            return ClientCall(async () =>
            {
                using IndexingClient client = CreateIndexingClient();

                string filename = Path.GetFileName(file_path);

                {
                    using FileStream stream = new FileStream(file_path, FileMode.Open, FileAccess.Read);
                    _logger.LogInformation($"Attempting upload to PageId:{target.PageId} QueueId:{target.QueueId} StageId:{target.StageId} ItemId:{target.ItemId}");

                    return ClientResult<Guid>.Ok(await client.UploadFile(target, filename, stream, cancellation_token, metadata, default, notes).ConfigureAwait(false));
                }
            });
        }

        public Task<ClientResult<IEnumerable<MetadataDefinitionModel>>> GetUploadFieldsAsync(string page_id, CancellationToken cancellation_token = default)
          => ClientCall(async () =>
          {
              using PageClient client = CreatePageClient();

              IEnumerable<MetadataDefinitionModel>? metadata = await client.GetMetadataDefinitions(page_id, cancellation_token).ConfigureAwait(false);
              return ClientResult<IEnumerable<MetadataDefinitionModel>>.Ok(metadata ?? []);
          });

        public Task<ClientResult<SavedForm>> CreateDfaFormAsync(string pageId, IMetadataCollection? fieldValues = null, System.Guid? campaignId = null, string? notifyAddress = null, CancellationToken cancellation_token = default)
        {
            return ClientCall(async () =>
            {
                using FormsClient client = CreateFormsClient();

                return ClientResult<SavedForm>.Ok(await client.CreatedSavedForm(pageId, notifyAddress, cancellation_token, fieldValues, campaignId).ConfigureAwait(false));
            });
        }
    }
}
