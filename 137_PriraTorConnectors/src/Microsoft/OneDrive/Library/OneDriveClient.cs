/*
 * Wraps the Microsoft Graph client to read users, SharePoint sites, drives and drive items, and to
 * upload, download, replace, rename, create and delete OneDrive files and folders. ConnectAsync
 * must run first, since it builds the GraphServiceClient held in _service that the requests below
 * start from. Each drive operation gets its root from GetUserRequestBuilder, which is either the
 * signed-in account or a given user. It then picks the default or a named drive, and the root or a
 * given item, by which ids are null. Most operations catch every exception and return it as a
 * ClientResult through ProcessException, so callers test Success rather than catching. Batch
 * download chains GetDownloadFilenames, which lists and sorts folder children, with
 * DownloadFileAsync and DeleteObjectAsync, each of which checks FileIsInUse before touching the
 * server copy.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Graph;
using PriraTor.Connectors.Microsoft.OneDrive.Common.Search;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using PriraTor.Integrations.Authentication.OAuth2;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Microsoft.OneDrive.Library
{
    /// <summary>
    /// Each operation takes an optional user_id. Null or empty targets the signed-in account
    /// through Me, and a value targets that user. Under ServicePrincipal permissions a missing id
    /// throws before any request is sent.
    /// </summary>
    public class OneDriveClient
    {
        /// <summary>
        /// Page size passed to Top on the user listing and user search requests; the drive item
        /// listings here do not set it.
        /// </summary>
        private const int PAGE_SIZE = 200;

        private readonly ILogger _logger;

        private readonly IOAuth2AuthenticationHandler _authenticationHandler;

        /// <summary>
        /// Set once at construction and read only by GetUserRequestBuilder, where ServicePrincipal
        /// rules out the Me fallback.
        /// </summary>
        public PermissionTypes PermissionsType { get; }

        public User CurrentUser { get; private set; } = null;

        /// <summary>
        /// Null until ConnectAsync runs. Methods that build requests from it before then hit a null
        /// dereference, which their try blocks turn into an error result.
        /// </summary>
        private GraphServiceClient _service = null;

        /// <summary>
        /// True as soon as a client object exists; it says nothing about whether any request has
        /// yet succeeded.
        /// </summary>
        public bool IsConnected => _service is not null;

        public OneDriveClient(ILogger logger, IOAuth2AuthenticationHandler authentication_handler, PermissionTypes permissions_type)
        {
            _logger = logger;
            _authenticationHandler = authentication_handler;
            PermissionsType = permissions_type;
        }

        /// <summary>
        /// Maps a caught exception to a failed result of the caller's type. A cancellation becomes
        /// Cancel, a Graph ServiceException with status 401 becomes Unauthorised, and anything else
        /// becomes Error carrying the exception message. Only exceptions that are neither
        /// cancellations nor ServiceExceptions are logged.
        /// </summary>
        private ClientResult<TResult> ProcessException<TResult>(Exception ex)
        {
            switch (ex)
            {
                case OperationCanceledException ex_ce:
                    return ClientResult<TResult>.Cancel(ex_ce.Message);

                case ServiceException ex_se:
                    switch (ex_se.StatusCode)
                    {
                        case System.Net.HttpStatusCode.Unauthorized:
                            return ClientResult<TResult>.Unauthorised(ex_se.Message);
                    }
                    // Any Graph status other than 401, such as 404 or 403, falls out here to the
                    // generic Error below without a log entry.
                    break;

                default:
                    _logger.LogWarning(ex, ex.ToString());
                    break;
            }

            return ClientResult<TResult>.Error(ex.Message);
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside an OData string literal: it's becomes
        /// it''s. Null passes through as null and then renders as nothing in the interpolated
        /// filter, giving ''.
        /// </summary>
        private static string EscapeFilterValue(string value) => value?.Replace("'", "''");

        /// <summary>
        /// Collects every page of a children listing by following NextPageRequest until it is null.
        /// Any filter set on the first request shapes all pages, and a null argument returns an
        /// empty list without sending anything.
        /// </summary>
        private static async Task<List<DriveItem>> GetAllChildrenAsync(IDriveItemChildrenCollectionRequest request)
        {
            var children = new List<DriveItem>();

            while (request != null)
            {
                var page = await request.GetAsync().ConfigureAwait(false);

                children.AddRange(page);

                request = page.NextPageRequest;
            }

            return children;
        }

        /// <summary>
        /// Builds the Graph client from the stored authentication handler and keeps it in _service;
        /// calling it again replaces the client. The method is not wrapped in try, so an exception
        /// from the factory escapes to the caller instead of becoming a result.
        /// </summary>
        public Task<ClientResult> ConnectAsync()
        {
            _logger.LogInformation("Attempting to connect to Microsoft OneDrive");

            var client_factory = new GraphServiceClientFactory(_logger);
            _service = client_factory.Create(_authenticationHandler);

            return Task.FromResult(ClientResult.Ok());
        }

        #region User services
        public async Task<ClientResult<User>> GetUserAsync(string user_id = null, List<string> properties = null, CancellationToken cancellation_token = default)
        {
            try
            {
                // GetUserRequestBuilder can throw for a missing id under ServicePrincipal; because
                // it runs inside the try, that becomes an Error result.
                var request = GetUserRequestBuilder(user_id).Request();

                // Id, DisplayName and Mail are always added to the select list, and they are added
                // to the caller's own List, so the caller sees it grow. Contains is
                // case-sensitive, so a list holding "id" still gets "Id" appended. Example:
                // ["JobTitle"] selects JobTitle,Id,DisplayName,Mail.
                if (properties?.Any() == true)
                {
                    if (!properties.Contains("Id"))
                        properties.Add("Id");

                    if (!properties.Contains("DisplayName"))
                        properties.Add("DisplayName");

                    if (!properties.Contains("Mail"))
                        properties.Add("Mail");

                    var select = string.Join(",", properties);

                    request = request.Select(select);
                }
                else
                {
                    // With properties null or empty, only the three identifying fields are
                    // requested.
                    request = request.Select("id,displayname,mail");
                }

                var result = await request.GetAsync(cancellation_token).ConfigureAwait(false);
                return ClientResult.Ok(result);
            }
            catch (Exception ex)
            {
                return ProcessException<User>(ex);
            }
        }

        /// <summary>
        /// Lists every user in the directory, concatenating pages until NextPageRequest is null. A
        /// failure on any page discards the pages already read and returns the mapped error.
        /// </summary>
        public async Task<ClientResult<List<User>>> GetUsersAsync(CancellationToken cancellation_token = default)
        {
            try
            {
                // Top sets only the page size; the loop below still reads every page.
                var request = _service.Users.Request().Select("id,displayname,mail").Top(PAGE_SIZE);

                var users = new List<User>();

                while (request != null)
                {
                    var list_page = await request.GetAsync(cancellation_token).ConfigureAwait(false);

                    users.AddRange(list_page.ToArray());

                    request = list_page.NextPageRequest;
                }

                return ClientResult.Ok(users.ToList());
            }
            catch (Exception ex)
            {
                return ProcessException<List<User>>(ex);
            }
        }
        #endregion

        /// <summary>
        /// Turns a search expression into one Graph user query. Contains statements are handed to
        /// SearchContainsAnd or SearchContainsOr, every other listed comparison becomes an OData
        /// filter clause, and the expression type decides whether the pieces are joined with and or
        /// or. All pages of matches are read before returning.
        /// </summary>
        public async Task<ClientResult<List<User>>> SearchUsersAsync(SearchExpression search_expression, List<string> properties = null, CancellationToken cancellation_token = default)
        {
            try
            {
                //graph search doesn't currently support the contains functionality with other comparisons in 1 Filter string
                var search_statements = search_expression.Where(x => x is SearchStatement).Cast<SearchStatement>();

                // Every operator with a filter form counts as "other"; Contains and any operator
                // not listed here do not.
                var has_other_search_types = search_statements.Any(x => x.Comparison switch
                {
                    SearchOperatorTypes.Equals => true,
                    SearchOperatorTypes.NotEquals => true,
                    SearchOperatorTypes.LessThan => true,
                    SearchOperatorTypes.LessThanOrEquals => true,
                    SearchOperatorTypes.GreaterThan => true,
                    SearchOperatorTypes.GreaterThanOrEquals => true,
                    SearchOperatorTypes.StartsWith => true,
                    SearchOperatorTypes.EndsWith => true,
                    _ => false,
                });

                // A null search_expression makes the Where above throw, and the catch returns it
                // as an error.
                var has_contains_search_types = search_statements.Any(x => x.Comparison is SearchOperatorTypes.Contains);

                // Rejected before any request because the Or branch below can send only one of the
                // filter or the contains search, while And sends both. Example: Or of displayName
                // Contains ann with mail Equals x returns this error.
                if ((search_expression is OrSearchExpression) && has_contains_search_types && has_other_search_types)
                {
                    return ClientResult<List<User>>.Error("Or searching cannot be used with 'contains' and other comparisons");
                }

                var search_conditions = new List<KeyValuePair<string, string>>();
                var filter_conditions = new List<string>();

                // Statements whose operator has no case add nothing and are left out of the query.
                // Field names are inserted as given, and only values are quoted through
                // EscapeFilterValue. Example: field mail, Equals, value a'b gives mail eq 'a''b'.
                foreach (var item in search_statements)
                {
                    switch (item.Comparison)
                    {
                        case SearchOperatorTypes.Contains:
                            search_conditions.Add(new(item.Field, item.Value));
                            break;
                        case SearchOperatorTypes.StartsWith:
                            filter_conditions.Add($@"startsWith({item.Field},'{EscapeFilterValue(item.Value)}')");
                            break;
                        case SearchOperatorTypes.EndsWith:
                            filter_conditions.Add($@"endsWith({item.Field},'{EscapeFilterValue(item.Value)}')");
                            break;
                        case SearchOperatorTypes.Equals:
                            filter_conditions.Add(@$"{item.Field} eq '{EscapeFilterValue(item.Value)}'");
                            break;
                        case SearchOperatorTypes.NotEquals:
                            filter_conditions.Add(@$"{item.Field} ne '{EscapeFilterValue(item.Value)}'");
                            break;
                        case SearchOperatorTypes.LessThan:
                            filter_conditions.Add(@$"{item.Field} lt '{EscapeFilterValue(item.Value)}'");
                            break;
                        case SearchOperatorTypes.LessThanOrEquals:
                            filter_conditions.Add(@$"{item.Field} le '{EscapeFilterValue(item.Value)}'");
                            break;
                        case SearchOperatorTypes.GreaterThan:
                            filter_conditions.Add(@$"{item.Field} gt '{EscapeFilterValue(item.Value)}'");
                            break;
                        case SearchOperatorTypes.GreaterThanOrEquals:
                            filter_conditions.Add(@$"{item.Field} ge '{EscapeFilterValue(item.Value)}'");
                            break;
                    }
                }

                var request = _service.Users.Request();

                // And sends both parts together. For Or, the check above means at most one list is
                // non-empty. When both lists are empty, no filter or search is set and every user
                // is returned.
                if (search_expression is AndSearchExpression)
                {
                    if (filter_conditions.Any())
                        request = request.Filter(string.Join(" and ", filter_conditions));

                    if (search_conditions.Any())
                        request = request.SearchContainsAnd(search_conditions);
                }
                else if (search_expression is OrSearchExpression)
                {
                    if (filter_conditions.Any())
                    {
                        request = request.Filter(string.Join(" or ", filter_conditions));
                    }
                    else if (search_conditions.Any())
                    {
                        request = request.SearchContainsOr(search_conditions);
                    }
                }
                else
                {
                    // Any expression that is neither And nor Or fails here before a request is
                    // sent; the message carries its type name.
                    return ClientResult<List<User>>.Error("Unsupported search type " + search_expression?.GetType()?.Name);
                }

                // Same select handling as GetUserAsync, including appending to the caller's list.
                if (properties?.Any() == true)
                {
                    if (!properties.Contains("Id"))
                        properties.Add("Id");

                    if (!properties.Contains("DisplayName"))
                        properties.Add("DisplayName");

                    if (!properties.Contains("Mail"))
                        properties.Add("Mail");

                    var select = string.Join(",", properties);

                    request = request.Select(select);
                }
                else
                {
                    request = request.Select("id,displayname,mail");
                }

                request = request.Top(PAGE_SIZE);

                // Concat only chains the pages lazily. The pages are already fetched by then, so
                // ToList at the end just flattens them into one list.
                var users = Enumerable.Empty<User>();

                while (request != null)
                {
                    var list_page = await request.GetAsync(cancellation_token).ConfigureAwait(false);

                    users = users.Concat(list_page);

                    request = list_page.NextPageRequest;
                }

                return ClientResult.Ok(users.ToList());
            }
            catch (Exception ex)
            {
                return ProcessException<List<User>>(ex);
            }
        }

        /// <summary>
        /// Returns every user whose displayName contains user_name, reading all pages. The term is
        /// passed to SearchContains as given, with no quoting done here.
        /// </summary>
        public async Task<ClientResult<List<User>>> SearchUsersAsync(string user_name, CancellationToken cancellation_token = default)
        {
            try
            {
                var request = _service
                    .Users
                    .Request()
                    .Select("id,displayname,mail")
                    .SearchContains("displayName", user_name)
                    .Top(PAGE_SIZE);

                var users = Enumerable.Empty<User>();

                while (request != null)
                {
                    var list_page = await request.GetAsync(cancellation_token).ConfigureAwait(false);

                    users = users.Concat(list_page);

                    request = list_page.NextPageRequest;
                }

                return ClientResult.Ok(users.ToList());
            }
            catch (Exception ex)
            {
                return ProcessException<List<User>>(ex);
            }
        }

        /// <summary>
        /// Chooses the root of every user-scoped request. An id selects Users[id], and null or
        /// empty selects Me, except under ServicePrincipal permissions, where an ArgumentException
        /// is thrown instead. Callers invoke it inside their try blocks so the throw becomes an
        /// Error result; FileIsInUse(string) does not and lets it propagate.
        /// </summary>
        private IUserRequestBuilder GetUserRequestBuilder(string user_id) => string.IsNullOrEmpty(user_id)
            ? PermissionsType switch
            {
                PermissionTypes.ServicePrincipal => throw new ArgumentException("A valid user id is required to perform this operation"),
                _ => _service.Me,
            }
            : _service.Users[user_id];

        public async Task<ClientResult<List<Site>>> GetSitesAsync(CancellationToken cancellation_token = default)
        {
            try
            {
                // The root site is fetched with its sites collection expanded in the same request,
                // and only those child sites are returned, not the root itself. If the response
                // carries no collection, AddRange throws and the catch turns that into an error.
                var result = await _service.Sites["root"].Request().Expand("sites").GetAsync(cancellation_token).ConfigureAwait(false);

                var sites = new List<Site>();

                sites.AddRange(result.Sites);

                return ClientResult.Ok(sites);
            }
            catch (Exception ex)
            {
                return ProcessException<List<Site>>(ex);
            }
        }

        public async Task<ClientResult<Site>> GetSiteAsync(string site_id, CancellationToken cancellation_token = default)
        {
            try
            {
                // The id goes into the path unchanged, so the literal "root" used by GetSitesAsync
                // works here as well as a full site id.
                var result = await _service.Sites[site_id].Request().GetAsync(cancellation_token).ConfigureAwait(false);

                return ClientResult.Ok(result);
            }
            catch (Exception ex)
            {
                return ProcessException<Site>(ex);
            }
        }

        public async Task<ClientResult<List<Drive>>> GetSiteDrivesAsync(string site_id, CancellationToken cancellation_token = default)
        {
            try
            {
                // The nested expand returns each drive with its root item in one request, so
                // callers can read Drive.Root without a further call.
                var result = await _service.Sites[site_id].Request().Expand("drives($expand=root)").GetAsync(cancellation_token).ConfigureAwait(false);

                return ClientResult.Ok(result.Drives.ToList());
            }
            catch (Exception ex)
            {
                return ProcessException<List<Drive>>(ex);
            }
        }

        public async Task<ClientResult<List<Drive>>> GetDrivesAsync(string user_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                // Drives come back with their root items expanded; only the page in this single
                // response is returned, as NextPageRequest is not followed.
                var drives = await GetUserRequestBuilder(user_id).Drives.Request().Expand("root").GetAsync(cancellation_token).ConfigureAwait(false);

                return ClientResult.Ok(drives.ToList());
            }
            catch (Exception ex)
            {
                return ProcessException<List<Drive>>(ex);
            }
        }

        public async Task<ClientResult<Drive>> GetUserDriveAsync(string user_id, CancellationToken cancellation_token = default)
        {
            try
            {
                // A null user_id still works here and targets the caller's own default drive
                // through Me.
                var result = await GetUserRequestBuilder(user_id).Drive.Request().Expand("root").GetAsync(cancellation_token).ConfigureAwait(false);

                return ClientResult.Ok(result);
            }
            catch (Exception ex)
            {
                return ProcessException<Drive>(ex);
            }
        }

        public async Task<ClientResult<Drive>> GetDriveAsync(string drive_id, string user_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                var result = await GetUserRequestBuilder(user_id).Drives[drive_id].Request().GetAsync(cancellation_token).ConfigureAwait(false);

                return ClientResult.Ok(result);
            }
            catch (Exception ex)
            {
                return ProcessException<Drive>(ex);
            }
        }

        /// <summary>
        /// Resolves one drive item from the four null combinations of file_id and drive_id. Neither
        /// gives the default drive's root, only drive_id gives that drive's root, only file_id
        /// gives the item on the default drive, and both give the item on the named drive.
        /// CreateFolderAsync, DownloadFileAsync, DeleteObjectAsync and RenameObjectAsync all start
        /// from this lookup.
        /// </summary>
        public async Task<ClientResult<DriveItem>> GetFileAsync(string file_id = null, string drive_id = null, string user_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                var request_builder = GetUserRequestBuilder(user_id);

                IDriveItemRequest request = null;

                if ((file_id == null) && (drive_id == null))
                {
                    request = request_builder.Drive.Root.Request();
                }
                else if ((file_id == null) && (drive_id != null))
                {
                    request = request_builder.Drives[drive_id].Root.Request();
                }
                else if ((file_id != null) && (drive_id == null))
                {
                    request = request_builder.Drive.Items[file_id].Request();
                }
                else
                {
                    request = request_builder.Drives[drive_id].Items[file_id].Request();
                }

                var result = await request.GetAsync(cancellation_token).ConfigureAwait(false);

                return ClientResult.Ok(result);
            }
            catch (Exception ex)
            {
                return ProcessException<DriveItem>(ex);
            }
        }

        /// <summary>
        /// A null drive_id means the default drive of the user or the caller.
        /// </summary>
        public async Task<ClientResult<List<DriveItem>>> SearchAsync(string search_term, string parent_folder_id = null, string drive_id = null, string user_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                var request_builder = GetUserRequestBuilder(user_id);

                IDriveItemSearchRequest request = null;

                // A null parent_folder_id searches from the root of the chosen drive. Unlike
                // SearchFoldersAsync and SearchDocumentsAsync, no facet filter is applied, so
                // files and folders both come back.
                if (parent_folder_id == null)
                {
                    _logger.LogInformation("Searching Microsoft OneDrive root for folders and/or documents with names matching '" + search_term + "'");
                    request = (drive_id == null ? request_builder.Drive.Root : request_builder.Drives[drive_id].Root).Search(search_term).Request();
                }
                else
                {
                    _logger.LogInformation($"Searching Microsoft OneDrive folder '{parent_folder_id}' for folders and/or documents with names matching '{search_term}'");
                    request = (drive_id == null ? request_builder.Drive.Items[parent_folder_id] : request_builder.Drives[drive_id].Items[parent_folder_id]).Search(search_term).Request();
                }

                // Only the results in this one response are returned; NextPageRequest is not
                // followed, here or in the folder and document searches.
                var result = await request.GetAsync(cancellation_token).ConfigureAwait(false);

                return ClientResult.Ok(result.ToList());
            }
            catch (Exception ex)
            {
                return ProcessException<List<DriveItem>>(ex);
            }
        }

        public async Task<ClientResult<List<DriveItem>>> SearchFoldersAsync(string search_term, string parent_folder_id = null, string drive_id = null, string user_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                var request_builder = GetUserRequestBuilder(user_id);

                IDriveItemSearchRequest request = null;

                // The same four-way choice as GetFileAsync, with the parent folder in place of the
                // item.
                if ((parent_folder_id == null) && (drive_id == null))
                {
                    _logger.LogInformation("Searching Microsoft OneDrive root of default Drive for folders with names matching '" + search_term + "'");
                    request = request_builder.Drive.Root.Search(search_term).Request();
                }
                else if ((parent_folder_id == null) && (drive_id != null))
                {
                    _logger.LogInformation($"Searching Microsoft OneDrive root of Drive '{drive_id}' for folders with names matching '{search_term}'");
                    request = request_builder.Drives[drive_id].Root.Search(search_term).Request();
                }
                else if ((parent_folder_id != null) && (drive_id == null))
                {
                    _logger.LogInformation($"Searching Microsoft OneDrive folder '{parent_folder_id}' for folders with names matching '{search_term}'");
                    request = request_builder.Drive.Items[parent_folder_id].Search(search_term).Request();
                }
                else
                {
                    _logger.LogInformation($"Searching Microsoft OneDrive root of Drive '{drive_id}' and Folder '{parent_folder_id}' for folders with names matching '{search_term}'");
                    request = request_builder.Drives[drive_id].Items[parent_folder_id].Search(search_term).Request();
                }

                // The filter keeps only items that carry a folder facet, and the request applies
                // it, so matching files are not returned at all.
                var result = await request.Filter("folder ne null").GetAsync(cancellation_token).ConfigureAwait(false);

                return ClientResult.Ok(result.ToList());
            }
            catch (Exception ex)
            {
                return ProcessException<List<DriveItem>>(ex);
            }
        }

        public async Task<ClientResult<List<DriveItem>>> SearchDocumentsAsync(string search_term, string parent_folder_id = null, string drive_id = null, string user_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                var request_builder = GetUserRequestBuilder(user_id);

                IDriveItemSearchRequest request = null;

                if ((parent_folder_id == null) && (drive_id == null))
                {
                    _logger.LogInformation("Searching Microsoft OneDrive root of default Drive for documents with names matching '" + search_term + "'");
                    request = request_builder.Drive.Root.Search(search_term).Request();
                }
                else if ((parent_folder_id == null) && (drive_id != null))
                {
                    _logger.LogInformation($"Searching Microsoft OneDrive root of Drive '{drive_id}' for documents with names matching '{search_term}'");
                    request = request_builder.Drives[drive_id].Root.Search(search_term).Request();
                }
                else if ((parent_folder_id != null) && (drive_id == null))
                {
                    _logger.LogInformation($"Searching Microsoft OneDrive folder '{parent_folder_id}' for documents with names matching '{search_term}'");
                    request = request_builder.Drive.Items[parent_folder_id].Search(search_term).Request();
                }
                else
                {
                    _logger.LogInformation($"Searching Microsoft OneDrive root of Drive '{drive_id}' and Folder '{parent_folder_id}' for documents with names matching '{search_term}'");
                    request = request_builder.Drives[drive_id].Items[parent_folder_id].Search(search_term).Request();
                }

                // Keeps only items with a file facet, so folders are excluded; an item with
                // neither facet matches neither this search nor the folder search.
                var result = await request.Filter("file ne null").GetAsync(cancellation_token).ConfigureAwait(false);

                return ClientResult.Ok(result.ToList());
            }
            catch (Exception ex)
            {
                return ProcessException<List<DriveItem>>(ex);
            }
        }

        public async Task<ClientResult<List<DriveItem>>> GetFolderChildrenAsync(string folder_id = null, string drive_id = null, string user_id = null, bool include_files = true, CancellationToken cancellation_token = default)
        {
            try
            {
                _logger.LogInformation("Querying Microsoft OneDrive files and directories");

                var request_builder = GetUserRequestBuilder(user_id);

                IDriveItemChildrenCollectionRequest request = null;

                // The same four-way resolution as GetFileAsync, with a null folder_id meaning the
                // root of the chosen drive.
                if ((folder_id == null) && (drive_id == null))
                {
                    request = request_builder.Drive.Root.Children.Request();
                }
                else if ((folder_id == null) && (drive_id != null))
                {
                    request = request_builder.Drives[drive_id].Root.Children.Request();
                }
                else if ((folder_id != null) && (drive_id == null))
                {
                    request = request_builder.Drive.Items[folder_id].Children.Request();
                }
                else
                {
                    request = request_builder.Drives[drive_id].Items[folder_id].Children.Request();
                }

                // Every page of children is followed, and the
                // cancellation token is not passed to any request.
                if (include_files)
                {
                    var all_children = await GetAllChildrenAsync(request).ConfigureAwait(false);

                    return ClientResult.Ok(all_children);
                }
                else
                {
                    // The folder filter goes on the first request and so applies to every page
                    // that GetAllChildrenAsync follows.
                    var folder_children = await GetAllChildrenAsync(request.Filter("folder ne null")).ConfigureAwait(false);

                    return ClientResult.Ok(folder_children);
                }
            }
            catch (Exception ex)
            {
                return ProcessException<List<DriveItem>>(ex);
            }
        }

        #region Upload services
        /// <summary>
        /// Uploads a local file into a folder through a Graph upload session. The target folder is
        /// chosen like in GetFileAsync and fetched first. That way an id that is not a folder fails
        /// before any content is sent. The item name comes from file.Name or, when that is null,
        /// from file_path, and the extension of file_path is always appended to it.
        /// </summary>
        public async Task<ClientResult<DriveItem>> UploadFileAsync(string file_path, DriveItem file, string upload_folder_id = null, string drive_id = null, string user_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                var request_builder = GetUserRequestBuilder(user_id);

                IDriveItemRequestBuilder folder_request_builder = null;

                if ((upload_folder_id == null) && (drive_id == null))
                {
                    folder_request_builder = request_builder.Drive.Root;
                }
                else if ((upload_folder_id == null) && (drive_id != null))
                {
                    folder_request_builder = request_builder.Drives[drive_id].Root;
                }
                else if ((upload_folder_id != null) && (drive_id == null))
                {
                    folder_request_builder = request_builder.Drive.Items[upload_folder_id];
                }
                else
                {
                    folder_request_builder = request_builder.Drives[drive_id].Items[upload_folder_id];
                }

                // Fetching the folder also proves it exists. An unknown id throws and becomes an
                // error result, while an id naming a file reaches the else branch below.
                var folder = await folder_request_builder.Request().GetAsync(cancellation_token).ConfigureAwait(false);

                if ((await DirectoryExistsAsync(folder).ConfigureAwait(false)).Value == true)
                {
                    _logger.LogInformation("Attempting to upload document to folder " + folder.Id);

                    // Example: C:\in\report.pdf gives file_name report and file_extension .pdf; a
                    // path without an extension gives an empty extension.
                    var file_name = Path.GetFileNameWithoutExtension(file_path);
                    var file_extension = Path.GetExtension(file_path);

                    var mime_type = MimeTypeMapper.Instance.QueryMimeType(file_extension);

                    if (file is null)
                    {
                        file = new()
                        {
                            Name = file_name,
                            File = new() { MimeType = mime_type },
                        };
                    }
                    else
                    {
                        // A caller-supplied Name is kept, but the MIME type is always overwritten
                        // from the local extension. Name is combined with that extension below, so
                        // Name report.pdf with a .pdf path uploads as report.pdf.pdf.
                        file.Name ??= file_name;

                        if (file.File is null)
                        {
                            file.File = new() { MimeType = mime_type };
                        }
                        else
                        {
                            file.File.MimeType = mime_type;
                        }
                    }

                    // The local file is opened only after the folder check passes. The using
                    // declaration keeps the stream open until the upload task below has read it
                    // and the method returns.
                    using var file_stream = new FileStream(file_path, FileMode.Open, FileAccess.Read);

                    // With the conflict behaviour set to fail, creating a session for a name
                    // already in the folder throws, and the catch returns that as an error.
                    var item_properties = new DriveItemUploadableProperties
                    {
                        AdditionalData = new Dictionary<string, object>()
                        {
                            //fail if existing file exists ... we don't append or overwrite
                            ["@microsoft.graph.conflictBehavior"] = "fail"
                        },
                    };

                    // ItemWithPath addresses the new item by name under the chosen folder, so the
                    // session is bound to that folder and name before any bytes are sent.
                    var upload_session = await folder_request_builder
                        .ItemWithPath(file.Name + file_extension)
                        .CreateUploadSession(item_properties)
                        .Request()
                        .PostAsync(cancellation_token)
                        .ConfigureAwait(false);

                    // The upload task gets its own client, built with no authentication handler
                    // and separate from _service.
                    var graph_client_factory = new GraphServiceClientFactory(_logger);
                    var graph_client = graph_client_factory.Create(null);

                    var max_chunk_size = -1;

                    var upload_task = new LargeFileUploadTask<DriveItem>(upload_session, file_stream, max_chunk_size, graph_client);

                    var upload_result = await upload_task.UploadAsync(null, 3).ConfigureAwait(false);

                    // A false UploadSucceeded gives a plain Error, while exceptions raised during
                    // the upload go through ProcessException instead.
                    if (upload_result.UploadSucceeded)
                    {
                        _logger.LogInformation("Upload file completed");
                        return ClientResult.Ok(upload_result.ItemResponse);
                    }
                    else
                    {
                        _logger.LogWarning("Upload file failed");
                        return ClientResult<DriveItem>.Error("Upload file failed");
                    }
                }
                else
                {
                    // upload_folder_id is null when the default root was chosen, and the message
                    // then shows empty parentheses.
                    _logger.LogWarning("Upload folder id (" + upload_folder_id + ") is not valid");
                    return ClientResult<DriveItem>.Error("Upload folder id (" + upload_folder_id + ") is not valid");
                }
            }
            catch (Exception ex)
            {
                return ProcessException<DriveItem>(ex);
            }
        }

        /// <summary>
        /// Overwrites the content of an existing item with a local file, sending the whole stream
        /// in one PUT. The stream is opened before anything else, so a missing local file fails
        /// before any request.
        /// </summary>
        public async Task<ClientResult<DriveItem>> ReplaceFileAsync(string file_path, string file_id, string comment = null, string drive_id = null, string user_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                using var stream = new FileStream(file_path, FileMode.Open, FileAccess.Read);

                var request_builder = GetUserRequestBuilder(user_id);

                IDriveItemContentRequest request = null;

                // Without drive_id the item is looked up on the default drive of the user or
                // caller.
                if (drive_id == null)
                {
                    request = request_builder.Drive.Items[file_id].Content.Request();
                }
                else
                {
                    request = request_builder.Drives[drive_id].Items[file_id].Content.Request();
                }

                var result = await request.PutAsync<DriveItem>(stream, cancellation_token, HttpCompletionOption.ResponseContentRead).ConfigureAwait(false);

                return ClientResult.Ok(result);
            }
            catch (Exception ex)
            {
                return ProcessException<DriveItem>(ex);
            }
        }

        /// <summary>
        /// Overload that lets both the item name and the MIME type come entirely from file_path.
        /// </summary>
        public Task<ClientResult<DriveItem>> UploadFileAsync(string file_path, string upload_folder_id = null, string drive_id = null, string user_id = null, CancellationToken cancellation_token = default)
        {
            return UploadFileAsync(file_path, file: null, upload_folder_id, drive_id, user_id, cancellation_token);
        }
        #endregion

        /// <summary>
        /// Creates an empty folder as a child of parent_folder_id, or of the root when that is
        /// null. The parent is loaded first through GetFileAsync, which also confirms that it
        /// exists.
        /// </summary>
        public async Task<ClientResult<DriveItem>> CreateFolderAsync(string name, string parent_folder_id = null, string drive_id = null, string user_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                var parent_folder_result = await GetFileAsync(parent_folder_id, drive_id, user_id, cancellation_token).ConfigureAwait(false);

                if (parent_folder_result.Success == true)
                {
                    var parent_folder = parent_folder_result.Value;

                    _logger.LogInformation("Attempting to create folder in folder " + parent_folder.Id);

                    var folder = new DriveItem
                    {
                        Name = name,
                        Folder = new(),
                    };

                    // The add is sent to the drive recorded in the parent's ParentReference and to
                    // the parent's own id, not to the drive_id argument.
                    folder = await GetUserRequestBuilder(user_id)
                        .Drives[parent_folder.ParentReference.DriveId]
                        .Items[parent_folder.Id]
                        .Children
                        .Request()
                        .AddAsync(folder, cancellation_token)
                        .ConfigureAwait(false);

                    if (folder is not null)
                    {
                        _logger.LogInformation("Create folder completed");
                        return ClientResult.Ok(folder);
                    }
                    else
                    {
                        _logger.LogWarning("Create folder failed");
                        return ClientResult<DriveItem>.Error("Create folder failed");
                    }
                }
                else
                {
                    // A cancelled lookup is passed back without a warning and keeps its cancelled
                    // state. Other failures are logged and passed back converted to the DriveItem
                    // result type.
                    if (!parent_folder_result.Cancelled)
                    {
                        _logger.LogWarning("Parent folder is not found");
                    }

                    return parent_folder_result.AsType<DriveItem>();
                }
            }
            catch (Exception ex)
            {
                return ProcessException<DriveItem>(ex);
            }
        }

        /// <summary>
        /// Blocking lookup on the default drive only, ignoring any other drive. Unlike the public
        /// methods, it has no try, so exceptions, including the ServicePrincipal argument error,
        /// reach the caller.
        /// </summary>
        private bool FileIsInUse(string file_id, string user_id = null)
        {
            var file = GetUserRequestBuilder(user_id)
                .Drive
                .Items[file_id]
                .Request()
                .GetAsync()
                .GetAwaiter()
                .GetResult();

            return FileIsInUse(file);
        }

        /// <summary>
        /// LastModifiedDateTime is a nullable DateTimeOffset, so DateTime.Now is converted using
        /// the local offset. A change 10 seconds ago counts as in use and one 45 seconds ago does
        /// not. A missing timestamp compares false and counts as not in use.
        /// </summary>
        private bool FileIsInUse(DriveItem file)
        {
            //the best we can do is see if the file has changed in the last 30 seconds ... there isn't a status or lock property
            return file.LastModifiedDateTime > DateTime.Now.AddSeconds(-30);
        }

        /// <summary>
        /// A failed lookup, such as an unknown id, becomes an error result rather than Ok(false);
        /// only an existing item that is not a folder gives Ok(false).
        /// </summary>
        public async Task<ClientResult<bool>> DirectoryExistsAsync(string directory_id, string drive_id = null, string user_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                var request_builder = GetUserRequestBuilder(user_id);

                IDriveItemRequest request = null;

                if (drive_id == null)
                {
                    request = request_builder.Drive.Items[directory_id].Request();
                }
                else
                {
                    request = request_builder.Drives[drive_id].Items[directory_id].Request();
                }

                var directory = await request.GetAsync(cancellation_token).ConfigureAwait(false);

                return await DirectoryExistsAsync(directory).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return ProcessException<bool>(ex);
            }
        }

        /// <summary>
        /// Completes synchronously: null gives Ok(false) and any other item gives Ok with the
        /// IsDirectory test, so awaiting it never waits on a request.
        /// </summary>
        public Task<ClientResult<bool>> DirectoryExistsAsync(DriveItem folder)
        {
            if (folder != null)
            {
                return Task.FromResult(result: ClientResult.Ok(IsDirectory(folder)));
            }
            else
            {
                return Task.FromResult(result: ClientResult.Ok(false));
            }
        }

        /// <summary>
        /// An item counts as a directory only when it carries a folder facet; a null item is not a
        /// directory.
        /// </summary>
        public static bool IsDirectory(DriveItem folder)
        {
            return folder?.Folder != null;
        }

        /// <summary>
        /// Downloads one item into output_directory and returns the local path, optionally deleting
        /// the server copy afterwards. In order, it fetches the metadata and builds a sanitized
        /// local name, then picks a path that leaves an existing local file alone. It refuses
        /// recently modified items, streams the content to a new file, and deletes on the server
        /// only after the copy completes.
        /// </summary>
        public async Task<ClientResult<string>> DownloadFileAsync(string file_id, string output_directory, bool delete_server_file, string drive_id = null, string user_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                var file_result = await GetFileAsync(file_id, drive_id, user_id, cancellation_token).ConfigureAwait(false);

                if (!file_result.Success)
                    return file_result.AsType<string>();

                var file = file_result.Value;

                // For a folder, or any item without a file facet, file.File is null and this
                // throws, which the catch returns as an error. An unmapped MIME type gives an
                // empty extension.
                var file_extension = MimeTypeMapper.Instance.QueryExtension(file.File.MimeType)?.TrimStart('.') ?? "";
                
                var file_name = new InvalidCharacters(_logger).RemoveFromFilename(file.Name);

                // The extension is appended only when the sanitized name has none. invoice with a
                // MIME type mapped to .pdf becomes invoice.pdf, while report.docx stays as it is,
                // whatever its MIME type.
                if (string.IsNullOrEmpty(Path.GetExtension(file_name)) && !string.IsNullOrEmpty(file_extension))
                {
                    file_name = file_name + "." + file_extension;
                }

                var output_file_path = Path.Combine(output_directory, file_name);
                
                // An existing local file is not overwritten; a versioned path from
                // UniqueFilePathGenerator is used instead. The existence check and the CreateNew
                // open below are separate steps, so a file that appears in between makes the open
                // throw and the call return an error.
                if (File.Exists(output_file_path))
                {
                    output_file_path = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(output_file_path, 0);
                    _logger.LogInformation($"Downloading Microsoft OneDrive file {file.Id} to {output_file_path} as a local file already exists with the same name");
                }

                // The in-use test uses the metadata already fetched, so it makes no second
                // request.
                if (!FileIsInUse(file))
                {
                    _logger.LogInformation("Downloading Microsoft OneDrive file " + file.Id + " binary data, size = " + ByteFormatter.FormatValue((int)file.Size.Value, ByteFormats.Auto));

                    var download_success = false;

                    // The content is read from the drive in the item's ParentReference rather than
                    // from the drive_id argument.
                    var request = GetUserRequestBuilder(user_id)
                        .Drives[file.ParentReference.DriveId]
                        .Items[file.Id]
                        .Content
                        .Request();

                    // The local file is created before the content is requested, and CreateNew
                    // throws if the path already exists.
                    using var file_stream = new FileStream(output_file_path, FileMode.CreateNew);

                    var stream = await request
                        .GetAsync(cancellation_token, HttpCompletionOption.ResponseContentRead)
                        .ConfigureAwait(false);

                    using (stream)
                    {
                        // The copy is synchronous, and cancellation_token is not consulted while
                        // it runs.
                        stream.CopyTo(file_stream);
                        download_success = true;
                    }

                    if (download_success)
                    {
                        // The server copy is removed through DeleteObjectAsync, which re-fetches
                        // the item and repeats the in-use check before deleting.
                        if (delete_server_file)
                        {
                            _logger.LogInformation("Deleting Microsoft OneDrive file - " + file.Id);
                            var delete_result = await DeleteObjectAsync(file.Id, drive_id, user_id, cancellation_token).ConfigureAwait(false);

                            // A failed delete returns that failure in place of the path, so the
                            // caller never receives a path for a file whose server copy still
                            // exists.
                            if (!delete_result.Success)
                            {
                                //remove the successfully transferred file as we are not returning it
                                _logger.LogInformation("Removing local copy of file " + output_file_path);
                                new LoggedSafeFileDeleter(_logger).Delete(output_file_path);

                                if (!delete_result.Cancelled)
                                    _logger.LogWarning("Failed to delete Microsoft OneDrive file " + file.Id);

                                return delete_result.AsType<string>();
                            }
                        }

                        return ClientResult.Ok(output_file_path);
                    }
                    else
                    {
                        _logger.LogWarning("Downloading of Microsoft OneDrive file " + file.Id + " has failed");
                        return ClientResult<string>.Error("Downloading of Microsoft OneDrive file " + file.Id + " has failed");
                    }
                }
                else
                {
                    _logger.LogInformation("Not downloading Microsoft OneDrive file " + file.Id + ", it appears to have changed recently");
                    return ClientResult<string>.Error("Not downloading Microsoft OneDrive file " + file.Id + ", it appears to have changed recently");
                }
            }
            catch (Exception ex)
            {
                return ProcessException<string>(ex);
            }
        }

        /// <summary>
        /// Batch download. GetDownloadFilenames sorts the folder's files into a download list and a
        /// delete list. Downloads run first in listing order, then delete-list files are removed
        /// from the server without being downloaded. Processing stops at the first failure and
        /// returns it, and files already downloaded stay on disk although their paths are not
        /// returned.
        /// </summary>
        public async Task<ClientResult<List<string>>> DownloadFilesAsync(string folder_id, string download_matching_wildcards, string delete_matching_wildcards, string output_directory, bool delete_server_file, int file_count_limit, string drive_id = null, string user_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                // GetDownloadFilenames blocks on its Graph calls and catches its own exceptions,
                // reporting only false, so the details are in the log rather than in this result.
                if (!GetDownloadFilenames(folder_id, drive_id, user_id, download_matching_wildcards, delete_matching_wildcards, file_count_limit, out var file_ids_to_download, out var file_ids_to_delete))
                {
                    return ClientResult<List<string>>.Error("Unable to get filenames from Microsoft OneDrive directory");
                }

                var output_file_paths = new List<string>();

                foreach (var file_id in file_ids_to_download)
                {
                    var file_result = await DownloadFileAsync(file_id, output_directory, delete_server_file, drive_id, user_id, cancellation_token).ConfigureAwait(false);

                    if (!file_result.Success)
                    {
                        return file_result.AsType<List<string>>();
                    }

                    output_file_paths.Add(file_result.Value);
                }

                foreach (var file_id in file_ids_to_delete)
                {
                    var result = await DeleteObjectAsync(file_id, drive_id, user_id, cancellation_token).ConfigureAwait(false);

                    if (!result.Success)
                    {
                        return result.AsType<List<string>>();
                    }
                }

                return ClientResult.Ok(output_file_paths);
            }
            catch (Exception ex)
            {
                return ProcessException<List<string>>(ex);
            }
        }

        private bool GetDownloadFilenames(string folder_id, string drive_id, string user_id,
            string download_matching_wildcards, string delete_matching_wildcards, int file_count_limit,
            out List<string> files_to_download, out List<string> files_to_delete)
        {
            files_to_download = new();
            files_to_delete = new();

            try
            {
                // An empty or null download pattern means match everything.
                // delete_matching_wildcards has no default, so a null there makes Split throw and
                // the method return false.
                if (string.IsNullOrEmpty(download_matching_wildcards))
                    download_matching_wildcards = "*.*";

                // Separators are tried in array order at each position: *.pdf||*.csv splits on the
                // single pipes with the empty piece dropped, and *.pdf || *.csv splits on the
                // spaced form. Dots are escaped before * becomes .*, so *.pdf becomes .*\.pdf;
                // reversing the order would escape the dot of .* itself. Other regex characters
                // such as ? or + stay as regex syntax.
                var all_download_regex = download_matching_wildcards.Split(new string[] { "|", "||", " || " }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => x.Replace(".", @"\.").Replace("*", ".*"));

                var all_delete_regex =  delete_matching_wildcards.Split(new string[] { "|", "||", " || " }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => x.Replace(".", @"\.").Replace("*", ".*"));

                var all_file_regex = all_download_regex.Concat(all_delete_regex);

                // The download and delete patterns are anchored together, so "^(.*\.pdf|scan_.*)$"
                // must match the whole server name, unless that name has no extension. It only
                // preselects candidates; the Wildcard checks below decide which list a file joins.
                var filter_regex = "^(" + string.Join("|", all_file_regex) + ")$";

                var file_regex = new Regex(filter_regex);

                // Every page of folder children is read. Folders are dropped here, before the
                // count.
                var files = GetFolderChildrenAsync(folder_id, drive_id, user_id).GetAwaiter().GetResult().Value
                    .Where(x => !IsDirectory(x))
                    .Where(x => file_regex.IsMatch(x.Name) || string.IsNullOrEmpty(Path.GetExtension(x.Name)));

                // A limit of zero or less means no limit; otherwise at most that many candidates
                // are taken, in listing order. Example: limit 5 with 12 candidates takes the first
                // 5. files is a lazy query over children already fetched, so Count and the loop
                // each rerun the filters but send no further requests.
                var file_count = file_count_limit <= 0 ? files.Count() : file_count_limit;

                // The limit applies before the in-use check, so skipped files still use up slots.
                // With limit 5 and two of those files changed in the last 30 seconds, at most 3
                // ids are returned.
                foreach (var file in files.Take(file_count))
                {
                    // A file changed in the last 30 seconds goes into neither list.
                    if ((DirectoryExistsAsync(file).GetAwaiter().GetResult().Value == false) && (FileIsInUse(file) == false))
                    {
                        var file_name = new InvalidCharacters(_logger).RemoveFromFilename(file.Name);

                        // As in DownloadFileAsync, an unknown or missing MIME type gives an empty extension,
                        // so no extension is added below.
                        var file_extension = MimeTypeMapper.Instance.QueryExtension(file.File?.MimeType)?.TrimStart('.') ?? "";

                        if (string.IsNullOrEmpty(Path.GetExtension(file_name)) && !string.IsNullOrEmpty(file_extension))
                        {
                            file_name = file_name + "." + file_extension;
                        }

                        // The Wildcard checks see the sanitized name with any appended extension,
                        // while the regex above saw the raw server name, so a file can pass one
                        // test and fail the other.
                        var download_match = new Wildcard(download_matching_wildcards);
                        var delete_match = new Wildcard(delete_matching_wildcards);

                        // Download is tested first, so a name matching both pattern sets is only
                        // downloaded and never put on the delete list.
                        if (download_match.MatchesFilename(file_name, true))
                        {
                            _logger.LogDebug($"Adding Microsoft OneDrive file (name: {file.Name}, id: {file.Id}) to download filenames");
                            files_to_download.Add(file.Id);
                        }
                        else if (delete_match.MatchesFilename(file_name, true))
                        {
                            _logger.LogDebug($"Adding Microsoft OneDrive file (name: {file.Name}, id: {file.Id}) to delete filenames");
                            files_to_delete.Add(file.Id);
                        }
                        else
                        {
                            _logger.LogDebug($"Not downloading or deleting Microsoft OneDrive file (name: {file.Name}, id: {file.Id})");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the blocking Graph calls, is logged and reported
                // as false. The out lists may already hold some ids, and DownloadFilesAsync
                // ignores them on false.
                _logger.LogWarning(ex, ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes one item after re-reading it through GetFileAsync, and refuses with an error
        /// when it was modified in the last 30 seconds.
        /// </summary>
        public async Task<ClientResult> DeleteObjectAsync(string file_id, string drive_id = null, string user_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                var file_result = await GetFileAsync(file_id, drive_id, user_id, cancellation_token).ConfigureAwait(false);
                // A failed lookup is returned as is, so a cancelled or unauthorised state reaches
                // the caller unchanged.
                if (!file_result.Success)
                    return file_result;

                var file = file_result.Value;

                if ((FileIsInUse(file) == false))
                {
                    _logger.LogInformation("Deleting Microsoft OneDrive file " + file.Id);

                    // The drive comes from the item's ParentReference rather than drive_id, so the
                    // item is deleted from the drive where GetFileAsync found it.
                    await GetUserRequestBuilder(user_id)
                        .Drives[file.ParentReference.DriveId]
                        .Items[file.Id]
                        .Request()
                        .DeleteAsync(cancellation_token)
                        .ConfigureAwait(false);

                    return ClientResult.Ok();
                }
                else
                {
                    _logger.LogInformation("Not deleting Microsoft OneDrive file " + file.Id + ", it appears to have changed recently");
                    return ClientResult.Error("Not deleting Microsoft OneDrive file " + file.Id + ", it appears to have changed recently");
                }
            }
            catch (Exception ex)
            {
                // ProcessException needs a type argument; object only serves to build a failed
                // result, which is returned as the non-generic ClientResult.
                return ProcessException<object>(ex);
            }
        }

        /// <summary>
        /// Renames an item by sending a DriveItem that carries only the new Name, so no other
        /// property is changed. The lookup first confirms the item exists and supplies its old name
        /// for the log; it is not given cancellation_token.
        /// </summary>
        public async Task<ClientResult<DriveItem>> RenameObjectAsync(string new_name, string object_id, string drive_id = null, string user_id = null, CancellationToken cancellation_token = default)
        {
            try
            {
                var get_file_result = await GetFileAsync(object_id, drive_id, user_id).ConfigureAwait(false);

                if (!get_file_result.Success)
                    return get_file_result;

                var file = get_file_result.Value;

                _logger.LogDebug($"Renaming object of id {object_id}, with name {file.Name} to {new_name}");

                var object_to_update = new DriveItem
                {
                    Name = new_name
                };

                // The update goes to drive_id when it is given, or else to the default drive of
                // the user or the caller, matching the lookup above.
                var request_builder = GetUserRequestBuilder(user_id);

                file = await (drive_id == null ? request_builder.Drive : request_builder.Drives[drive_id])
                    .Items[object_id]
                    .Request()
                    .UpdateAsync(object_to_update, cancellation_token)
                    .ConfigureAwait(false);

                if (file is not null)
                {
                    _logger.LogInformation("Rename object completed");
                    return ClientResult.Ok(file);
                }
                else
                {
                    _logger.LogWarning("Rename object failed");
                    return ClientResult<DriveItem>.Error("Rename object failed");
                }
            }
            catch (Exception ex)
            {
                return ProcessException<DriveItem>(ex);
            }
        }
    }
}
