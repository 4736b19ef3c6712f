/*
 * Works in two layers. The static class's extension methods take the connector's parameter names
 * and forward them to the client's instance methods. The partial class adds the two list methods
 * that accept extra query values. For recent workspaces and top-level folders, the extension packs
 * the browse options into a dictionary and passes pageSize as top. The instance method then
 * appends that dictionary after its fixed query values each time its lambda builds a page request
 * from a skip token.
 */
using PriraTor.Connectors.NetDocuments.ApiClients.Models;

namespace PriraTor.Connectors.NetDocuments.ApiClients;

/// <summary>
/// The call forms the connector (102) uses: the token named cancellationToken, and the list options of the browse window
/// (page size, archived/unknown items, favourites, mode and choices) sent as the list's query values. Extension forms, so
/// the client's own calls (cancellation_token, or no token) keep resolving to its methods.
/// </summary>
public static class NetDocumentsClientCallForms
{
    /// <summary>
    /// An instance method wins overload resolution whenever it applies, so only a call that names
    /// cancellationToken, a parameter the instance method lacks, lands here. The named
    /// cancellation_token argument then binds to the instance method rather than coming back to
    /// this one.
    /// </summary>
    public static Task<ClientResult<MembershipModel>> UserMembershipAsync(this NetDocumentsClient client,
        object select = null, object membership = null, CancellationToken cancellationToken = default) =>
        client.UserMembershipAsync(select, membership, cancellation_token: cancellationToken);

    public static Task<ClientResult<DocumentModel>> ContainerGetInfoAsync(this NetDocumentsClient client,
        string id, string parent_id = null, object options = null, object name = null, object description = null,
        object select = null, object order_by = null, object custom_attributes = null, CancellationToken cancellationToken = default) =>
        client.ContainerGetInfoAsync(id, parent_id, options, name, description, select, order_by, custom_attributes, cancellation_token: cancellationToken);

    public static Task<ClientResult<List<List<Section>>>> ContainerGetSummaryAsync(this NetDocumentsClient client,
        string id, bool? external_users = null, CancellationToken cancellationToken = default) =>
        client.ContainerGetSummaryAsync(id, external_users, cancellation_token: cancellationToken);

    /// <summary>
    /// Here the token has no default, so this form is chosen only when a token is passed by the
    /// name cancellationToken.
    /// </summary>
    public static Task<ClientResult<CabinetInfo>> CabinetInfoGetAsync(this NetDocumentsClient client,
        string id, CancellationToken cancellationToken) =>
        client.CabinetInfoGetAsync(id, cancellation_token: cancellationToken);

    public static Task<ClientResult<List<DocumentVersion>>> CabinetWorkspacesGetAsync(this NetDocumentsClient client,
        string cabinet_id, CancellationToken cancellationToken) =>
        client.CabinetWorkspacesGetAsync(cabinet_id, cancellation_token: cancellationToken);

    /// <summary>
    /// All the list parameters are passed by position in the same order, so reordering either
    /// signature would silently shift values between parameters of the same object type.
    /// </summary>
    public static IAsyncEnumerable<ClientResult<IReadOnlyList<DocumentModel>>> ContainerContentsGetAsync(this NetDocumentsClient client,
        string id, object select = null, object list_flags = null, object top = null, object skip = null, object skip_token = null,
        object order_by = null, object filter = null, object filter_type = null, object search_flags = null, CancellationToken cancellationToken = default) =>
        client.ContainerContentsGetAsync(id, select, list_flags, top, skip, skip_token, order_by, filter, filter_type, search_flags, cancellation_token: cancellationToken);

    public static Task<ClientResult<CheckOutInformation>> DocumentPostCheckinAsync(this NetDocumentsClient client,
        Models.Requests.DocumentCheckin document_checkin, string? document_path = null, CancellationToken cancellationToken = default) =>
        client.DocumentPostCheckinAsync(document_checkin, document_path, cancellation_token: cancellationToken);

