/*
 * Wraps a JSON REST API under "api/v1" (clients, entities, matters, documents, employees,
 * invoices, work items, discussions and comments) and reports every outcome as a ClientResult
 * rather than an exception, except one case in ClientCall. Most methods build a path, with search
 * methods turning a criteria dictionary into a query string through BuildUrlPath, start a typed
 * request on the JsonHttpClient base, and pass the task to TaskCall, which unwraps the response
 * envelope through ConvertResponse. Schema, document and invoice-download calls instead run as
 * lambdas inside ClientCall, which can run the lambda a second time after a 401. Both paths map
 * exceptions through ProcessException, and the only state is the logger, settings and the two
 * options fixed at construction.
 */
using System.Text;
using System.Net;
using System.Linq;
using System.Globalization;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using PriraTor.Connectors.IxmeVex.ApiClients.Models;
using PriraTor.Connectors.IxmeVex.ApiClients.Models.Search;
using Newtonsoft.Json;

namespace PriraTor.Connectors.IxmeVex.ApiClients
{
    /// <summary>
    /// Adds endpoint methods and result mapping on top of JsonHttpClient; instances hold no
    /// per-request state, so one instance can serve many calls.
    /// </summary>
    public class IxmeVexClient : JsonHttpClient
    {
        #region Constructors

        public IxmeVexClient( ILogger logger, ConnectionSettings settings,
                                     bool retry_request_on_authentication_error = true,
                                     int max_results = 200 )
            : base( logger, settings )
        {
            // Stored as given with a default of 200; nothing in this class checks or clamps it.
            MaxResults = max_results;
            // When true, ClientCall re-runs a request once after an Unauthorised result; when
            // false, a 401 is rethrown to the caller from ClientCall.
            RetryRequestOnAuthenticationError = retry_request_on_authentication_error;
        }

        #endregion

        #region Public Properties

        public int MaxResults { get; }

        public bool RetryRequestOnAuthenticationError { get; }

        #endregion

        #region Public Methods

        public void LogMessage( LogLevel log_level, string message )
        {
            // The logger may be null, so both logging helpers do nothing in that case instead of
            // throwing.
            if ( Logger != null )
            {
                Logger.Log( log_level, message );
            }
        }

        public void LogException( LogLevel log_level, Exception ex, bool log_inner_exceptions = false )
        {
            if ( Logger != null )
            {
                // The full ex.ToString() is the message, so stack trace and any inner exceptions
                // already appear in the text.
                Logger.Log( log_level, ex, ex.ToString() );
            }
        }

        #endregion

        #region Async Methods

        public Task<ClientResult<AccountsMatter>> AccountsMatterGetAsync( Guid? id )
        {
            // The request starts here, before TaskCall sees it, so TaskCall can only await and
            // convert it; these task-based methods never retry after a 401.
            var response = GetAsync<ResponseAccountsMatterDetail>( $"api/v1/accountsmatters/{id}" );
            return TaskCall<AccountsMatter, ResponseAccountsMatterDetail>( response );
        }

        public Task<ClientResult<ClientData>> ClientCreateAsync( ClientDataRequest query )
        {
            var response = PostAsync<ClientDataRequest, ResponseClientDetail>( "api/v1/clients", query );
            return TaskCall<ClientData, ResponseClientDetail>( response );
        }

        public Task<ClientResult<ClientData>> ClientGetAsync( Guid? id )
        {
            var response = GetAsync<ResponseClientDetail>( $"api/v1/clients/{id}" );
            return TaskCall<ClientData, ResponseClientDetail>( response );
        }

        public Task<ClientResult<object>> ClientGetSchemaAsync()
        {
            // The raw JSON is deserialised as object with no response envelope, so ClientCall is
            // used rather than TaskCall; running inside the lambda lets ClientCall repeat the GET
            // after a 401.
            return ClientCall<object>( async () => ClientResult<object>.Ok( await GetAsync<object>( "api/v1/clients/Schema" ).ConfigureAwait( false ) ) );
        }

