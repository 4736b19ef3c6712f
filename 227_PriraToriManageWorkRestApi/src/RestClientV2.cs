/*
 * Wraps the v2 REST endpoints of a document management server for one customer and one library.
 * Each public method turns its arguments into a path under libraries/{LibraryId}/, plus query
 * parameters or a JSON body, and hands it to the GET, POST, PUT, PATCH, DELETE, stream or paging
 * helpers of BaseRestClient. Query objects pass through GetQueryParams, which fills in the
 * client-wide MaxResults as the page limit when the caller gave none; several methods also write
 * into the caller's query object before sending it. Some results are reshaped here: workspace
 * searches unwrap a SearchResponse into a flat list, folder searches are narrowed by security or a
 * wildcard description, and custom-attribute results get a WsType stamped on. The current user's
 * id is fetched once through users/me and cached for the private-folder and my-matters calls.
 */
using PriraTor.iManageWork.RestApi.Authentication;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.iManageWork.RestApi
{
  /// <summary>
  /// Client bound to one customer and one library; every relative path built below starts with
  /// libraries/{LibraryId}/ and is resolved against the customer-scoped base address handed to the
  /// base class.
  /// </summary>
  public class RestClientV2 : BaseRestClient, IRestClient
  {
    /// <summary>
    /// Server address exactly as passed in, without the api/v2/customers/{id}/ suffix, kept only so
    /// GetConnectionInfo can report it.
    /// </summary>
    readonly Uri _serverUrl;
    public string CustomerId { get; private set; }
    public string LibraryId { get; private set; }

    public RestClientV2(Uri base_url, ILogger logger,
      IAuthenticationHandler authentication_handler, string customer_id, string library_id, int max_results = 0, bool ignore_ssl_certificate_errors = false)
          : base(new Uri(base_url, $"api/v2/customers/{customer_id}/"), logger, authentication_handler, max_results, ignore_ssl_certificate_errors)
    {
      _serverUrl = base_url;
      CustomerId = customer_id;
      LibraryId = library_id;
    }

    /// <summary>
    /// Reports the unprefixed server URL together with the customer and library ids given to the
    /// constructor.
    /// </summary>
    public ConnectionInfo GetConnectionInfo() { return new ConnectionInfo(_serverUrl, CustomerId, LibraryId); }

    /// <summary>
    /// Each read of this property builds a new AdminApi around this client, so callers that need
    /// one instance should keep the returned value.
    /// </summary>
    public IAdminApi AdminApi => new AdminApi(this);

    /// <summary>
    /// Resolves the id lazily: the first call fetches users/me and stores the User in _currentUser,
    /// and later calls return the stored id without a request. SearchPrivateFoldersAsync and
    /// GetMyMattersAsync depend on this.
    /// </summary>
    public async Task<string> GetCurrentUserIdAsync(CancellationToken cancellation_token = default)
    {
      if (_currentUser == null)
      {
        Logger.LogInformation("Resolving current user id");
        ApiResponse<User> response = await GetMeAsync(cancellation_token).ConfigureAwait(false);
        _currentUser = response.Data;
      }
      return _currentUser.Id;
    }

    #region v2 REST API Search

    /// <summary>
    /// With a parent alias the search targets that class's subclasses endpoint; without one, the
    /// top-level classes list. Both go through GetQueryParams, so the MaxResults limit applies.
    /// </summary>
    public Task<ApiResponse<IList<Class>>> SearchClassesAsync(ClassesQueryParams search_params, string parent_alias = "", CancellationToken cancellation_token = default)
    {
      Dictionary<string, string> query_params = GetQueryParams(search_params);
      string url;
      if (!string.IsNullOrEmpty(parent_alias))
      {
        url = BuildUrlPath($"libraries/{LibraryId}/classes/{parent_alias}/subclasses", query_params);
        return GetAsync<ApiResponse<IList<Class>>>(url, cancellation_token);
      }
      else
      {
        url = BuildUrlPath($"libraries/{LibraryId}/classes", query_params);
        return GetAsync<ApiResponse<IList<Class>>>(url, cancellation_token);
      }
    }

    /// <summary>
    /// Search parameters become the query string; Limit is filled from MaxResults when unset or not
    /// positive.
    /// </summary>
    public Task<ApiResponse<IList<User>>> SearchUsersAsync(UsersQueryParams search_params, CancellationToken cancellation_token = default)
    {
      Dictionary<string, string> query_params = GetQueryParams(search_params);
      return GetAsync<ApiResponse<IList<User>>>(BuildUrlPath($"libraries/{LibraryId}/users", query_params), cancellation_token);
    }

    /// <summary>
    /// Document search is a POST whose body wraps the caller's filters. The limit here comes only
    /// from MaxResults: when MaxResults is 0 or negative, Limit is null rather than 0.
    /// </summary>
    public async Task<ApiResponse<IList<Document>>> SearchDocumentsAsync(DocumentsQueryParams search_params,
      CancellationToken cancellation_token = default)
    {
      DocumentsSearchQueryParams request = new()
      {
        Filters = search_params,
        Limit = MaxResults <= 0 ? null : MaxResults,
      };

      string url = $"libraries/{LibraryId}/documents/search";
      return await PostAsync<DocumentsSearchQueryParams, ApiResponse<IList<Document>>>(url, request, cancellation_token).ConfigureAwait(false);
    }

    /// <summary>
    /// Sets Owner on the caller's params object to the current user's id, runs the general folder
    /// search with no root folder, then keeps only folders whose DefaultSecurity is Private. Total
    /// is left as the server reported it, so it may count folders that were filtered out.
    /// </summary>
    public async Task<ApiResponse<IList<Folder>>> SearchPrivateFoldersAsync(FoldersQueryParams search_params, CancellationToken cancellation_token = default)
    {
      string userId = await GetCurrentUserIdAsync(cancellation_token).ConfigureAwait(false);
      search_params.Owner = userId;

      ApiResponse<IList<Folder>> result = await SearchFoldersAsync(search_params, "", cancellation_token).ConfigureAwait(false);
      result.Data = result.Data.Where(x => x.DefaultSecurity == DefaultSecurity.Private).ToArray();
      return result;
    }

    /// <summary>
    /// Same as the private search but without the owner restriction, keeping only folders whose
    /// DefaultSecurity is Public; Total again reflects the unfiltered server result.
    /// </summary>
    public async Task<ApiResponse<IList<Folder>>> SearchPublicFoldersAsync(FoldersQueryParams search_params, CancellationToken cancellation_token = default)
    {
      ApiResponse<IList<Folder>> result = await SearchFoldersAsync(search_params, "", cancellation_token).ConfigureAwait(false);
      result.Data = result.Data.Where(x => x.DefaultSecurity == DefaultSecurity.Public).ToArray();
      return result;
    }

    /// <summary>
    /// A non-empty root_folder overwrites ContainerId on the caller's params object, so reusing
    /// that object in a later call carries the container along.
    /// </summary>
    public async Task<ApiResponse<IList<Folder>>> SearchFoldersAsync(FoldersQueryParams search_params, string root_folder = "", CancellationToken cancellation_token = default)
    {
      if (!string.IsNullOrEmpty(root_folder))
        search_params.ContainerId = root_folder;
      
      Dictionary<string, string> query_params = GetQueryParams(search_params);
      ApiResponse<IList<Folder>> iWorkResult = await GetAsync<ApiResponse<IList<Folder>>>(BuildUrlPath($"libraries/{LibraryId}/folders", query_params), cancellation_token).ConfigureAwait(false);

      // Narrow the results to folders whose description matches the given pattern
      if (!string.IsNullOrEmpty(search_params.NameOrDescription))
      {
        // Replace * with .* (search all matching 0 to multiple characters) and add the placeholders for regex search
        string descPattern = Regex.Escape(search_params.NameOrDescription).Replace(@"\*", ".*");
        // Build a regex object based on the name provided.
        Regex descRegex = new Regex($"^{descPattern}$");

        // Matching is case-sensitive and anchored at both ends. Example: NameOrDescription
        // "Smith*" escapes to "Smith\*", becomes "Smith.*" and then "^Smith.*$", which matches
        // "Smith v Jones" but not "Re Smith". A null Description is tested as "", so it only
        // passes patterns such as "*" that can match empty text.
        iWorkResult.Data = iWorkResult.Data.Where(x => descRegex.IsMatch(x.Description ?? "")).ToList();
      }

      return iWorkResult;
    }

    /// <summary>
    /// GET variant of the workspace search: the server wraps results in a SearchResponse, and this
    /// unwraps Results into a flat list and copies Total. If the response has no Data, the returned
    /// Data is null.
    /// </summary>
    public async Task<ApiResponse<IList<Workspace>>> ListWorkspacesAsync(WorkspacesQueryParams search_params, CancellationToken cancellation_token = default)
    {
      Dictionary<string, string> query_params = GetQueryParams(search_params);

      string url = BuildUrlPath($"libraries/{LibraryId}/workspaces", query_params);
      ApiResponse<SearchResponse<Workspace>> response = await GetAsync<ApiResponse<SearchResponse<Workspace>>>(url, cancellation_token).ConfigureAwait(false);
      return new ApiResponse<IList<Workspace>>() { Data = response.Data?.Results, Total = response.Total };
    }

    /// <summary>
    /// Replaces any AdditionalFields already set on the caller's params with a fixed list: id,
    /// custom1 to custom30 (custom21 to custom24 as from/relative/to triples), class, subclass,
    /// description and name. The params are then sent as the POST body. The method is virtual so a
    /// derived client can change the request.
    /// </summary>
    public virtual async Task<ApiResponse<IList<Workspace>>> SearchWorkspacesAsync(WorkspacesQueryParams search_params, CancellationToken cancellation_token = default)
    {
      search_params.AdditionalFields = new List<string>()
      {
        "id",
        "custom1",
        "custom2",
        "custom3",
        "custom4",
        "custom5",
        "custom6",
        "custom7",
        "custom8",
        "custom9",
        "custom10",
        "custom11",
        "custom12",
        "custom13",
        "custom14",
        "custom15",
        "custom16",
        "custom17",
        "custom18",
        "custom19",
        "custom20",
        "custom21_from",
        "custom21_relative",
        "custom21_to",
        "custom22_from",
        "custom22_relative",
        "custom22_to",
        "custom23_from",
        "custom23_relative",
        "custom23_to",
        "custom24_from",
        "custom24_relative",
        "custom24_to",
        "custom25",
        "custom26",
        "custom27",
        "custom28",
        "custom29",
        "custom30",
        "class",
        "subclass",
        "description",
        "name",
      };

      // The search endpoint takes the params as a JSON body, so GetQueryParams is not applied and
      // MaxResults does not fill in Limit here.
      string url = $"libraries/{LibraryId}/workspaces/search";

      ApiResponse<SearchResponse<Workspace>> response = await PostAsync<WorkspacesQueryParams, ApiResponse<SearchResponse<Workspace>>>(url, search_params, cancellation_token).ConfigureAwait(false);
      return new ApiResponse<IList<Workspace>>() { Data = response.Data?.Results, Total = response.Total };
    }

    #endregion

    #region Lookups, Profiles, and Users

    /// <summary>
    /// Valid custom field numbers are 1 to 30 inclusive; 0 or 31 throws ArgumentOutOfRangeException
    /// before any request is made.
    /// </summary>
    public static void CheckCustomRange(int number)
    {
      if (number < 1 || number > 30)
      {
        throw new ArgumentOutOfRangeException(nameof(number));
      }
    }

    /// <summary>
    /// Returns the captioned values for the library.
    /// </summary>
    /// <param name="alias">Table alias</param>
    /// <param name="locale">The locale id for the captioning being requested. For example, the locale of the United States is 1033.</param>
		public async Task<ApiResponse<IReadOnlyList<Caption>>> GetCaptions(string alias, int locale = 1033, CancellationToken cancellation_token = default)
		{
      // The locale is formatted with the invariant culture so the query value is plain digits,
      // such as "1033", whatever the current thread culture is.
      Dictionary<string, string> query_params = new Dictionary<string, string>()
      {
        { "alias", alias },
        { "locale", locale.ToString(CultureInfo.InvariantCulture) },
      };
			string url = BuildUrlPath($"libraries/{LibraryId}/captions", query_params);
			return await GetAsync<ApiResponse<IReadOnlyList<Caption>>>(url, cancellation_token).ConfigureAwait(false);
		}

		/// <summary>
		/// The alias is percent-escaped so it stays a single path segment; for example "A/B"
		/// becomes "A%2FB". Numbers outside 1 to 30 throw before the request.
		/// </summary>
		public Task<ApiResponse<Custom>> GetCustomAttributeAsync(int custom_number, string custom_alias, CancellationToken cancellation_token = default)
    {
      CheckCustomRange(custom_number);
      return GetAsync<ApiResponse<Custom>>($"libraries/{LibraryId}/customs/custom{custom_number}/{Uri.EscapeDataString(custom_alias)}", cancellation_token);
    }

    /// <summary>
    /// Fetches one custom2 value; because custom2 values sit under a parent, the parent alias is
    /// sent as the parent_alias query parameter rather than in the path.
    /// </summary>
    public Task<ApiResponse<Custom>> GetCustom2AttributeAsync(string parent_alias, string custom_alias, CancellationToken cancellation_token = default)
    {
      Dictionary<string, string> query_params = new();
      query_params.Add("parent_alias", parent_alias);
      return GetAsync<ApiResponse<Custom>>(BuildUrlPath($"libraries/{LibraryId}/customs/custom2/{Uri.EscapeDataString(custom_alias)}", query_params), cancellation_token);
    }

    /// <summary>
    /// Searches client matters
    /// </summary>
    /// <param name="custom_number">The custom field to search: 1 or 2</param>
    /// <param name="parent_custom_alias">If custom_number = 2, then this parameter is required</param>
    public Task<ApiResponse<IList<Custom>>> SearchCustomAttributesAsync(int custom_number, CustomsQueryParams search_params, string parent_custom_alias = "", CancellationToken cancellation_token = default)
    {
      // Only custom2 and custom30 have a fixed parent field (custom1 and custom29). For any other
      // number a parent alias is ignored and a flat search runs. Example: custom_number 2 with
      // parent "1001" searches customs/custom1/1001/custom2/search.
      if (!string.IsNullOrEmpty(parent_custom_alias))
      {
        switch (custom_number)
        {
          case 2:
            return SearchCustomAttributesDirectAsync(custom_number, search_params, 1, parent_custom_alias, cancellation_token);
          case 30:
            return SearchCustomAttributesDirectAsync(custom_number, search_params, 29, parent_custom_alias, cancellation_token);
        }
      }
      return SearchCustomAttributesDirectAsync(custom_number, search_params, null, "", cancellation_token);
    }

    /// <summary>
    /// Validates custom_number and, when both parent values are given, the parent number too. A
    /// parent number without an alias, or an alias without a number, falls back to the flat search.
    /// </summary>
    public async Task<ApiResponse<IList<Custom>>> SearchCustomAttributesDirectAsync(int custom_number, CustomsQueryParams search_params,
      int? parent_custom_number = default, string parent_custom_alias = "", CancellationToken cancellation_token = default)
    {
      CheckCustomRange(custom_number);
      if (parent_custom_number.HasValue && !string.IsNullOrEmpty(parent_custom_alias))
      {
        CheckCustomRange(parent_custom_number.Value);
      }

      ApiResponse<IList<Custom>> response = null;

      if (parent_custom_number.HasValue && !string.IsNullOrEmpty(parent_custom_alias))
      {
        // Also writes the parent alias into the caller's params object, so it is sent in the query
        // string as well as in the path.
        search_params.ParentAlias = parent_custom_alias;
        Dictionary<string, string> query_params = GetQueryParams(search_params);
        response = await GetAsync<ApiResponse<IList<Custom>>>(BuildUrlPath($"libraries/{LibraryId}/customs/custom{parent_custom_number}/{parent_custom_alias}/custom{custom_number}/search", query_params), cancellation_token).ConfigureAwait(false);
      }
      else
      {
        Dictionary<string, string> query_params = GetQueryParams(search_params);
        response = await GetAsync<ApiResponse<IList<Custom>>>(BuildUrlPath($"libraries/{LibraryId}/customs/custom{custom_number}/search", query_params), cancellation_token).ConfigureAwait(false);
      }

      // Results that came back without a WsType are labelled with the field searched; for example
      // a custom_number of 2 gives "custom2". Values the server already typed are left as they
      // are, and a null Data list is skipped.
      foreach (Custom custom in response.Data?.Where(x => string.IsNullOrEmpty(x.WsType)) ?? Enumerable.Empty<Custom>())
      {
        custom.WsType = $"custom{custom_number}";
      }

      return response;
    }

    #endregion

    #region Folders, Workspaces, and Tabs

    /// <summary>
    /// Returns the folder path the server reports for the document, as a list of folders.
    /// </summary>
    public Task<ApiResponse<IList<Folder>>> GetDocumentFoldersAsync(string doc_id, CancellationToken cancellation_token = default)
    {
      return GetAsync<ApiResponse<IList<Folder>>>($"libraries/{LibraryId}/documents/{doc_id}/path", cancellation_token);
    }

    public Task<ApiResponse<Folder>> GetFolderAsync(string folder_id, CancellationToken cancellation_token = default)
    {
      return GetAsync<ApiResponse<Folder>>($"libraries/{LibraryId}/folders/{folder_id}", cancellation_token);
    }

    public Task<SecurityResponse> GetFolderSecurityAsync(string folder_id, CancellationToken cancellation_token = default)
    {
      return GetAsync<SecurityResponse>($"libraries/{LibraryId}/folders/{folder_id}/security", cancellation_token);
    }

    public Task<ApiResponse<Tab>> GetTabAsync(string tab_id, CancellationToken cancellation_token = default)
    {
      return GetAsync<ApiResponse<Tab>>($"libraries/{LibraryId}/tabs/{tab_id}", cancellation_token);
    }

    public Task<SecurityResponse> GetTabSecurityAsync(string tab_id, CancellationToken cancellation_token = default)
    {
      return GetAsync<SecurityResponse>($"libraries/{LibraryId}/tabs/{tab_id}/security", cancellation_token);
    }

    /// <summary>
    /// Children are requested with documents and emails excluded, so only container items come
    /// back. Despite the name, this returns a paged collection at once rather than a Task; pages
    /// are fetched through GetPaginatedRecords using pagination_options.
    /// </summary>
    public IApiCollection<Folder> GetFolderSubfoldersAsync(string folder_id, PaginationOptions pagination_options, CancellationToken cancellation_token = default)
    {
      FolderChildrenQueryParams search_params = new()
      {
        ExcludeDocs = true,
        ExcludeEmails = true,
      };
      // Going through GetQueryParams puts MaxResults into Limit when it is positive.
      Dictionary<string, string> query_options = GetQueryParams(search_params);
      return GetPaginatedRecords<Folder>($"libraries/{LibraryId}/folders/{folder_id}/children", query_options, pagination_options, cancellation_token);
    }

    public Task<ApiResponse<IList<FolderPath>>> GetFolderPathAsync(string folder_id, CancellationToken cancellation_token = default)
    {
      return GetAsync<ApiResponse<IList<FolderPath>>>($"libraries/{LibraryId}/folders/{folder_id}/path", cancellation_token);
    }

    public Task<ApiResponse<IList<IShortcut>>> GetFolderChildrenAsync(string folder_id, FolderChildrenQueryParams search_params, CancellationToken cancellation_token = default)
    {
      Dictionary<string, string> query_params = GetQueryParams(search_params);
      return GetAsync<ApiResponse<IList<IShortcut>>>(BuildUrlPath($"libraries/{LibraryId}/folders/{folder_id}/children", query_params), cancellation_token);
    }

    public Task<ApiResponse<FolderOperations>> GetFolderOperationsAsync(string folder_id, CancellationToken cancellation_token = default)
    {
      return GetAsync<ApiResponse<FolderOperations>>($"libraries/{LibraryId}/folders/{folder_id}/operations", cancellation_token);
    }

    public Task<ApiResponse<Workspace>> GetWorkspaceAsync(string workspace_id, CancellationToken cancellation_token = default)
    {
      return GetAsync<ApiResponse<Workspace>>($"libraries/{LibraryId}/workspaces/{workspace_id}", cancellation_token);
    }

    public Task<ApiResponse<WorkspaceOperations>> GetWorkspaceOperationsAsync(string workspace_id, CancellationToken cancellation_token = default)
    {
      return GetAsync<ApiResponse<WorkspaceOperations>>($"libraries/{LibraryId}/workspaces/{workspace_id}/operations", cancellation_token);
    }

    /// <summary>
    /// Starts with an empty query dictionary, so unlike the folder variant no MaxResults limit or
    /// exclusion filters are added; paging is left to pagination_options.
    /// </summary>
    public IApiCollection<IShortcut> GetWorkspaceSubfoldersAsync(string workspace_id, PaginationOptions pagination_options, CancellationToken cancellation_token = default)
    {
      Dictionary<string, string> query_params = new();
      return GetPaginatedRecords<IShortcut>($"libraries/{LibraryId}/workspaces/{workspace_id}/children", query_params, pagination_options, cancellation_token);
    }

    /// <summary>
    /// Treats any non-null workspace response as proof that the id is a workspace. Every exception
    /// from the lookup, including cancellation and not-found errors, is caught and turned into
    /// false.
    /// </summary>
    public async Task<bool> IsWorkspaceAsync(string workspace_id, CancellationToken cancellation_token = default)
    {
      try
      {
        ApiResponse<Workspace> response = await GetWorkspaceAsync(workspace_id, cancellation_token).ConfigureAwait(false);
        if (response != null)
          return true;
      }
      catch
      {
        // Ignore
      }
      return false;
    }

    #endregion

    #region Classes, Subclasses, Users, and Databases

    public Task<ApiResponse<IList<Class>>> GetClassesAsync(CancellationToken cancellation_token = default)
    {
      return GetAsync<ApiResponse<IList<Class>>>($"libraries/{LibraryId}/classes", cancellation_token);
    }

    /// <summary>
    /// A null or empty alias throws ArgumentNullException in both cases, before any request.
    /// </summary>
    public Task<ApiResponse<Class>> GetClassAsync(string alias_id, CancellationToken cancellation_token = default)
    {
      if (string.IsNullOrEmpty(alias_id))
        throw new ArgumentNullException(nameof(alias_id));

      return GetAsync<ApiResponse<Class>>($"libraries/{LibraryId}/classes/{alias_id}", cancellation_token);
    }

    /// <summary>
    /// When child_id is given it is appended as one more path segment, fetching that single
    /// subclass; otherwise the whole subclass list of alias_id is returned.
    /// </summary>
    public Task<ApiResponse<IList<Class>>> GetSubClassesAsync(string alias_id, string child_id = "", CancellationToken cancellation_token = default)
    {
      string sub_path = !string.IsNullOrEmpty(child_id) ? "/" + child_id : "";
      return GetAsync<ApiResponse<IList<Class>>>($"libraries/{LibraryId}/classes/{alias_id}/subclasses{sub_path}", cancellation_token);
    }

    public Task<ApiResponse<User>> GetUserByIdAsync(string user_alias, CancellationToken cancellation_token = default)
    {
      return GetAsync<ApiResponse<User>>($"libraries/{LibraryId}/users/{user_alias}", cancellation_token);
    }

    /// <summary>
    /// Resolves to the user the authentication handler is signed in as; GetCurrentUserIdAsync
    /// caches its result.
    /// </summary>
    public Task<ApiResponse<User>> GetMeAsync(CancellationToken cancellation_token = default)
    {
      return GetAsync<ApiResponse<User>>($"libraries/{LibraryId}/users/me", cancellation_token);
    }

    public Task<ApiResponse<IList<Database>>> GetDatabasesAsyc(CancellationToken cancellation_token = default)
    {
      return GetAsync<ApiResponse<IList<Database>>>($"libraries/{LibraryId}/databases", cancellation_token);
    }

    #endregion

    #region Document CRUD operations

    public Task<ApiResponse<Document>> GetDocumentAsync(string doc_id, CancellationToken cancellation_token = default)
    {
      return GetAsync<ApiResponse<Document>>($"libraries/{LibraryId}/documents/{doc_id}", cancellation_token);
    }

    /// <summary>
    /// Only the DocumentProfile part of upload_document is sent, as a PUT body, so this updates
    /// metadata and not file content.
    /// </summary>
    public Task<ApiResponse> SetDocumentAsync(string doc_id, UploadDocument upload_document, CancellationToken cancellation_token = default)
    {
      return PutAsync<DocumentProfile, ApiResponse>($"libraries/{LibraryId}/documents/{doc_id}", upload_document.DocumentProfile, cancellation_token);
    }

    public Task<SecurityResponse> GetDocumentSecurityAsync(string doc_id, CancellationToken cancellation_token = default)
    {
      return GetAsync<SecurityResponse>($"libraries/{LibraryId}/documents/{doc_id}/security", cancellation_token);
    }

    /// <summary>
    /// POSTs the security request and returns the server's security response.
    /// </summary>
    public Task<SecurityResponse> SetDocumentSecurityAsync(string doc_id, SecurityRequest document_security, CancellationToken cancellation_token = default)
    {
      return PostAsync<SecurityRequest, SecurityResponse>($"libraries/{LibraryId}/documents/{doc_id}/security", document_security, cancellation_token);
    }

    /// <summary>
    /// The three upload calls below post metadata and file content together; they differ only in
    /// the endpoint: a new document in a folder, a supervised import, or a new version of an
    /// existing document.
    /// </summary>
    public Task<ApiResponse<Document>> CreateDocumentAsync(string folder_id, UploadDocument upload_document, RestFile upload_file, CancellationToken cancellation_token = default)
    {
      return PostAsync<ApiResponse<Document>>($"libraries/{LibraryId}/folders/{folder_id}/documents", upload_document, upload_file, cancellation_token);
    }

    public Task<ApiResponse<Document>> SupervisedImportAsync(string folder_id, SupervisedImport upload_document, RestFile upload_file, CancellationToken cancellation_token = default)
    {
      return PostAsync<ApiResponse<Document>>($"libraries/{LibraryId}/folders/{folder_id}/documents/supervised", upload_document, upload_file, cancellation_token);
    }

    public Task<ApiResponse<Document>> ReviseDocumentAsync(string doc_id, UploadDocument upload_document, RestFile upload_file, CancellationToken cancellation_token = default)
    {
      return PostAsync<ApiResponse<Document>>($"libraries/{LibraryId}/documents/{doc_id}/versions", upload_document, upload_file, cancellation_token);
    }

    /// <summary>
    /// PUT to the document's file endpoint, replacing the content of the existing document instead
    /// of adding a version.
    /// </summary>
    public Task<ApiResponse<Document>> ReplaceDocumentAsync(string doc_id, UploadDocument upload_document, RestFile upload_file, CancellationToken cancellation_token = default)
    {
      return PutAsync<ApiResponse<Document>>($"libraries/{LibraryId}/documents/{doc_id}/file", upload_document, upload_file, cancellation_token);
    }

    public Task<Stream> DownloadDocumentAsync(string doc_id, CancellationToken cancellation_token = default)
    {
      // The latest flag in the query string asks for the latest version of the document; the
      // caller owns the returned stream and should dispose it.
      return GetStreamAsync($"libraries/{LibraryId}/documents/{doc_id}/download?latest", cancellation_token);
    }

    public Task<ApiResponse<CheckoutResponse>> GetDocumentCheckoutAsync(string doc_id, CancellationToken cancellation_token = default)
    {
      return GetAsync<ApiResponse<CheckoutResponse>>($"libraries/{LibraryId}/documents/{doc_id}/checkout", cancellation_token);
    }

    public Task<bool> DeleteDocumentAsync(string doc_id, CancellationToken cancellation_token = default)
    {
      return DeleteAsync($"libraries/{LibraryId}/documents/{doc_id}", cancellation_token);
    }

    /// <summary>
    /// The PATCH body is a Document with only Name set, so the request carries the new name and
    /// nothing else.
    /// </summary>
    public Task<Document> RenameDocumentAsync(string doc_id, string new_name, CancellationToken cancellation_token = default)
    {
      Document request = new()
      {
        Name = new_name
      };
      return PatchAsync<Document, Document>($"libraries/{LibraryId}/documents/{doc_id}", request, cancellation_token);
    }

    #endregion

    #region Folders and Matter CRUD operations

    /// <summary>
    /// The id may name a folder, a tab or a workspace, so it is tried as each in that order, and
    /// the first lookup that returns a non-null response decides which endpoint creates the
    /// subfolder. Each try also covers the create call, so a failed create under one kind moves on
    /// to the next kind. Example: for a workspace id, the folder and tab lookups throw, the
    /// workspace lookup succeeds, and the folder is posted to workspaces/{id}/folders.
    /// </summary>
    public async Task<ApiResponse<Folder>> CreateFolderAsync(string folder_id, UploadFolder upload_folder, CancellationToken cancellation_token = default)
    {
      Exception folder_exception = null;

      try
      {
        // Determine if this is a folder id or a workspace id
        ApiResponse<Folder> folder_response = await GetFolderAsync(folder_id, cancellation_token).ConfigureAwait(false);

        if (folder_response != null)
          return await CreateFolderAsync(folder_response.Data, upload_folder, cancellation_token).ConfigureAwait(false);
      }
      catch (Exception ex)
      {
        // Each catch overwrites the stored exception, so only the most recent failure is kept.
        folder_exception = ex;
      }

      try
      {
        // Determine if this is a folder id or a workspace id
        ApiResponse<Tab> tab_response = await GetTabAsync(folder_id, cancellation_token).ConfigureAwait(false);

        if (tab_response != null)
          return await CreateFolderAsync(tab_response.Data, upload_folder, cancellation_token).ConfigureAwait(false);
      }
      catch (Exception ex)
      {
        folder_exception = ex;
      }

      try
      {
        // Determine if this is a folder id or a workspace id
        ApiResponse<Workspace> workspace_response = await GetWorkspaceAsync(folder_id, cancellation_token).ConfigureAwait(false);

        if (workspace_response != null)
          return await CreateFolderAsync(workspace_response.Data, upload_folder, cancellation_token).ConfigureAwait(false);
      }
      catch (Exception ex)
      {
        folder_exception = ex;
      }

      // Reached only when no kind led to a successful create. If any step threw, the last stored
      // exception is rethrown; if every lookup simply returned null, the method returns null.
      if (folder_exception != null)
        throw folder_exception;

      return null;
    }

    public Task<ApiResponse<Folder>> CreateFolderAsync(Folder parent_folder, UploadFolder upload_folder, CancellationToken cancellation_token = default)
    {
      return PostAsync<UploadFolder, ApiResponse<Folder>>($"libraries/{LibraryId}/folders/{parent_folder.Id}/subfolders", upload_folder, cancellation_token);
    }

    /// <summary>
    /// Tabs use their own folders endpoint; this overload is private and reached only through the
    /// id-probing overload above.
    /// </summary>
    private Task<ApiResponse<Folder>> CreateFolderAsync(Tab parent_tab, UploadFolder upload_folder, CancellationToken cancellation_token = default)
    {
      return PostAsync<UploadFolder, ApiResponse<Folder>>($"libraries/{LibraryId}/tabs/{parent_tab.Id}/folders", upload_folder, cancellation_token);
    }

    public Task<ApiResponse<Folder>> CreateFolderAsync(Workspace parent_workspace, UploadFolder upload_folder, CancellationToken cancellation_token = default)
    {
      return PostAsync<UploadFolder, ApiResponse<Folder>>($"libraries/{LibraryId}/workspaces/{parent_workspace.Id}/folders", upload_folder, cancellation_token);
    }

    /// <summary>
    /// Creates a tab directly under the given workspace using the workspace's Id.
    /// </summary>
    public Task<ApiResponse<Tab>> CreateTabAsync(Workspace parent_workspace, TabCreateRequest upload_tab, CancellationToken cancellation_token = default)
    {
      return PostAsync<TabCreateRequest, ApiResponse<Tab>>($"libraries/{LibraryId}/workspaces/{parent_workspace.Id}/tabs", upload_tab, cancellation_token);
    }

    /// <summary>
    /// Deletes the folder by id; the returned flag comes from DeleteAsync.
    /// </summary>
    public Task<bool> DeleteFolderAsync(string folder_id, CancellationToken cancellation_token = default)
    {
      return DeleteAsync($"libraries/{LibraryId}/folders/{folder_id}", cancellation_token);
    }

    /// <summary>
    /// As with documents, the PATCH body carries only the new Name.
    /// </summary>
    public Task<Folder> RenameFolderAsync(string folder_id, string new_name, CancellationToken cancellation_token = default)
    {
      Folder request = new Folder()
      {
        Name = new_name
      };
      return PatchAsync<Folder, Folder>($"libraries/{LibraryId}/folders/{folder_id}", request, cancellation_token);
    }

    #endregion

    #region Favourites and Recent

    /// <summary>
    /// Recent values are always read for custom1.
    /// </summary>
    public Task<ApiResponse<IList<Custom>>> GetRecentClientsAsync(CancellationToken cancellation_token = default)
    {
      return GetAsync<ApiResponse<IList<Custom>>>($"libraries/{LibraryId}/customs/custom1/recent", cancellation_token);
    }

    /// <summary>
    /// A null or empty user_id is replaced by the cached current user's id. A default
    /// PaginationOptions goes through GetQueryParams, so the only limit sent is MaxResults when
    /// positive; the result is copied into a new response holding Data and Total.
    /// </summary>
    public async Task<ApiResponse<IList<IShortcut>>> GetMyMattersAsync(string user_id = null, CancellationToken cancellation_token = default)
    {
      if(string.IsNullOrEmpty(user_id))
        user_id = await GetCurrentUserIdAsync(cancellation_token).ConfigureAwait(false);
      Dictionary<string, string> query_params = GetQueryParams(new PaginationOptions());
      ApiResponse<IList<IShortcut>> response = await GetAsync<ApiResponse<IList<IShortcut>>>(BuildUrlPath($"libraries/{LibraryId}/users/{user_id}/my-matters/children", query_params), cancellation_token);
      return new ApiResponse<IList<IShortcut>>() { Data = response.Data, Total = response.Total };
    }

    /// <summary>
    /// Filters recent workspaces to custom2 and excludes emails. Unlike GetMyMattersAsync, a null
    /// user_id is passed along as is and is not resolved to the current user.
    /// </summary>
    public async Task<ApiResponse<IList<Workspace>>> GetRecentMattersAsync(string user_id = null, CancellationToken cancellation_token = default)
    {
      WorkspacesQueryParams search_params = new WorkspacesQueryParams()
      {
        ExcludeEmails = true,
        FilterType = "custom2",
        UserId = user_id,
      };
      Dictionary<string, string> query_params = GetQueryParams(search_params);
      ApiResponse<SearchResponse<Workspace>> response = await GetAsync<ApiResponse<SearchResponse<Workspace>>>(BuildUrlPath($"libraries/{LibraryId}/recent-workspaces", query_params), cancellation_token);
      return new ApiResponse<IList<Workspace>>() { Data = response.Data?.Results, Total = response.Total };
    }

    /// <summary>
    /// Fills in a limit only when the caller left Limit unset or not positive and MaxResults is
    /// positive; the change is written into the caller's object. Examples: Limit null with
    /// MaxResults 50 sends 50; Limit 10 stays 10; Limit 0 with MaxResults 0 stays 0. The object is
    /// then converted to query-string pairs with ToDictionary.
    /// </summary>
    protected Dictionary<string, string> GetQueryParams<TSearchParams>(TSearchParams search_params)
      where TSearchParams : PaginationOptions
    {
      if (!search_params.Limit.HasValue || search_params.Limit <= 0)
      {
        if (MaxResults > 0)
          search_params.Limit = MaxResults;
      }

      return search_params.ToDictionary();
    }

    /// <summary>
    /// Lists the children of the current user's favorites container, limited by MaxResults when
    /// that is positive.
    /// </summary>
    public Task<ApiResponse<IList<IShortcut>>> GetFavouritesAsync(CancellationToken cancellation_token = default)
    {
      Dictionary<string, string> query_params = GetQueryParams(new PaginationOptions());
      return GetAsync<ApiResponse<IList<IShortcut>>>(BuildUrlPath($"libraries/{LibraryId}/my-favorites/children", query_params), cancellation_token);
    }

    #endregion

    #region Additional Information

    /// <summary>
    /// Document type filters become the query string, with Limit filled from MaxResults as in the
    /// other GET searches.
    /// </summary>
    public Task<ApiResponse<IReadOnlyList<DocumentType>>> GetDocumentTypesAsync(DocumentTypesQueryParams query_params, CancellationToken cancellation_token = default)
    {
      Dictionary<string, string> request_params = GetQueryParams(query_params);
      return GetAsync<ApiResponse<IReadOnlyList<DocumentType>>>(BuildUrlPath($"libraries/{LibraryId}/types", request_params), cancellation_token);
    }

    #endregion
  }
}