    /// <summary>
    /// pageSize becomes top. all, archiving, mode and choices go into list_options under those
    /// exact keys, even when their value is null.
    /// </summary>
    public static IAsyncEnumerable<ClientResult<IReadOnlyList<DocumentModel>>> UserRecentWorkspacesGetAsync(this NetDocumentsClient client,
        string cabinet = null, int? pageSize = null, bool? all = null, bool? archiving = null, object mode = null, object choices = null,
        CancellationToken cancellationToken = default) =>
        client.UserRecentWorkspacesGetAsync(cabinet, top: pageSize, list_options: new Dictionary<string, object>
        {
            { "all", all }, { "archiving", archiving }, { "mode", mode }, { "choices", choices },
        }, cancellationToken);

    /// <summary>
    /// Each of the eight browse options maps to a query key spelt like its parameter. The
    /// dictionary is built once per call and reused for every page.
    /// </summary>
    public static IAsyncEnumerable<ClientResult<IReadOnlyList<DocumentModel>>> CabinetTopLevelFolderGetAsync(this NetDocumentsClient client,
        string id, int? pageSize = null, bool? unknownArchiving = null, bool? unknown = null, bool? archiving = null, bool? all = null,
        bool? sortFavoritesFirst = null, object mode = null, object choices = null, bool? favoritesOnly = null,
        CancellationToken cancellationToken = default) =>
        client.CabinetTopLevelFolderGetAsync(id, top: pageSize, list_options: new Dictionary<string, object>
        {
            { "unknownArchiving", unknownArchiving }, { "unknown", unknown }, { "archiving", archiving }, { "all", all },
            { "sortFavoritesFirst", sortFavoritesFirst }, { "mode", mode }, { "choices", choices }, { "favoritesOnly", favoritesOnly },
        }, cancellationToken);
}

public partial class NetDocumentsClient
{
    /// <summary>The recent workspaces with the list options beside the client's own query values (null ones are not sent).</summary>
    internal IAsyncEnumerable<ClientResult<IReadOnlyList<DocumentModel>>> UserRecentWorkspacesGetAsync(string cabinet, object top,
        IEnumerable<KeyValuePair<string, object>> list_options, CancellationToken cancellation_token)
    {
        // The lambda is called once per page and rebuilds the query with that page's skip token.
        return GetListViewPaginatedResponseAsync(inner_skip_token =>
        {
            // The fixed values come first and Concat appends the list options after them, so a
            // repeated key such as top would appear twice in the sequence given to BuildUrlPath
            // rather than replace the fixed one.
            var query_params = new Dictionary<string, object>
            {
                { "cabinet", cabinet },
                { "select", "StandardAttributes,StatusAttributes,CustomAttributes,UseLongName" },
                { "top", top },
                { "skiptoken", inner_skip_token },
            };
            // The cabinet, top and skiptoken entries are always present in the sequence, even when
            // their values are null.
            return GetAsync<ListViewResponse>(BuildUrlPath("v2/user/recent/workspaces", query_params.Concat(list_options)), cancellation_token);
        }, null);
    }

    /// <summary>The cabinet's top-level folders with the list options beside the client's own query values (null ones are not sent).</summary>
    internal IAsyncEnumerable<ClientResult<IReadOnlyList<DocumentModel>>> CabinetTopLevelFolderGetAsync(string id, object top,
        IEnumerable<KeyValuePair<string, object>> list_options, CancellationToken cancellation_token)
    {
        return GetListViewPaginatedResponseAsync(inner_skip_token =>
        {
            // Uses the same select and paging values as the recent list, plus fixed listflags and
            // orderby values.
            var query_params = new Dictionary<string, object>
            {
                { "select", "StandardAttributes,StatusAttributes,CustomAttributes,UseLongName" },
                { "listflags", 131072 },
                { "top", top },
                { "skiptoken", inner_skip_token },
                { "orderby", "3|asc" },
            };
            // The cabinet id goes into the path itself, not into the query values.
            return GetAsync<ListViewResponse>(BuildUrlPath($"v2/cabinet/{id}/folders", query_params.Concat(list_options)), cancellation_token);
        }, null);
    }
}