        public Task<ClientResult<MatterData>> MatterCreateAsync( MatterDataRequest query )
        {
            var response = PostAsync<MatterDataRequest, ResponseMatterDetail>( "api/v1/matters", query );
            return TaskCall<MatterData, ResponseMatterDetail>( response );
        }

        public Task<ClientResult<SearchList<ClientData>>> ClientSearchAsync( ClientSearchRequest search_request )
        {
            // Null properties, or a null search_request, leave values null; BuildUrlPath drops
            // them, so an empty request becomes the bare "api/v1/clients" path.
            var criteria = new Dictionary<string, object>
            {
                { "clientId", search_request?.ClientId },
                { "showInactive", search_request?.ShowInactive },
                { "keywords", search_request?.Keywords },
                { "includeDeleted", search_request?.IncludeDeleted },
                { "pageIndex", search_request?.PageIndex },
                { "pageSize", search_request?.PageSize },
                { "sortOrder", search_request?.SortOrder },
                { "groupOrder", search_request?.GroupOrder }
            };

            var task = GetAsync<ResponseClients>( BuildUrlPath( "api/v1/clients", criteria ) );
            return TaskCall<SearchList<ClientData>, ResponseClients>( task );
        }

        public Task<ClientResult<string>> DocumentDownloadAsync( Guid? id, string output_directory, string file_name = null )
        {
            return ClientCall( async () =>
            {
                // Fetches the document metadata first because the download needs its Id, Name and
                // Extension; a failed lookup is passed straight back as the error result.
                var response = await DocumentGetAsync( id ).ConfigureAwait( false );
                if ( !response.Success )
                {
                    return ClientResult<string>.Error( response );
                }

                // Delegates to the DocumentData overload, which runs its own ClientCall, so
                // exceptions from the download are mapped there and returned here as a normal
                // result.
                return await DocumentDownloadAsync( response.Value, output_directory, file_name ).ConfigureAwait( false );
            } );
        }

        public Task<ClientResult<string>> DocumentDownloadAsync( DocumentData document, string output_directory, string file_name = null )
        {
            return ClientCall( async () =>
            {
                // Backslashes are turned into forward slashes so Path.GetFileName strips folder
                // parts on any platform; for Name "Folder\Letter" this yields "Letter".
                file_name = file_name ?? Path.GetFileName( document.Name?.Replace( '\\', '/' ) );
                // Leading dots are trimmed so ".pdf" and "pdf" both give one dot; with file name
                // "Letter" the result is "Letter.pdf" in output_directory.
                var extension = document.Extension.TrimStart( '.' );
                var file_path = Path.Combine( output_directory, $"{file_name}.{extension}" );

                // FileMode.Create overwrites an existing file of the same name; the local file is
                // opened before the remote stream is requested.
                using ( var file_stream = new FileStream( file_path, FileMode.Create, FileAccess.ReadWrite ) )
                {
                    using ( var document_stream = await GetStreamAsync( $"api/v1/documents/{document.Id}/data" ).ConfigureAwait( false ) )
                    {
                        // Copies in 32768-byte blocks until Read returns 0, so the whole document
                        // never has to sit in memory.
                        var buffer = new byte[ 32768 ];
                        var read = 0;

                        while ( ( read = document_stream.Read( buffer, 0, buffer.Length ) ) > 0 )
                        {
                            file_stream.Write( buffer, 0, read );
                        }
                    }
                }

                // The value is the full local path that was written, built from output_directory,
                // file name and extension.
                return ClientResult<string>.Ok( file_path );
            } );
        }

        public Task<ClientResult<DocumentData>> DocumentGetAsync( Guid? id )
        {
            // Returns the document record itself as the value; DocumentDownloadAsync relies on
            // this for Id, Name and Extension.
            return ClientCall<DocumentData>( async () => ClientResult<DocumentData>.Ok( await GetAsync<DocumentData>( $@"api/v1/documents/{id}" ).ConfigureAwait( false ) ) );
        }

