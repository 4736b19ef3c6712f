/*
 * Seven ISearchHandler implementations, one per record kind, follow the same path. The caller's
 * SearchExpression is turned into that kind's request type by Search.QueryConvert and the page
 * size is set. The matching IxmeVexClient search method is then awaited, an unsuccessful result
 * becomes an exception, and the response rows are returned. Each handler also builds a fresh view
 * model for its search window and exposes its request type and row data type as Type values.
 * SearchSettings is an immutable record carrying the options passed into every lookup.
 */
using PriraTor.Connectors.IxmeVex.ApiClients;
using PriraTor.Connectors.IxmeVex.ApiClients.Models.Search;
using PriraTor.Connectors.IxmeVex.Common;
using PriraTor.Connectors.IxmeVex.Common.Search;
using PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.IxmeVex.Client.Actions;

/// <summary>
/// Client records: ClientSearchRequest goes to ClientSearchAsync, and ClientData is the row type
/// reported alongside it.
/// </summary>
internal class SearchClients : ISearchHandler
{
    /// <summary>
    /// Builds a new view model on each call, so no state carries over from one search window to the
    /// next.
    /// </summary>
    public SearchWindowViewModel GenerateSearchViewModel()
    {
        return new SearchClientsViemModel();
    }

    /// <summary>
    /// The await uses ConfigureAwait(false), so the code after it may run on a thread-pool thread
    /// rather than the WPF UI thread; callers must not assume they are back on the UI thread.
    /// </summary>
    public async Task<IEnumerable<object>?> LookupItems(IContext context, IxmeVexClient client,
        SearchSettings settings, int paging_size, SearchExpression query, CancellationToken cancellation_token)
    {
        // PageSize is assigned after conversion, so paging_size replaces whatever page size the
        // converted request held; for example, paging_size 50 sends 50 whatever the expression
        // contained.
        ClientSearchRequest query_request = Search.QueryConvert<ClientSearchRequest>(query);
        query_request.PageSize = paging_size;

        var response_result = await client.ClientSearchAsync(query_request).ConfigureAwait(false);
        // Any unsuccessful response becomes a plain Exception carrying only the API's error
        // message, so callers cannot distinguish failures by exception type.
        if (!response_result.Success)
            throw new Exception(response_result.ErrorMessage);

        // A successful response with no Value returns null, not an empty sequence, which is why
        // the result type is nullable.
        return response_result.Value?.Rows;
    }

    /// <summary>
    /// Both properties are initialised once per handler instance and never change.
    /// </summary>
    public Type PrimaryAndFallbackSearchType { get; } = typeof(ClientSearchRequest);
    public Type DisplayAndHiddenSearchType { get; } = typeof(ApiClients.Models.ClientData);
}

/// <summary>
/// Documents: same conversion, paging and error flow as SearchClients, using DocumentSearchRequest,
/// DocumentSearchAsync and DocumentData.
/// </summary>
internal class SearchDocuments : ISearchHandler
{
    public SearchWindowViewModel GenerateSearchViewModel()
    {
        return new SearchDocumentsViemModel();
    }

    public async Task<IEnumerable<object>?> LookupItems(IContext context, IxmeVexClient client,
        SearchSettings settings, int paging_size, SearchExpression query, CancellationToken cancellation_token)
    {
        DocumentSearchRequest query_request = Search.QueryConvert<DocumentSearchRequest>(query);

        query_request.PageSize = paging_size;

        var response_result = await client.DocumentSearchAsync(query_request).ConfigureAwait(false);
        if (!response_result.Success)
            throw new Exception(response_result.ErrorMessage);

        return response_result.Value?.Rows;
    }

    public Type PrimaryAndFallbackSearchType { get; } = typeof(DocumentSearchRequest);
    public Type DisplayAndHiddenSearchType { get; } = typeof(ApiClients.Models.DocumentData);
}

/// <summary>
/// Employees: same flow, via EmployeeSearchRequest and EmployeeSearchAsync; the row type is
/// EmployeeBasicData.
/// </summary>
internal class SearchEmployees : ISearchHandler
{
    public SearchWindowViewModel GenerateSearchViewModel()
    {
        return new SearchEmployeesViemModel();
    }

    public async Task<IEnumerable<object>?> LookupItems(IContext context, IxmeVexClient client,
        SearchSettings settings, int paging_size, SearchExpression query, CancellationToken cancellation_token)
    {
        EmployeeSearchRequest query_request = Search.QueryConvert<EmployeeSearchRequest>(query);
        query_request.PageSize = paging_size;

        var response_result = await client.EmployeeSearchAsync(query_request).ConfigureAwait(false);
        if (!response_result.Success)
            throw new Exception(response_result.ErrorMessage);

        return response_result.Value?.Rows;
    }

    public Type PrimaryAndFallbackSearchType { get; } = typeof(EmployeeSearchRequest);
    public Type DisplayAndHiddenSearchType { get; } = typeof(ApiClients.Models.EmployeeBasicData);
}

/// <summary>
/// Entities: same flow, via EntitySearchRequest, EntitySearchAsync and EntityData.
/// </summary>
internal class SearchEntities : ISearchHandler
{
    public SearchWindowViewModel GenerateSearchViewModel()
    {
        return new SearchEntitiesViemModel();
    }

