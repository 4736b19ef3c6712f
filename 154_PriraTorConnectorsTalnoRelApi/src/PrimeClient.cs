/*
 * Wraps a versioned JSON REST API behind typed lookups, searches, create calls, one update and
 * attachment uploads. Every API call goes through one shared JsonHttpClient built in the field
 * initializer with a fixed Accept header and the OAuth2 handler, so disposing this class disposes
 * that client. List endpoints are read through GetPaginatedResponseAsync, which keeps invoking a
 * per-endpoint lambda that builds the query string with BuildUrlPath, yielding items lazily page
 * by page. Search methods turn a typed SortOrder into a "field|DIRECTION" string with a field
 * mapper and MapSortDirection before paging starts. Some lookups chain several calls, falling back
 * to a related query when the first finds nothing.
 */
using PriraTor.Connectors.TalnoRel.Api.Models;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.Logging;
using System.Net;
using System.Net.Mime;
using System.Runtime.CompilerServices;
using System.Text;

namespace PriraTor.Connectors.TalnoRel.Api;

/// <summary>
/// No call order is required: each public method works on its own after construction, and Dispose
/// releases the HTTP client. The primary constructor parameters are used only to initialise the two
/// fields below.
/// </summary>
public class PrimeClient(
    ILogger logger,
    Uri base_url,
    IOAuth2AuthenticationHandler authentication_handler) : IDisposable
{
    /// <summary>
    /// Fetches one page: page is null for the first request and afterwards holds the page number to
    /// ask for. sort_expression is handed through unchanged by GetPaginatedResponseAsync. Each
    /// implementation builds its own path and filter.
    /// </summary>
    private delegate Task<ResponseModel<List<TModel>>> GetResponseModelHelper<TModel>(int? page, string? sort_expression)
        where TModel : IModel;

    private readonly ILogger _logger = logger;

    /// <summary>
    /// Every request sends this Accept header, which selects the API's v2 JSON media type. Base
    /// address, logging and OAuth2 authentication are delegated to JsonHttpClient.
    /// </summary>
    private readonly JsonHttpClient _client = new(
        base_url,
        logger,
        authentication_handler,
        new Dictionary<string, string> { { "Accept", "application/vnd.api.v2+json" } });

    /// <summary>
    /// Appends a query string to a relative path. Only values are percent-encoded, not keys, and
    /// only when escape_uri_data is true. Example: path "jobs" with page=2, q="a b" and order=null
    /// gives "jobs?page=2&amp;q=a%20b".
    /// </summary>
    private static string BuildUrlPath(
        string path,
        IEnumerable<KeyValuePair<string, object>>? query_params,
        bool include_empty_values = false,
        bool escape_uri_data = true)
    {
        // Entries whose value is null or renders as an empty string are dropped unless
        // include_empty_values is set. This is how a null page or order is left out of the
        // request.
        var values = query_params?.Where(kvp => include_empty_values || !string.IsNullOrEmpty(kvp.Value?.ToString()))
                                     .ToArray();

        // A null query_params, or every entry filtered out, returns the path unchanged with no
        // '?'.
        if (values != null && values.Any())
        {
            var string_values = values.Select(kvp =>
                kvp.Key + "=" + (escape_uri_data ? Uri.EscapeDataString(kvp.Value.ToString()!) : kvp.Value.ToString()));

            path = path + "?" + string.Join("&", string_values);
        }

        return path;
    }

    /// <summary>
    /// Searches are using the Prime core Search screens, not Job List which has access to a lot more fields.
    /// </summary>
    public IAsyncEnumerable<Job> GetJobByName(string job_name, CancellationToken cancellation_token = default) =>
        GetPaginatedResponseAsync<Job>(
            (page, order) =>
            {
                // The job number sits inside an eq filter between double quotes. No sort
                // expression is passed, so order stays null and is never sent; the first request
                // carries only q.
                var query_params = new Dictionary<string, object?>
                {
                    { "page", page }, { "q", $"jobNumber.eq(\"{job_name}\")" }, { "order", order }
                };

                return _client.GetAsync<ResponseModel<List<Job>>>(BuildUrlPath("jobs", query_params), cancellation_token);
            });

    /// <summary>
    /// An empty or null ID throws before any request is made. Otherwise the job comes from the
    /// response's Data.
    /// </summary>
    public async Task<Job?> GetJobById(string job_id, CancellationToken cancellation_token = default)
    {
        if (string.IsNullOrEmpty(job_id))
            throw new ArgumentNullException("Job ID cannot be null or empty " + job_id);

        var result = await _client.GetAsync<ResponseModel<Job>>($"jobs/{job_id}", cancellation_token)
                                  .ConfigureAwait(false);

        return result.Data;
    }

    /// <summary>
    /// Streams every item across all pages. The first request has no page number. After each
    /// response, the page number reported in its pagination metadata plus one is requested next.
    /// The total is taken only from the first response. The loop stops once the summed per-page
    /// counts reach that total, or after a single page if no total was reported, because comparing
    /// with a null int? is false.
    /// </summary>
    private async IAsyncEnumerable<TModel> GetPaginatedResponseAsync<TModel>(
        GetResponseModelHelper<TModel> response_model_helper,
        string? sort_expression = null) where TModel : IModel
    {
        // Null means no page parameter at all, since BuildUrlPath drops null values.
        int? current_page = null; 
        int? total_results = null;

        var total_returned = 0;
        // Example: a total of 45 with 20 items per page gives running counts of 20, 40 and 45.
        // Pages 2 and 3 are requested, and the loop ends after the third.
        do
        {
            var results = await response_model_helper(current_page, sort_expression)
                .ConfigureAwait(false);

            current_page = results.Meta?.Pagination?.CurrentPage;
            total_results ??= results.Meta?.Pagination?.Total;
            total_returned += results.Meta?.Pagination?.Count ?? 0;

            // Items are yielded before the next page is requested, so a consumer that stops early
            // never triggers further requests.
            foreach (var result in results.Data)
            {
                yield return result;
            }

            // increment page if we are fetching the next page
            if (current_page.HasValue)
            {
                current_page += 1;
            }
        } while (total_returned < total_results);
    }
    
    /// <summary>
    /// https://v2-docs.primeerp.com.au/v1.0/reference/jobs/list-jobs
    /// Sort by -  note JobList view has more sorting fields
    /// 'jobDate':'Job Date',
    /// 
    /// Fields ending in _ are nested
    /// </summary>
    public IAsyncEnumerable<Job> SearchJobs(
        string query,
        SortOrder<JobFields>? sort_order = null,
        CancellationToken cancellation_token = default)
    {
        // A null order is dropped by BuildUrlPath, leaving the sort to the API's default.
        string? order = null;

        if (sort_order is not null)
        {
            // The mapper translates the typed field enum into the API's field name.
            // MapSortDirection throws for a direction other than ascending or descending, before
            // any request is made.
            var sort_field_mapper = new JobSearchApiFieldsMapper();
            var prime_sort_field = sort_field_mapper.Map(sort_order.SortField);
            var prime_sort_direction = MapSortDirection(sort_order.SortDirection);

            // Example: if the mapper returns "jobDate" and the direction is Descending, order
            // becomes "jobDate|DESC".
            order = prime_sort_field + "|" + prime_sort_direction;
        }

        // The sort string is passed as sort_expression and comes back into the lambda as its order
        // parameter, so it is sent unchanged with every page. The query text is sent as q without
        // further quoting.
        return GetPaginatedResponseAsync<Job>(
            (page, order) =>
            {
                // Use Core Search query parameter to fetch the results
                var query_params = new Dictionary<string, object?>
                                   {
                                       { "page", page }, { "q", query }, { "order", order }
                                   };
            
                return _client.GetAsync<ResponseModel<List<Job>>>(BuildUrlPath("jobs", query_params), cancellation_token);
            },
            order);
    }

    public IAsyncEnumerable<ArInvoice> GetArInvoiceByNumber(string invoice_number, CancellationToken cancellation_token = default) =>
        GetPaginatedResponseAsync<ArInvoice>(
            (page, order) =>
            {
                // Uses the same double-quoted eq filter shape as the job-number lookup, on the
                // invoice number. Every match is streamed.
                var query_params = new Dictionary<string, object?>
                                   {
                                       { "page", page }, { "q", $"invoiceNumber.eq(\"{invoice_number}\")" }, { "order", order }
                                   };

                return _client.GetAsync<ResponseModel<List<ArInvoice>>>(BuildUrlPath("accounts-receivable-invoices", query_params), cancellation_token);
            });

    public async Task<
            ArInvoice?> GetArInvoiceById(string ar_invoice_id,
                                          CancellationToken cancellation_token = default)
    {
        // Empty or null IDs throw before a request. The invoice is read from the response's Data.
        if (string.IsNullOrEmpty(ar_invoice_id))
            throw new ArgumentNullException("AR Invoice ID cannot be null or empty " + ar_invoice_id);

        var result =
            await _client
                .GetAsync<
                    ResponseModel<ArInvoice>>($"accounts-receivable-invoices/{ar_invoice_id}",
                                              cancellation_token)
                .ConfigureAwait(false);

        return result.Data;
    }
    
    public IAsyncEnumerable<ArInvoice> SearchArInvoices(
        string query,
        SortOrder<ArInvoiceFields>? sort_order = null,
        CancellationToken cancellation_token = default)
    {
        // Follows the same sort and paging flow as SearchJobs, using the accounts-receivable field
        // mapper and endpoint.
        string? order = null;

        if (sort_order is not null)
        {
            var sort_field_mapper = new ArInvoiceSearchApiFieldsMapper();
            var prime_sort_field = sort_field_mapper.Map(sort_order.SortField);
            var prime_sort_direction = MapSortDirection(sort_order.SortDirection);

            order = prime_sort_field + "|" + prime_sort_direction;
        }

        return GetPaginatedResponseAsync<ArInvoice>(
            (page, order) =>
            {
                // Use Core Search query parameter to fetch the results
                var query_params = new Dictionary<string, object?>
                {
                    { "page", page }, { "q", query }, { "order", order }
                };
            
                return _client.GetAsync<ResponseModel<List<ArInvoice>>>(BuildUrlPath("accounts-receivable-invoices", query_params), cancellation_token);
            },
            order);
    }

    /// <summary>
    /// Single work order by ID; an empty or null ID throws before any request.
    /// </summary>
    public async Task<WorkOrder?> GetWorkOrderById(string work_order_id, CancellationToken cancellation_token = default)
    {
        if (string.IsNullOrEmpty(work_order_id))
            throw new ArgumentNullException("Work Order ID cannot be null or empty " + work_order_id);

        var result = await _client.GetAsync<ResponseModel<WorkOrder>>($"work-orders/{work_order_id}", cancellation_token)
                                  .ConfigureAwait(false);

        return result.Data;
    }

    /// <summary>
    /// Note: this makes multiple calls to do a relational search
    /// WorkOrder -> Job -> WorkOrder
    /// </summary>
    public async IAsyncEnumerable<WorkOrder> GetWorkOrderByLabel(
        string work_order_name,
        [EnumeratorCancellation] CancellationToken cancellation_token = default)
    {
        // All label matches are read into a list first, because their count decides whether the
        // job-based fallback runs. The token, which can also arrive through WithCancellation
        // thanks to [EnumeratorCancellation], is passed to every nested request.
        var work_orders = await GetPaginatedResponseAsync<WorkOrder>(
                (page, order) =>
                {
                    var query_params = new Dictionary<string, object?>
                    {
                        { "page", page }, { "q", $"label.eq(\"{work_order_name}\")" }, { "order", order }
                    };

                    return _client.GetAsync<ResponseModel<List<WorkOrder>>>(BuildUrlPath("work-orders", query_params), cancellation_token);
                })
            .ToListAsync(cancellation_token)
            .ConfigureAwait(false);

        // Example: if no work order is labelled "J100" but a job numbered "J100" exists, that
        // job's work orders are returned instead. If no job matches either, the stream ends empty.
        if (work_orders.Count == 0)
        {
            // Fall back to the work orders of the job with the same name
            var jobs = await GetJobByName(work_order_name, cancellation_token)
                .ToListAsync(cancellation_token)
                .ConfigureAwait(false);

            if (!jobs.Any())
                yield break;

            // Only the first matching job is used, even when several jobs share the name.
            var job_id = jobs.First().Id;

            work_orders = await GetWorkOrderByJobId(job_id, cancellation_token)
                .ToListAsync(cancellation_token)
                .ConfigureAwait(false);
        }

        // Results are yielded only after every request has completed.
        foreach (var work_order in work_orders)
        {
            yield return work_order;
        }
    }

    /// <summary>
    /// https://v2-docs.primeerp.com.au/v1.0/reference/work-orders/search-work-order-object
    /// </summary>
    public IAsyncEnumerable<WorkOrder> SearchWorkOrders(
        string query,
        SortOrder<WorkOrderFields>? sort_order = null,
        CancellationToken cancellation_token = default)
    {
        // Follows the same sort and paging flow as SearchJobs, using the work-order field mapper
        // and endpoint.
        string? order = null;

        if (sort_order is not null)
        {
            var sort_field_mapper = new WorkOrderSearchApiFieldsMapper();
            var prime_sort_field = sort_field_mapper.Map(sort_order.SortField);
            var prime_sort_direction = MapSortDirection(sort_order.SortDirection);

            order = prime_sort_field + "|" + prime_sort_direction;
        }

        return GetPaginatedResponseAsync<WorkOrder>(
            (page, order) =>
            {
                // Use Core Search query parameter to fetch the results
                var query_params = new Dictionary<string, object?>
                                   {
                                       { "page", page }, { "q", query }, { "order", order }
                                   };
            
                return _client.GetAsync<ResponseModel<List<WorkOrder>>>(BuildUrlPath("work-orders", query_params), cancellation_token);
            },
            order);
    }

    /// <summary>
    /// Filters work orders by job ID, with the field and value in single quotes. Only
    /// GetWorkOrderByLabel calls it.
    /// </summary>
    private IAsyncEnumerable<WorkOrder> GetWorkOrderByJobId(string job_id, CancellationToken cancellation_token) =>
        GetPaginatedResponseAsync<WorkOrder>(
            (page, order) =>
            {
                var query_params = new Dictionary<string, object?>
                {
                    { "page", page }, { "q", $"'jobId'.eq('{job_id}')" }, { "order", order }
                };

                return _client.GetAsync<ResponseModel<List<WorkOrder>>>(BuildUrlPath("work-orders", query_params), cancellation_token);
            });
    
    /// <summary>
    /// Tries the value as a contact ID first. Only a 404 ApiException switches to an ABN search,
    /// whose first match, or null, is returned. Any other API error, and the ArgumentNullException
    /// raised for an empty value, reach the caller.
    /// </summary>
    public async Task<Contact?> GetContactByIdOrAbn(string contact_id, CancellationToken cancellation_token = default)
    {
        Contact? contact;
        
        try
        {
            contact = await GetContactById(contact_id, cancellation_token).ConfigureAwait(false);
        }
        catch (ApiException e) when (e.StatusCode == HttpStatusCode.NotFound)
        {
            _logger.LogInformation("GetContact: Failed, trying with ABN");
            
            contact = await GetContactByAbn(contact_id, cancellation_token)
                .FirstOrDefaultAsync(cancellation_token).ConfigureAwait(false);
        }

        return contact;
    }
    
    /// <summary>
    /// Empty or null IDs throw before a request. The contact is read from the response's Data.
    /// </summary>
    public async Task<Contact?> GetContactById(string contact_id, CancellationToken cancellation_token = default)
    {
        if (string.IsNullOrEmpty(contact_id))
            throw new ArgumentNullException("Contact ID cannot be null or empty " + contact_id);

        var result = await _client.GetAsync<ResponseModel<Contact>>($"contacts/{contact_id}", cancellation_token)
                                  .ConfigureAwait(false);

        return result.Data;
    }

    /// <summary>
    /// https://v2-docs.primeerp.com.au/v1.0/reference/contacts/search-contact-object
    /// </summary>
    public IAsyncEnumerable<Contact> SearchContacts(
        string query,
        SortOrder<ContactFields>? sort_order = null,
        CancellationToken cancellation_token = default)
    {
        // Follows the same sort and paging flow as SearchJobs, using the contact field mapper and
        // endpoint.
        string? order = null;

        if (sort_order is not null)
        {
            var sort_field_mapper = new ContactSearchApiFieldsMapper();
            var prime_sort_field = sort_field_mapper.Map(sort_order.SortField);
            var prime_sort_direction = MapSortDirection(sort_order.SortDirection);

            order = prime_sort_field + "|" + prime_sort_direction;
        }

        return GetPaginatedResponseAsync<Contact>(
            (page, order) =>
            {
                // Use Core Search query parameter to fetch the results
                var query_params = new Dictionary<string, object?>
                                   {
                                       { "page", page }, { "q", query }, { "order", order }
                                   };
            
                return _client.GetAsync<ResponseModel<List<Contact>>>(BuildUrlPath("contacts", query_params), cancellation_token);
            },
            order);
    }
    
    public IAsyncEnumerable<User> SearchUsers(
        string query,
        SortOrder<UserFields>? sort_order = null,
        CancellationToken cancellation_token = default)
    {
        // Follows the same sort and paging flow as SearchJobs, using the user field mapper and
        // endpoint.
        string? order = null;

        if (sort_order is not null)
        {
            var sort_field_mapper = new UserSearchApiFieldsMapper();
            var prime_sort_field = sort_field_mapper.Map(sort_order.SortField);
            var prime_sort_direction = MapSortDirection(sort_order.SortDirection);

            order = prime_sort_field + "|" + prime_sort_direction;
        }

        return GetPaginatedResponseAsync<User>(
            (page, order) =>
            {
                // Use Core Search query parameter to fetch the results
                var query_params = new Dictionary<string, object?>
                {
                    { "page", page }, { "q", query }, { "order", order }
                };
            
                return _client.GetAsync<ResponseModel<List<User>>>(BuildUrlPath("users", query_params), cancellation_token);
            },
            order);
    }
    
    /// <summary>
    /// Empty or null IDs throw before a request. The user is read from the response's Data.
    /// </summary>
    public async Task<User?> GetUserById(string user_id, CancellationToken cancellation_token = default)
    {
        if (string.IsNullOrEmpty(user_id))
            throw new ArgumentNullException("User ID cannot be null or empty " + user_id);

        var result = await _client.GetAsync<ResponseModel<User>>($"users/{user_id}", cancellation_token)
                                  .ConfigureAwait(false);

        return result.Data;
    }

    /// <summary>
    /// Places the ABN in single quotes inside the q filter. Only GetContactByIdOrAbn calls it.
    /// </summary>
    private IAsyncEnumerable<Contact> GetContactByAbn(string contact_abn, CancellationToken cancellation_token) =>
        GetPaginatedResponseAsync<Contact>(
            (page, order) =>
            {
                var query_params = new Dictionary<string, object?>
                {
                    { "page", page }, { "q", $"'abn'.eq('{contact_abn}')" }, { "order", order }
                };

                return _client.GetAsync<ResponseModel<List<Contact>>>(BuildUrlPath("contacts", query_params), cancellation_token);
            });

    /// <summary>
    /// Lists every attachment type with no filter or sort. The lambda ignores its sort argument,
    /// and only page is sent.
    /// </summary>
    public IAsyncEnumerable<AttachmentType> GetAttachmentTypes(CancellationToken cancellation_token = default) =>
        GetPaginatedResponseAsync<AttachmentType>(
            (page, _) =>
            {
                var query_params = new Dictionary<string, object?>
                {
                    { "page", page }
                };

                return _client.GetAsync<ResponseModel<List<AttachmentType>>>(BuildUrlPath("attachment-types", query_params), cancellation_token);
            });

    /// <summary>
    /// Creates a JobExpenseInvoice in Prime for provided invoice values
    /// </summary>
    public async Task CreateJobExpenseInvoice(CreateJobExpenseInvoice model, CancellationToken cancellation_token = default)
    {
        // The model is wrapped in a CreateRequest envelope under Attributes. The client serializes
        // it and the request is posted raw, so the full HttpResponseMessage, including headers, is
        // available here.
        var row = new CreateRequest<CreateJobExpenseInvoice> { Attributes = model };

        var content = _client.FormatJsonRequest(row);
        var response = await _client.PostRawAsync("job-expense-invoices", content, cancellation_token).ConfigureAwait(false);
        
        // Creation is successful only if the location header for the invoice created is present
        if (response.Headers.Location is null && !response.IsSuccessStatusCode)
        {
            // Error occurred
            var error_string = JsonHttpClient.DeserialiseErrorResponse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            // An exception is thrown only when the response has neither a Location header nor a
            // success status. Its message is the parsed error body, or a fixed text when parsing
            // yields null. Nothing is returned on success.
            throw new ApiException(response.StatusCode, response.ReasonPhrase, error_string ?? "Job Expense Invoice creation failed");
        }
    }

    /// <summary>
    /// Creates an Accounts Payable Invoice in Prime for provided invoice values
    /// </summary>
    public async Task CreateAccountsPayableInvoice(CreateAccountsPayableInvoice invoice, CancellationToken cancellation_token = default)
    {
        // Uses the same envelope, raw post and error handling as CreateJobExpenseInvoice, against
        // the accounts-payable endpoint.
        var row = new CreateRequest<CreateAccountsPayableInvoice> { Attributes = invoice };

        var content = _client.FormatJsonRequest(row);
        var response = await _client.PostRawAsync("accounts-payable-invoices", content, cancellation_token).ConfigureAwait(false);
        
        // Creation is successful only if the location header for the invoice created is present
        if (response.Headers.Location is null && !response.IsSuccessStatusCode)
        {
            // Error occurred
            var error_string = JsonHttpClient.DeserialiseErrorResponse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            throw new ApiException(response.StatusCode, response.ReasonPhrase, error_string ?? "Accounts Payable creation failed");
        }
    }

    public async Task<WorkOrder?> UpdateWorkOrder(
        string work_order_id,
        UpdateWorkOrder work_order_attributes, 
        CancellationToken cancellation_token = default)
    {
        if (string.IsNullOrEmpty(work_order_id))
            throw new ArgumentNullException("Work Order ID cannot be null or empty " + work_order_id);

        // The attributes go inside an UpdateRequest envelope sent by PUT to the work order's path.
        // The updated work order is read from the response's Data.
        var work_order = await _client
            .PutAsync<UpdateRequest, ResponseModel<WorkOrder>>(
                $"work-orders/{work_order_id}",
                new UpdateRequest(work_order_attributes),
                cancellation_token)
            .ConfigureAwait(false);

        return work_order.Data;
    }

    /// <summary>
    /// Resolves the attachment type by exact, case-sensitive label and reads the whole file into
    /// memory. It uploads the file as base64 linked to the given job, then compares the server's
    /// reported size with the local byte count. Returns the new attachment's ID, and throws when
    /// the label is unknown or the sizes differ.
    /// </summary>
    public async Task<string> UploadAttachment(string document_path, string description, string job_id, string attachment_type_name, CancellationToken cancellation_token = default)
    {
        AttachmentType? type = null;

        // Breaking out at the first match ends the enumeration, so later pages of attachment types
        // are not requested.
        await foreach (var attachment_type in GetAttachmentTypes(cancellation_token).ConfigureAwait(false))
        {
            if (attachment_type.Attributes.Label == attachment_type_name)
            {
                type = attachment_type;
                break;
            }
        }

        if (type == null)
        {
            throw new Exception("Attachment type not found");
        }

        _logger.LogInformation("Reading document content from file {Path}",  document_path);
        // The file is held in memory twice, once as bytes and again as a base64 string about four
        // thirds as long. For example, 3,000,000 bytes become 4,000,000 characters.
        var file_content = File.ReadAllBytes(document_path);

        _logger.LogInformation("Encoding binary to base64 string. OriginalLength={Length}", file_content.Length);
        var file = Convert.ToBase64String(file_content);

        // Status and object type are fixed, so the attachment is published against the Job given
        // by job_id. It is named after the file's name without its directory.
        var body = new CreateRequest<CreateAttachment>
        {
            Attributes = new CreateAttachment
            {
                AttachmentStatus = "Published",
                AttachmentTypeId = type.Id,
                Description = description,
                File = file,
                FileName = Path.GetFileName(document_path),
                ObjectId = job_id,
                ObjectType = "Job"
            }
        };

        var uploaded_attachment = await _client.PostAsync<CreateRequest<CreateAttachment>, ResponseModel<CreateAttachmentResult>>(
            "attachments", 
            body,
            cancellation_token)
            .ConfigureAwait(false);
        
        _logger.LogInformation($"Upload attachment completed. Id={uploaded_attachment.Data.Id}, Size={uploaded_attachment.Data.Attributes.Size}");        
        // Size is compared with the raw byte length, not the base64 length, so a 3,000,000-byte
        // file must be reported as 3,000,000.
        if (uploaded_attachment.Data.Attributes.Size != file_content.Length)
        {
            _logger.LogWarning("Attachment size does not match original. NewSize={NewSize}, OriginalSize={OriginalSize}", uploaded_attachment.Data.Attributes.Size, file_content.Length);
            throw new Exception($"Attachment size {uploaded_attachment.Data.Attributes.Size} does not match original file length of {file_content.Length} bytes. This uploaded document might have been truncated.");
        }

        return uploaded_attachment.Data.Id;
    }

    /// <summary>
    /// Map PriraTor sort direction to the Prime API Sort direction
    /// </summary>
    /// <summary>
    /// Missing from the shipped part: the upload of a document handed as a stream (the web-app upload, 142). The
    /// content is stored under its own file name and uploaded as a file is.
    /// </summary>
    public async Task<string> UploadAttachment(string file_name, Stream content, string description, string job_id, string attachment_type_name,
        CancellationToken cancellation_token = default)
    {
        // A fresh, uniquely named temporary folder keeps concurrent uploads of files with the same
        // name apart.
        var folder = Directory.CreateTempSubdirectory("prime-upload").FullName;
        try
        {
            // Path.GetFileName strips any directory parts from the supplied name. The file is
            // therefore created inside the temporary folder, and the uploaded FileName is just
            // that name.
            var path = Path.Combine(folder, Path.GetFileName(file_name));
            // The using block closes the file before the upload starts, so its bytes are flushed
            // and the file can be reopened for reading.
            await using (var file = File.Create(path))
            {
                // Copies from the stream's current position to its end.
                await content.CopyToAsync(file, cancellation_token).ConfigureAwait(false);
            }
            // Awaiting inside try keeps the folder in place until the upload has finished.
            return await UploadAttachment(path, description, job_id, attachment_type_name, cancellation_token).ConfigureAwait(false);
        }
        finally
        {
            // The recursive delete removes the copied file as well, whether the upload succeeded
            // or threw.
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Only ascending and descending map. Any other value throws while the sort string is being
    /// built, before paging starts.
    /// </summary>
    private static string MapSortDirection(SortDirection sort_direction) => sort_direction switch
                                                                            {
                                                                                SortDirection.Ascending => "ASC",
                                                                                SortDirection.Descending => "DESC",
                                                                                _ => throw new Exception("Unknown sort direction")
                                                                            };

    /// <summary>
    /// Disposes the JsonHttpClient that every request of this instance goes through.
    /// </summary>
    public void Dispose()
    {
        _client?.Dispose();
    }
}