        public Task<ClientResult<SearchList<DocumentData>>> DocumentSearchAsync( DocumentSearchRequest search_request )
        {
            // Same pattern as the other searches: only non-null, non-empty criteria reach the
            // query string, in alphabetical key order.
            var criteria = new Dictionary<string, object>
            {
                { "containerId", search_request ?. ContainerId },
                { "documentItemId", search_request ?. DocumentItemId },
                { "ownerType", search_request ?. OwnerType },
                { "keywords", search_request ?. Keywords },
                { "sortOrder", search_request ?. SortOrder },
                { "pageIndex", search_request ?. PageIndex },
                { "pageSize", search_request ?. PageSize }
            };

            var task = GetAsync<ResponseDocuments>( BuildUrlPath( "api/v1/documents", criteria ) );
            return TaskCall<SearchList<DocumentData>, ResponseDocuments>( task );
        }

        /// <summary>
        /// Not wrapped in ClientCall, so a 401 is returned as an Unauthorised result with no retry;
        /// every other exception becomes an Error result through ProcessException.
        /// </summary>
        public async Task<ClientResult<DocumentData>> DocumentUploadAsync( DocumentData request, string document_path )
        {
            try
            {
                // Create streams
                var file_name = Path.GetFileName( document_path );

                // The file is opened for reading before the request is built, so a missing path
                // fails here and comes back as an Error result.
                using ( var file_stream = new FileStream( document_path, FileMode.Open, FileAccess.Read ) )
                {
                    // Folds the extension into the name and clears it before serialising; for Name
                    // "Report" and Extension ".pdf" the body carries Name "Report.pdf" and no
                    // extension. This changes the caller's object.
                    if ( !string.IsNullOrEmpty( request.Extension ) )
                    {
                        request.Name += request.Extension;
                        request.Extension = null;
                    }
                    var json = JsonConvert.SerializeObject( request, SerialiserSettings );
                    var json_content = new StringContent( content: json, Encoding.UTF8, "application/json" );
                    Logger.LogDebug( json );

                    // The file stream is sent as-is; its content type comes from the extension of
                    // document_path, with application/octet-stream when the mapper returns null.
                    var file_content = new StreamContent( file_stream );
                    file_content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue( MimeTypeMapper.Instance.QueryMimeType( Path.GetExtension( document_path ) ) ?? "application/octet-stream" );

                    // The multipart body has a "data" part holding the JSON metadata and a "file"
                    // part holding the bytes with the original file name.
                    var form = new MultipartFormDataContent();
                    form.Add( json_content, "\"data\"" );
                    form.Add( file_content, "\"file\"", file_name );
                    var response = await PostAsync<ResponseNewDocument>( "api/v1/documents/data", form ).ConfigureAwait( false );
                    // The response envelope is unwrapped the same way as in TaskCall, so a Success
                    // of false or null gives an Error result.
                    return ConvertResponse( response );
                }
            }
            catch ( Exception ex )
            {
                return ProcessException<DocumentData>( ex );
            }
        }

        public Task<ClientResult<SearchList<EmployeeBasicData>>> EmployeeSearchAsync( EmployeeSearchRequest search_request )
        {
            // Key names here are the API's query parameter names, so their spelling and case must
            // match what the server expects.
            var criteria = new Dictionary<string, object>
            {
                {"userName", search_request?.UserName },
                {"quickSearchText", search_request?.QuickSearchText },
                {"showDeleted", search_request?.ShowDeleted },
                {"showInactive", search_request?.ShowInactive },
                {"pageIndex", search_request?.PageIndex },
                {"pageSize", search_request?.PageSize }
            };

            var task = GetAsync<ResponseEmployees>( BuildUrlPath( "api/v1/employees", criteria ) );
            return TaskCall<SearchList<EmployeeBasicData>, ResponseEmployees>( task );
        }

