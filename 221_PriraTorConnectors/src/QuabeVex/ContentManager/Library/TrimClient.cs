/*
 * Wraps a JSON HTTP client to call a record service's REST endpoints. It covers a version check,
 * record and revision lookup and search, record type, field definition and location queries,
 * record creation, file uploads, content downloads and revision deletion. Most methods build a
 * relative path and query string with PathAndQueryBuilder, log it, and make a single typed GET or
 * POST on the shared client. The two download methods instead send a request object, read the raw
 * HttpResponseMessage, and copy its body into a caller's stream through a buffer of at most 5 MB.
 * The only state is the logger and client passed to the constructor, and Dispose disposes that
 * client, so no call may follow Dispose.
 */
using System.Diagnostics;
using System.Net.Http;
using PriraTor.Connectors.Shared.Http;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;
using ServiceStack;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Library
{
    /// <summary>
    /// Ownership of the client passes to this class, because Dispose disposes it; the caller must
    /// not dispose it separately or use it after this object is disposed.
    /// </summary>
    internal sealed class TrimClient : IDisposable
    {
        /// <summary>
        /// Upper limit for the download copy buffer (5 * 1024 * 1024 = 5,242,880 bytes); a smaller
        /// buffer is allocated when the response declares a shorter Content-Length.
        /// </summary>
        private const int DOWNLOAD_BUFFER_SIZE = 5 * 1024 * 1024; // 5MB

        private readonly ILogger            _logger;
        private readonly JsonHttpClient     _client;
        
        /// <summary>
        /// Both arguments are required; a null logger or client throws ArgumentNullException before
        /// any field is set.
        /// </summary>
        public TrimClient(ILogger context, JsonHttpClient trim_client)
        {
            _logger = context ?? throw new ArgumentNullException(nameof(context));
            _client = trim_client ?? throw new ArgumentNullException(nameof(trim_client));
        }

        public async Task<VersionResponse> GetVersionAsync(CancellationToken cancellation_token = default)
        {
            _logger.LogInformation("Executing GET /Version");
            
            return await _client
                .GetAsync<VersionResponse>("/Version", cancellation_token)
                .ConfigureAwait(false)
            ;
        }

        /// <summary>
        /// Enum.GetName returns null for a value with no named member, such as one cast from an
        /// arbitrary integer; the ?? turns it into an empty string, which the Where then drops, so
        /// such values disappear rather than failing. A null input gives an empty array, not null.
        /// </summary>
        public static IEnumerable<string> ConvertPropertyIdsToNames(IEnumerable<PropertyIds>? properties)
        {
            return properties == null ?
                Array.Empty<string>() :
                properties
                    .Select(p => Enum.GetName(p) ?? string.Empty)
                    .Where(x => !string.IsNullOrEmpty(x))
                    .ToArray()
            ;
        }

        /// <summary>
        /// The GET Record method is used to request a specific record, using the UniqueID of the record.
        /// The unique ID is the database ID of the record. When the properties query parameter is not specified, only the unique id of the record is returned.
        /// </summary>
        /// <param name="uri">The unique ID of the record.</param>
        /// <param name="options">The options used to retrieve the record.</param>
        /// <param name="cancellation_token">The cancellation token.</param>
        /// <returns>The record result.</returns>
        public async Task<RecordsResponse> GetRecordByUriAsync(long uri, GetRecordOptions options, CancellationToken cancellation_token = default)
        {
            // The uri becomes a path segment, so a uri of 42 requests /Record/42 followed by any
            // query parameters added below; options must not be null, since its members are read
            // without a check.
            PathAndQueryBuilder url_builder = new("/Record");
            
            url_builder.AppendSegment(uri);
            
            // Properties takes precedence: when both Properties and PropertiesAsStrings are set,
            // only Properties is sent, and the string list is ignored.
            if (options.Properties != null)
            {
                url_builder.AppendMultiValueParameter(@"properties", options.Properties, ',', false);
            }
            else if (options.PropertiesAsStrings != null)
            {
                url_builder.AppendMultiValueParameter(@"properties", options.PropertiesAsStrings, ',', false);
            }
            
            if (options.PropertySets != null)
                url_builder.AppendParameter("propertySets", options.PropertySets);
            
            // An empty PropertyValue is treated the same as null and leaves the parameter out.
            if (!string.IsNullOrEmpty(options.PropertyValue))
            {
                url_builder.AppendParameter(@"propertyValue", options.PropertyValue);
            }
            
            // The versionless parameter is only ever sent as true; a false option adds nothing to
            // the query.
            if (options.Versionless)
                url_builder.AppendParameter("versionless", "true");

            // Versionless and RevisionNumber are applied only by this method; the lookup by number
            // and the revision search ignore both options.
            if (options.RevisionNumber.HasValue)
                url_builder.AppendParameter("revisionNumber", options.RevisionNumber.Value);

            var algo_path = url_builder.Build();

            _logger.LogInformation("Executing record fetch: " + algo_path);

            var results = await _client.GetAsync<RecordsResponse>(algo_path, cancellation_token).ConfigureAwait(false);

            _logger.LogInformation("Found record");

            return results;
        }

        /// <summary>
        /// Retrieve an existing record, based on the value of the Number field..
        /// </summary>
        /// <param name="record_number">The record number.</param>
        /// <param name="options">The options used to retrieve the record.</param>
        /// <param name="cancellation_token">The cancellation token.</param>
        /// <returns>The record response.</returns>
        /// <exception cref="ArgumentException">Thrown if the record number is null, empty or white space.</exception>
        public async Task<RecordsResponse> GetRecordByNumberAsync(string record_number, GetRecordOptions options, CancellationToken cancellation_token = default)
        {
            // A null number throws ArgumentNullException, and an empty or all-whitespace number
            // throws ArgumentException, before any request is built.
            ArgumentException.ThrowIfNullOrWhiteSpace(record_number);
            
            // Rather than being placed in the path, the record number goes into a text query on
            // the number property, sent as q, so the service treats the lookup as a search and
            // returns a result list.
            var query = new TextQueryBuilder()
                .AndPropertyEqualTo("number", record_number)
                .Build()
            ;
            
            PathAndQueryBuilder url_builder = new("/Record");
            
            url_builder.AppendParameter("q", query);
            
            if (options.Properties != null)
            {
                url_builder.AppendMultiValueParameter(@"properties", options.Properties, ',', false);
            }
            else if (options.PropertiesAsStrings != null)
            {
                url_builder.AppendMultiValueParameter(@"properties", options.PropertiesAsStrings, ',', false);
            }
            
            if (options.PropertySets != null)
                url_builder.AppendParameter("propertySets", options.PropertySets);
            
            if (!string.IsNullOrEmpty(options.PropertyValue))
            {
                url_builder.AppendParameter(@"propertyValue", options.PropertyValue);
            }

            var algo_url = url_builder.Build();
            
            _logger.LogInformation("Executing record fetch: " + algo_url);

            var results = await _client.GetAsync<RecordsResponse>(algo_url, cancellation_token).ConfigureAwait(false);

            _logger.LogInformation("Found record");

            return results;
        }

        /// <summary>
        /// Create a new object.
        /// </summary>
        /// <param name="record">The record to create.</param>
        /// <param name="cancellation_token">The cancellation token.</param>
        /// <returns>The creant request results.</returns>
        public async Task<RecordsResponse> PostRecordAsync(Record @record, CancellationToken cancellation_token = default)
        {
            // The record object is passed to the client as the POST body; the method adds no
            // validation of its own.
            const string path = "/Record";

            _logger.LogInformation($"Posting record: {path}");

            var result = await _client.PostAsync<RecordsResponse>(path, record, cancellation_token).ConfigureAwait(false);

            _logger.LogInformation("Post completed");

            return result;
        }

        /// <summary>
        /// Create a new file object.
        /// </summary>
        /// <param name="file_content">The stream to upload.</param>
        /// <param name="file_name">The file name.</param>
        /// <param name="cancellation_token">The cancellation token.</param>
        /// <returns>The created file data.</returns>
        public async Task<UploadFileResponse> PostFileAsync(Stream file_content, string file_name, CancellationToken cancellation_token = default)
        {
            // The empty UploadFile request serves two purposes: the client resolves the POST route
            // from its type, and the same object is then sent alongside the file. The stream goes
            // under the form field name Files, whereas UploadFile posts to /UploadFile under the
            // field name file with an explicit MIME type.
            var file_upload = new UploadFile();

            var path = _client.ResolveTypedUrl(@"POST", file_upload);

            _logger.LogInformation($"Posting file: {path}");
            
           var result = await _client
                .PostFileWithRequestAsync<UploadFileResponse>(path, file_content, file_name, file_upload, @"Files", token: cancellation_token)
                .ConfigureAwait(false)
            ;

            _logger.LogInformation("Post completed");

            return result;
        }

        /// <summary>
        /// Fetches all available record types.
        /// </summary>
        /// <param name="cancellation_token">The cancellation token.</param>
        /// <returns>A task with the request response.</returns>
        public async Task<RecordTypesResponse> GetRecordTypesAsync(CancellationToken cancellation_token = default)
        {
            // Both query parameters are fixed, so every call sends an identical request that
            // matches all record types, and no paging parameters are added.
            PathAndQueryBuilder url_builder = new("/RecordType");
            
            url_builder.AppendParameter("q", "*");
            url_builder.AppendParameter("propertySets", "Detailed");

            var url = url_builder.Build();
            
            _logger.LogInformation("Fetching record types: " + url);
            
            return await _client
                // need to set the property sets to DETAILED to return all of the field definition data we need
                .GetAsync<RecordTypesResponse>(
                    url,
                    cancellation_token
                )
                .ConfigureAwait(false)
            ;
        }

        /// <summary>
        /// The record type's uri or name is joined as-is into the query text, so passing Document
        /// gives q=forRecords=Document. The properties parameter is sent only for a non-null,
        /// non-empty list. Start and pageSize are sent only when pagination options are given,
        /// which lets the extension method request successive pages.
        /// </summary>
        public async Task<FieldDefinitionsResponse> GetFieldDefinitionsForRecordTypeAsync(string uri_or_name, IList<string>? include_properties = null, PaginationOptions? pagination_options = null, CancellationToken cancellation_token = default)
        {
            PathAndQueryBuilder url_builder = new("/FieldDefinition");
            
            url_builder.AppendParameter("q", "forRecords=" + uri_or_name);
            url_builder.AppendParameter("propertySets", "Detailed");
            
            if (include_properties != null && include_properties.Any())
            {
                url_builder.AppendMultiValueParameter("properties", include_properties, ',', false);
            }

            if (pagination_options != null)
            {
                url_builder.AppendParameter("start", pagination_options.Start);
                url_builder.AppendParameter("pageSize", pagination_options.PageSize);
            }
            
            var url = url_builder.Build();
            
            // Fetch all field definitions for this record type
            _logger.LogInformation("Fetching field definitions for record type: " + url);
            
            return await _client
                .GetAsync<FieldDefinitionsResponse>(
                    url, 
                    cancellation_token
                )
                .ConfigureAwait(false);
        }

        public async Task<UploadFileResponse> UploadFile(Stream stream, string file_name, string mime_type, CancellationToken cancellation_token = default)
        {
            // Reading stream.Length for the log means the stream must support Length; a stream
            // that cannot report its length throws NotSupportedException here, before anything is
            // sent.
            _logger.LogInformation($"Posting file: FileName='{file_name}' Length={stream.Length} MimeType='{mime_type}'");

            var response = await _client
                .PostFileAsync<UploadFileResponse>(
                    "/UploadFile",
                    stream,
                    file_name,
                    mime_type,
                    "file",
                    cancellation_token
                )
                .ConfigureAwait(false)
            ;

            _logger.LogInformation("Post completed");

            return response;
        }

        /// <summary>
        /// sort_by defaults to DateCreated, so sortBy is sent unless the caller passes null
        /// explicitly. Each of start, pageSize and propertySets is added only when it has a value,
        /// and countResults is added only when it is true.
        /// </summary>
        public async Task<RecordsResponse> SearchRecordsAsync(string query, IEnumerable<PropertyIds> properties, string? property_sets = null, PropertyIds ? sort_by = PropertyIds.DateCreated, int? start = null, int? page_size = null, bool count_results = false, CancellationToken cancellation_token = default)
        {
            PathAndQueryBuilder url_builder = new("/Record");
            
            url_builder.AppendParameter("q", query);
            
            if (properties != null)
            {
                url_builder.AppendMultiValueParameter("properties", properties, ',', false);
            }

            if (property_sets != null)
            {
                url_builder.AppendParameter("propertySets", property_sets);
            }
            
            if (sort_by.HasValue)
            {
                url_builder.AppendParameter("sortBy", sort_by);
            }

            if (start.HasValue)
            {
                url_builder.AppendParameter("start", start);
            }

            if (page_size.HasValue)
            {
                url_builder.AppendParameter("pageSize", page_size);
            }

            if (count_results)
            {
                url_builder.AppendParameter("countResults", "true");
            }

            var url = url_builder.Build();

            _logger.LogInformation("Executing record search: " + url);

            var results = await _client.GetAsync<RecordsResponse>(url, cancellation_token).ConfigureAwait(false);

            // The count is read from results.Results, so this log line assumes the response
            // carries a results collection.
            _logger.LogInformation($"Found {results.Results.Count} record(s)");

            return results;
        }

        /// <summary>
        /// The record number is carried in the request object's Id, and the client builds the route
        /// from that object. Requesting HttpResponseMessage as the response type gives the raw
        /// response rather than a deserialized one, and the using statement disposes it when the
        /// method ends. The output stream is written from its current position, then flushed but
        /// not closed; the caller still owns it.
        /// </summary>
        public async Task DownloadRecordAsync(string record_number, Stream stream, CancellationToken cancellation_token = default)
        {
            // Use object-based download invocation rather than manual querystring composition
            RecordDownload request = new()
            {
                TrimType = BaseObjectTypes.Record,
                Id = record_number,
                DownloadType = DownloadType.FullContent
            };
            
            _logger.LogInformation($"Downloading record document");

            using var response = await _client
                .GetAsync<HttpResponseMessage>(request, cancellation_token)
                .ConfigureAwait(false)
            ;

            var content = response.Content;

            _logger.LogInformation($"Writing response content to stream: ContentType={content.Headers.ContentType} ContentLength={content.Headers.ContentLength}");

            // Timing starts only after the response headers have arrived, so the logged duration
            // covers the body copy, not the GET itself.
            var sw = Stopwatch.StartNew();

            try
            {
                await using var response_stream = await response.Content
                    .ReadAsStreamAsync(cancellation_token)
                    .ConfigureAwait(false)
                ;

                // The buffer is as large as the declared body when that is under 5 MB, and 5 MB
                // otherwise. With Content-Length 1,000 the buffer is 1,000 bytes; with 20 MB or no
                // header it is 5,242,880 bytes. With Content-Length 0 the buffer is empty, the
                // first ReadAsync asks for 0 bytes and returns 0, and nothing is written.
                var buffer_size = (int)Math.Min(content.Headers.ContentLength ?? DOWNLOAD_BUFFER_SIZE, DOWNLOAD_BUFFER_SIZE);

                var buffer = new byte[buffer_size];

                // position counts the bytes copied so far; it is used only to report byte ranges
                // in the debug log.
                var position = 0;
                
                // The loop ends when ReadAsync returns 0, which marks the end of the body. A read
                // may return fewer bytes than the buffer holds, so only count bytes are written
                // each time. For a 12 MB body read in full chunks, the ranges are 0-5242880,
                // 5242880-10485760, and then 10485760-12582912.
                for (int count; (count = await response_stream
                         .ReadAsync(buffer, 0, buffer_size, cancellation_token)
                         .ConfigureAwait(false)) != 0; position += count)
                {
                    var range_start = position;
                    var range_end = position + count;

                    // The IsEnabled check skips building the log arguments for every chunk when
                    // debug logging is off.
                    if(_logger.IsEnabled(LogLevel.Debug))
                        _logger.LogDebug("Copying byte range {RangeStart}-{RangeEnd} of {ContentLength} to output stream",
                            range_start, range_end, content.Headers.ContentLength?.ToString() ?? "<unknown>");
                    
                    await stream
                        .WriteAsync(buffer, 0, count, cancellation_token)
                        .ConfigureAwait(false)
                    ;
                }

                // Flushing after the loop pushes any buffered bytes to the underlying stream
                // before the method returns; this call is not passed the cancellation token.
                await stream
                    .FlushAsync()
                    .ConfigureAwait(false)
                ;
            }
            finally
            {
                // Because this sits in a finally block, the elapsed time is logged even when a
                // read or write throws or is cancelled.
                sw.Stop();

                _logger.LogInformation("Record download completed in {ElapsedMs}ms", sw.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// The query compares the Record property, named through nameof, with the record's uri as
        /// text, so record 42 gives a query on Record equal to 42. Of the options, only the
        /// properties, property sets and property value are applied.
        /// </summary>
        public async Task<RevisionsResponse> GetRecordRevisionsAsync(long record_uri, GetRecordOptions options, CancellationToken cancellation_token = default)
        {
            var query = new TextQueryBuilder()
                .AndPropertyEqualTo(nameof(Revision.Record), record_uri.ToString())
                .Build()
            ;
            
            PathAndQueryBuilder url_builder = new("/Revision");
            
            url_builder.AppendParameter("q", query);

            // The same precedence rule applies here: Properties wins over PropertiesAsStrings.
            if (options.Properties != null)
            {
                url_builder.AppendMultiValueParameter(@"properties", options.Properties, ',', false);
            }
            else if (options.PropertiesAsStrings != null)
            {
                url_builder.AppendMultiValueParameter(@"properties", options.PropertiesAsStrings, ',', false);
            }
            
            if(options.PropertySets != null)
                url_builder.AppendParameter("propertySets", options.PropertySets);
            
            if (!string.IsNullOrEmpty(options.PropertyValue))
            {
                url_builder.AppendParameter(@"propertyValue", options.PropertyValue);
            }
            
            var path = url_builder.Build();

            _logger.LogInformation("Executing revision search: " + path);

            return await _client.GetAsync<RevisionsResponse>(path, cancellation_token).ConfigureAwait(false);
        }

        /// <summary>
        ///     Download a revision and write it to the provided stream.
        /// </summary>
        /// <param name="uri">The unique ID of the revision.</param>
        /// <param name="stream">The output stream.</param>
        /// <param name="cancellation_token">The cancellation token.</param>
        /// <returns>The task to await</returns>
        public async Task DownloadRevisionAsync(long uri, Stream stream, CancellationToken cancellation_token = default)
        {
            // Prefer structured object-based invocation over manual query string construction
            RevisionDownload request = new()
            {
                TrimType = BaseObjectTypes.Revision,
                Id = uri.ToString(),
                DownloadType = DownloadType.FullContent
            };

            // This follows the same copy loop, buffer sizing and timing as DownloadRecordAsync,
            // except that the request names a revision by its numeric uri converted to text.
            _logger.LogInformation("Downloading revision document. Uri={Uri}", uri);

            using var response = await _client
                .GetAsync<HttpResponseMessage>(request, cancellation_token)
                .ConfigureAwait(false)
            ;

            var content = response.Content;

            _logger.LogInformation($"Writing response content to stream: ContentType={content.Headers.ContentType} ContentLength={content.Headers.ContentLength}");

            var sw = Stopwatch.StartNew();

            try
            {
                await using var response_stream = await response.Content
                    .ReadAsStreamAsync(cancellation_token)
                    .ConfigureAwait(false)
                ;

                // The buffer size is the smaller of the declared length and 5 MB, and is 5 MB when
                // the length is unknown; a declared length of 0 means nothing is read.
                var buffer_size = (int)Math.Min(content.Headers.ContentLength ?? DOWNLOAD_BUFFER_SIZE, DOWNLOAD_BUFFER_SIZE);

                var buffer = new byte[buffer_size];

                var position = 0;
                
                for (int count; (count = await response_stream
                         .ReadAsync(buffer, 0, buffer_size, cancellation_token)
                         .ConfigureAwait(false)) != 0; position += count)
                {
                    var range_start = position;
                    var range_end = position + count;
                    
                    if(_logger.IsEnabled(LogLevel.Debug))
                        _logger.LogDebug("Copying byte range {RangeStart}-{RangeEnd} of {ContentLength} to output stream",
                            range_start, range_end, content.Headers.ContentLength?.ToString() ?? "<unknown>");
                    
                    await stream
                        .WriteAsync(buffer, 0, count, cancellation_token)
                        .ConfigureAwait(false)
                    ;
                }

                await stream
                    .FlushAsync()
                    .ConfigureAwait(false)
                ;
            }
            finally
            {
                sw.Stop();

                _logger.LogInformation("Revision download completed in {ElapsedMs}ms", sw.ElapsedMilliseconds);
            }
        }

        public async Task DeleteRevisionAsync(long revision_uri, CancellationToken cancellation_token = default)
        {
            // The path is built from the segments Revision, the uri and Delete, so revision 7
            // gives Revision/7/Delete. Unlike the other paths in this class, it has no leading
            // slash.
            var url = new PathAndQueryBuilder("Revision")
                .AppendSegment(revision_uri)
                .AppendSegment("Delete")
                .Build()
            ;

            // The POST body is a Revision whose DeleteMainObject names the same uri with the
            // Revision type. The response is awaited but discarded, so a failure surfaces only as
            // an exception from the client.
            var delete_revision = new Revision
            {
                DeleteMainObject = new DeleteMainObject
                {
                    Id = revision_uri.ToString(),
                    TrimType = BaseObjectTypes.Revision,
                },
            };
            
            _logger.LogInformation("Deleting revision. Uri={Uri}", revision_uri);
            
            await _client
                .PostAsync<RevisionsResponse>(url, delete_revision, cancellation_token)
                .ConfigureAwait(false)
            ;
        }

        /// <summary>
        /// Executes a search query on location objects.
        /// </summary>
        /// <param name="query">The search query using the HP text query language.</param>
        /// <param name="properties">A list of property ids to return for each result.</param>
        /// <param name="sort_by">Which property id to sort results by. Defaults to location name.</param>
        /// <param name="start">Set the offset of the first item in the search results. Defaults to 1.</param>
        /// <param name="page_size">Set the maximum number of search results to return. Defaults to 200.</param>
        /// <param name="cancellation_token">The cancellation token.</param>
        /// <returns>A set of search results. If none found the number of returned results will be zero.</returns>
        public async Task<LocationsResponse> SearchLocationsAsync(string query, IEnumerable<PropertyIds> properties, PropertyIds sort_by = PropertyIds.LongName, int start = 1, int page_size = 200, CancellationToken cancellation_token = default)
        {
            // Every parameter is always sent, defaults included, and properties is passed to the
            // builder without a null check.
            PathAndQueryBuilder url_builder = new("/Location");
            
            url_builder.AppendParameter("q", query);
            url_builder.AppendMultiValueParameter("properties", properties, ',', false);
            url_builder.AppendParameter("sortBy", sort_by);
            url_builder.AppendParameter("start", start);
            url_builder.AppendParameter("pageSize", page_size);

            var url = url_builder.Build();

            _logger.LogInformation("Executing location search: " + url);

            var results = await _client.GetAsync<LocationsResponse>(url.ToString(), cancellation_token).ConfigureAwait(false);

            _logger.LogInformation($"Found {results.Results.Count} location(s)");

            return results;
        }

        /// <summary>
        /// Get the record type by a unique id or name.
        /// </summary>
        /// <param name="uri_or_name">The unique id or name of a record type</param>
        /// <param name="cancellation_token">The cancellation token.</param>
        /// <returns>The record type data.</returns>
        public async Task<RecordTypesResponse> GetRecordTypeByUriOrName(string uri_or_name, CancellationToken cancellation_token = default)
        {
            // Here the value becomes a path segment, /RecordType/{value}, not a query as in
            // GetFieldDefinitionsForRecordTypeAsync, and no property set is requested.
            PathAndQueryBuilder url_builder = new("/RecordType");
            
            url_builder.AppendSegment(uri_or_name);
            
            var url = url_builder.Build();
            
            _logger.LogInformation("Getting record type by uri or name: Value='" + uri_or_name + "'");

            var record_type_response = await _client
                .GetAsync<RecordTypesResponse>(url, cancellation_token)
                .ConfigureAwait(false)
            ;

            _logger.LogInformation($"Found {record_type_response.Results.Count} record type(s)");

            return record_type_response;
        }

        /// <summary>
        /// Only the client is disposed; the logger is left to its owner.
        /// </summary>
        public void Dispose()
        {
            _client.Dispose();
        }
    }
}