    public async Task<IEnumerable<object>?> LookupItems(IContext context, IxmeVexClient client,
        SearchSettings settings, int paging_size, SearchExpression query, CancellationToken cancellation_token)
    {
        EntitySearchRequest query_request = Search.QueryConvert<EntitySearchRequest>(query);
        query_request.PageSize = paging_size;

        var response_result = await client.EntitySearchAsync(query_request).ConfigureAwait(false);
        if (!response_result.Success)
            throw new Exception(response_result.ErrorMessage);

        return response_result.Value?.Rows;
    }

    public Type PrimaryAndFallbackSearchType { get; } = typeof(EntitySearchRequest);
    public Type DisplayAndHiddenSearchType { get; } = typeof(ApiClients.Models.EntityData);
}

/// <summary>
/// Invoices: same flow, via InvoiceSearchRequest and InvoiceSearchAsync; the row type is
/// InvoiceBasicData.
/// </summary>
internal class SearchInvoices : ISearchHandler
{
    public SearchWindowViewModel GenerateSearchViewModel()
    {
        return new SearchInvoicesViemModel();
    }

    public async Task<IEnumerable<object>?> LookupItems(IContext context, IxmeVexClient client,
        SearchSettings settings, int paging_size, SearchExpression query, CancellationToken cancellation_token)
    {
        InvoiceSearchRequest query_request = Search.QueryConvert<InvoiceSearchRequest>(query);
        query_request.PageSize = paging_size;

        var response_result = await client.InvoiceSearchAsync(query_request).ConfigureAwait(false);

        if (!response_result.Success)
            throw new Exception(response_result.ErrorMessage);

        return response_result.Value?.Rows;
    }

    public Type PrimaryAndFallbackSearchType { get; } = typeof(InvoiceSearchRequest);
    public Type DisplayAndHiddenSearchType { get; } = typeof(ApiClients.Models.InvoiceBasicData);
}

/// <summary>
/// Matters: same flow as the others, except for the keyword default applied below.
/// </summary>
internal class SearchMatters : ISearchHandler
{
    public SearchWindowViewModel GenerateSearchViewModel()
    {
        return new SearchMattersViemModel();
    }

    public async Task<IEnumerable<object>?> LookupItems(IContext context, IxmeVexClient client,
        SearchSettings settings, int paging_size, SearchExpression query, CancellationToken cancellation_token)
    {
        MatterSearchRequest query_request = Search.QueryConvert<MatterSearchRequest>(query);
        query_request.PageSize = paging_size;

        // Null or empty Keywords are replaced by a single space before the call, so the request
        // always carries a non-empty Keywords value. For example, null or "" becomes " ", while
        // "smith" passes unchanged. No other handler here does this.
        query_request.Keywords = (string.IsNullOrEmpty(query_request.Keywords)) ? " " : query_request.Keywords;

        var response_result = await client.MatterSearchAsync(query_request).ConfigureAwait(false);

        if (!response_result.Success)
            throw new Exception(response_result.ErrorMessage);

        return response_result.Value?.Rows;
    }

    public Type PrimaryAndFallbackSearchType { get; } = typeof(MatterSearchRequest);
    public Type DisplayAndHiddenSearchType { get; } = typeof(ApiClients.Models.MatterData);
}

/// <summary>
/// Init-only record: properties can be set only in an object initializer, changed copies come from
/// with-expressions, and equality compares values. String properties left unset stay null.
/// </summary>
internal record SearchSettings
{
    public string SearchExpression { get; init; }
    public int MaxResults { get; init; }
    public string DisplayValueFormat { get; init; }
    public string HiddenValueFormat { get; init; }
    public bool DisplayAsList { get; init; }
    public SearchResultTypes PrimarySearchResultType { get; init; }
    public SearchFallbackActions SearchFallbackAction { get; init; }

    public ExistingValueActions ExistingValueAction { get; init; }

    public SearchFormOptions SearchFormOptions { get; init; }
}

/// <summary>
/// Workitems: same flow, via WorkitemSearchRequest, WorkitemSearchAsync and WorkitemData.
/// </summary>
internal class SearchWorkitems : ISearchHandler
{
    public SearchWindowViewModel GenerateSearchViewModel()
    {
        return new SearchWorkitemsViemModel();
    }

    public async Task<IEnumerable<object>?> LookupItems(IContext context, IxmeVexClient client,
        SearchSettings settings, int paging_size, SearchExpression query, CancellationToken cancellation_token)
    {
        WorkitemSearchRequest query_request = Search.QueryConvert<WorkitemSearchRequest>(query);
        query_request.PageSize = paging_size;

        var response_result = await client.WorkitemSearchAsync(query_request).ConfigureAwait(false);
        if (!response_result.Success)
            throw new Exception(response_result.ErrorMessage);

        return response_result.Value?.Rows;
    }

    public Type PrimaryAndFallbackSearchType { get; } = typeof(WorkitemSearchRequest);
    public Type DisplayAndHiddenSearchType { get; } = typeof(ApiClients.Models.WorkitemData);
}