        public Task<ClientResult<ClientData>> EntityCreateAsync( EntityDataRequest query )
        {
            var response = PostAsync<EntityDataRequest, ResponseClientDetail>( "api/v1/entities", query );
            return TaskCall<ClientData, ResponseClientDetail>( response );
        }

        public Task<ClientResult<SearchList<EntityData>>> EntitySearchAsync( EntitySearchRequest search_request )
        {
            // Values may be strings, booleans or nullable numbers; BuildUrlPath writes booleans as
            // lowercase "true" or "false".
            var criteria = new Dictionary<string, object>
            {
                {"entityId", search_request?.EntityId },
                {"isClient", search_request?.IsClient },
                {"keywords", search_request?.Keywords },
                { "includeDeleted", search_request?.IncludeDeleted },
                {"pageIndex", search_request?.PageIndex },
                {"pageSize", search_request?.PageSize },

                { "sortOrder", search_request?.SortOrder },
                { "groupOrder", search_request?.GroupOrder }
            };

            var task = GetAsync<ResponseEntities>( BuildUrlPath( "api/v1/entities", criteria ) );
            return TaskCall<SearchList<EntityData>, ResponseEntities>( task );
        }

        public Task<ClientResult<object>> EntityGetSchemaAsync()
        {
            return ClientCall<object>( async () => ClientResult<object>.Ok( await GetAsync<object>( "api/v1/entities/Schema" ).ConfigureAwait( false ) ) );
        }

        public Task<ClientResult<EntityData>> EntityGetAsync( Guid? id )
        {
            var response = GetAsync<ResponseEntityDetail>( $"api/v1/entities/{id}" );
            return TaskCall<EntityData, ResponseEntityDetail>( response );
        }

        public Task<ClientResult<object>> InvoiceDownloadAsync( Guid? id )
        {
            // Parses the download response as object, so the value is whatever JSON the server
            // returns, not a file on disk.
            return ClientCall<object>( async () => ClientResult<object>.Ok( await GetAsync<object>( $"api/v1/invoices/{id}/download" ).ConfigureAwait( false ) ) );
        }

        public Task<ClientResult<SearchList<InvoiceBasicData>>> InvoiceSearchAsync( InvoiceSearchRequest search_request )
        {
            // Statuses may be a List<string>; BuildUrlPath repeats the key once per element, for
            // example statuses=A&statuses=B.
            var criteria = new Dictionary<string, object>
            {
                { "matterId", search_request?.MatterId },
                { "statuses", search_request?.Statuses },
                { "invoiceNumber", search_request?.InvoiceNumber },
                { "sortOrder", search_request ?. SortOrder },
                { "pageIndex", search_request?.PageIndex },
                { "pageSize", search_request?.PageSize },
            };

            var task = GetAsync<ResponseInvoices>( BuildUrlPath( "api/v1/invoices", criteria ) );
            return TaskCall<SearchList<InvoiceBasicData>, ResponseInvoices>( task );
        }
        
        /// <summary>
        /// Search for Matters.
        /// </summary>
        /// <param name="search_request"></param>
        /// <returns></returns>
        public Task<ClientResult<SearchList<MatterBasicData>>> MatterSearchAsync( MatterSearchRequest search_request )
        {
            // Only five criteria are sent; null properties are dropped from the query string.
            var criteria = new Dictionary<string, object>
            {
                { "keywords", search_request?.Keywords },
                { "sortOrder", search_request?.SortOrder },
                { "status", search_request?.Status },
                { "pageIndex", search_request?.PageIndex },
                { "pageSize", search_request?.PageSize }
            };

            var task = GetAsync<ResponseMatters>( BuildUrlPath( "api/v1/matters", criteria ) );
            return TaskCall<SearchList<MatterBasicData>, ResponseMatters>( task );
        }

        public Task<ClientResult<MatterData>> MatterGetAsync( Guid? id )
        {
            var response = GetAsync<ResponseMatterDetail>( $"api/v1/matters/{id}" );
            return TaskCall<MatterData, ResponseMatterDetail>( response );
        }

        public Task<ClientResult<MatterData>> MatterPutAsync( Guid? id, MatterData matter_data )
        {
            // The id goes in the path and matter_data is the body; the server's reply is unwrapped
            // to MatterData.
            var response = PutAsync<MatterData, ResponseMatterDetail>( $"api/v1/matters/{id}", matter_data );
            return TaskCall<MatterData, ResponseMatterDetail>( response );
        }

        public Task<ClientResult<List<MatterCategory>>> MatterGetCategoriesAsync()
        {
            var response = GetAsync<ResponseCategories>( "api/v1/matters/Category" );
            return TaskCall<List<MatterCategory>, ResponseCategories>( response );
        }

        public Task<ClientResult<object>> MatterGetSchemaAsync( string category, string instance )
        {
            // Category and instance are inserted into the path without escaping, so they must
            // already be URL-safe.
            return ClientCall<object>( async () => ClientResult<object>.Ok( await GetAsync<object>( $"api/v1/matters/Schema/{category}/{instance}" ).ConfigureAwait( false ) ) );
        }

        public Task<ClientResult<WorkitemData>> WorkitemGetAsync( Guid? id )
        {
            var response = GetAsync<ResponseWorkitemDetail>( $"api/v1/workitems/{id}" );
            return TaskCall<WorkitemData, ResponseWorkitemDetail>( response );
        }

        public Task<ClientResult<SearchList<WorkitemData>>> WorkitemSearchAsync( WorkitemSearchRequest search_request )
        {
            // Date criteria, when set, are formatted with the invariant culture by BuildUrlPath,
            // not the current culture.
            var criteria = new Dictionary<string, object>
            {
                { "sortOrder", search_request ?. SortOrder },
                { "matterID", search_request?.MatterId },
                { "employeeID", search_request?.EmployeeId },
                { "workItemStatus", search_request?.WorkItemStatus },
                { "billingStatus", search_request?.BillingStatus },
                { "entryDateStart", search_request?.EntryDateStart },
                { "entryDateEnd", search_request?.EntryDateEnd },
                { "pageIndex", search_request?.PageIndex },
                { "pageSize", search_request?.PageSize },
            };

            var task = GetAsync<ResponseWorkitems>( BuildUrlPath( "api/v1/workitems", criteria ) );
            return TaskCall<SearchList<WorkitemData>, ResponseWorkitems>( task );
        }

        public Task<ClientResult<List<TaskTypeData>>> WorkitemGetTaskTypesAsync( bool? criteriaShowDeleted = null )
        {
            // The dotted key is sent literally; with the default null argument the parameter is
            // omitted entirely.
            var criteria = new Dictionary<string, object>
            {
                {"criteria.showDeleted", criteriaShowDeleted },
            };

            var task = GetAsync<ResponseTaskTypes>( BuildUrlPath( "api/v1/workitems/tasktypes", criteria ) );
            return TaskCall<List<TaskTypeData>, ResponseTaskTypes>( task );
        }

        public Task<ClientResult<WorkitemData>> WorkitemPostAsync( WorkitemCreateData query )
        {
            var response = PostAsync<WorkitemCreateData, ResponseNewWorkitem>( "api/v1/workitems", query );
            return TaskCall<WorkitemData, ResponseNewWorkitem>( response );
        }

        public Task<ClientResult<List<DiscussionData>>> DiscussionGetBySubjectIdAsync( Guid? subjectId )
        {
            // A null subjectId drops the parameter, leaving the bare "api/v1/discussions" path.
            var criteria = new Dictionary<string, object>
            {
                {"subjectId", subjectId },
            };

            var task = GetAsync<ResponseDiscussions>( BuildUrlPath( "api/v1/discussions", criteria ) );
            return TaskCall<List<DiscussionData>, ResponseDiscussions>( task );
        }

        public Task<ClientResult<List<CommentData>>> CommentGetByDiscussionIdAsync( Guid? discussion_id )
        {
            var criteria = new Dictionary<string, object>
            {
                {"discussionId", discussion_id },
            };

            var task = GetAsync<ResponseComments>( BuildUrlPath( "api/v1/comments", criteria ) );
            return TaskCall<List<CommentData>, ResponseComments>( task );
        }

        public Task<ClientResult<CommentResult>> CommentPostAsync( CommentData query )
        {
            var response = PostAsync<CommentData, ResponseNewComment>( "api/v1/comments", query );
            return TaskCall<CommentResult, ResponseNewComment>( response );
        }
        #endregion

        #region Response Processing

        /// <summary>
        /// A 401 ApiException becomes Unauthorised without logging; any other ApiException becomes
        /// Error, also not logged; only non-API exceptions are logged as warnings.
        /// </summary>
        private ClientResult<TResult> ProcessException<TResult>( Exception ex )
        {
            // Authentication
            if ( ex is ApiException api_ex )
            {
                if ( api_ex.StatusCode == HttpStatusCode.Unauthorized )
                {
                    // ClientCall checks for this Unauthorised status to decide whether to retry or
                    // rethrow.
                    return ClientResult<TResult>.Unauthorised( ex.ToString() );
                }
            }
            else
            {
                // Log the exception
                LogException( LogLevel.Warning, ex, log_inner_exceptions: true );
            }

            // The error text is the full ex.ToString(), including type and stack trace.
            return ClientResult<TResult>.Error( ex.ToString() );
        }

        /// <summary>
        /// Takes a factory rather than a task so the request can be issued again; the first call
        /// runs inside the try so every exception is mapped.
        /// </summary>
        private async Task<ClientResult<TResult>> ClientCall<TResult>( ParamsAction<TResult> func )
        {
            try
            {
                return await func().ConfigureAwait( false );
            }
            catch ( Exception ex )
            {
                var result = ProcessException<TResult>( ex );
                // Unauthorised only comes from a 401 ApiException, so this branch handles
                // authentication failures only.
                if ( result.StatusCode == StatusCodes.Unauthorised )
                {
                    if ( RetryRequestOnAuthenticationError )
                    {
                        // At most two attempts are made: the retry helper maps its own failure and
                        // never retries again.
                        return await InvalidateSessionAndRetryClientCallAsync( func ).ConfigureAwait( false );
                    }
                    if ( ex is ApiException )
                    {
                        // With retries disabled a 401 leaves as an exception instead of a result,
                        // so callers must catch ApiException in that case.
                        throw ex;
                    }
                }

                // Every other failure is returned as an Error result.
                return result;
            }
        }
        /// <summary>
        /// Logs and runs the same factory once more; any exception, including a second 401, becomes
        /// a result, so this never throws.
        /// </summary>
        private async Task<ClientResult<TResult>> InvalidateSessionAndRetryClientCallAsync<TResult>( ParamsAction<TResult> func )
        {
            LogMessage( LogLevel.Information, "Invalidating session and retrying request" );
            try
            {
                return await func().ConfigureAwait( false );
            }
            catch ( Exception ex )
            {
                return ProcessException<TResult>( ex );
            }
        }

        /// <summary>
        /// Same flow as the generic ClientCall for factories returning the non-generic
        /// ClientResult; errors are mapped with object as the value type.
        /// </summary>
        private async Task<ClientResult> ClientCall( ParamsAction func )
        {
            try
            {
                return await func().ConfigureAwait( false );
            }
            catch ( Exception ex )
            {
                var result = ProcessException<object>( ex );
                if ( result.StatusCode == StatusCodes.Unauthorised )
                {
                    if ( RetryRequestOnAuthenticationError )
                    {
                        return await InvalidateSessionAndRetryClientCallAsync( func ).ConfigureAwait( false );
                    }
                    if ( ex is ApiException )
                    {
                        throw ex;
                    }
                }
                return result;
            }
        }

        private async Task<ClientResult> InvalidateSessionAndRetryClientCallAsync( ParamsAction func )
        {
            LogMessage( LogLevel.Information, "Invalidating session and retrying request" );
            try
            {
                return await func().ConfigureAwait( false );
            }
            catch ( Exception ex )
            {
                return ProcessException<object>( ex );
            }
        }

        /// <summary>
        /// Awaits a request that was already started and converts its envelope; since the task
        /// cannot be re-run, authentication failures come back as Unauthorised with no retry.
        /// </summary>
        private async Task<ClientResult<TResult>> TaskCall<TResult, TResponse>( Task<TResponse> func )
            where TResult : class, new()
            where TResponse : ResponseBase<TResult>
        {
            try
            {
                // ConvertResponse decides success from the envelope's Success flag, not from the
                // HTTP call completing.
                return ConvertResponse( await func.ConfigureAwait( false ) );
            }
            catch ( Exception ex )
            {
                return ProcessException<TResult>( ex );
            }
        }

        /// <summary>
        /// Builds "path?k=v&amp;..." from the dictionary; for {clientId: null, pageSize: 20,
        /// keywords: "a b", showInactive: true} it returns
        /// "path?keywords=a%20b&amp;pageSize=20&amp;showInactive=true".
        /// </summary>
        public static string BuildUrlPath( string path, Dictionary<string, object> query_params, bool include_empty_values = false )
        {
            static bool ValueNotEmptyOrNull( object input )
            {
                // Empty strings count as empty, so they are dropped unless include_empty_values is
                // set.
                if ( input is string str )
                {
                    return !string.IsNullOrEmpty( str );
                }

                if ( input is List<string> list )
                {
                    // A list is kept only if every element is non-empty; an empty list passes All
                    // but adds no components.
                    return list.All(  ValueNotEmptyOrNull );
                }

                return input != null;
            }

            // With include_empty_values true, empty strings still appear as "key=" while null
            // values are skipped later in the loop.
            var querystring = query_params.Where( kvp => include_empty_values || ValueNotEmptyOrNull( kvp.Value ) );
            if ( querystring.Any() )
            {
                var components = new List<string>();
                // Sorting by key makes the URL the same whatever order the dictionary was filled
                // in.
                foreach ( var item in querystring.OrderBy( kvp => kvp.Key ) )
                {
                    if ( item.Value is string str )
                    {
                        components.Add( $"{item.Key}={Uri.EscapeDataString( str )}" );
                    }
                    else if ( item.Value is List<string> list )
                    {
                        components.AddRange( list.Select( x => $"{item.Key}={Uri.EscapeDataString( x )}" ) );
                    }
                    else if ( item.Value != null )
                    {
                        // Booleans are written lowercase because Convert.ToString gives "True";
                        // other values such as numbers, Guids and dates use the invariant culture.
                        var text = item.Value is bool flag ? ( flag ? "true" : "false" ) : Convert.ToString( item.Value, CultureInfo.InvariantCulture );
                        components.Add( $"{item.Key}={Uri.EscapeDataString( text ?? string.Empty )}" );
                    }
                }

                // Needed because the filtered entries may produce no components, as with an empty
                // list, and then no "?" must be added.
                if ( components.Any() )
                {
                    path += $"?{string.Join( "&", components )}";
                }
            }

            return path;
        }

        public static ClientResult<T> ConvertResponse<T>( ResponseBase<T> response )
            where T : class, new()
        {
            // A null response, or a Success that is false or null, gives an Error result.
            if ( response != null )
            {
                if ( response.Success.GetValueOrDefault() )
                {
                    return ClientResult<T>.Ok( response.Data );
                }
            }
            // Prefers DisplayMessage, then DebugMessage, then the fixed text "Request failed" when
            // neither exists or the response is null.
            return ClientResult<T>.Error( response?.Error?.DisplayMessage ?? response?.Error?.DebugMessage ?? "Request failed" );
        }

        #endregion
    }
}
