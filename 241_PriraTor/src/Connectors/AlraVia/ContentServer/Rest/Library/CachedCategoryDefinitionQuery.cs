using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
using AlraVia.ContentServer.Rest.Api.Clients;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library;

/// <summary>
/// Wraps an existing <see cref="ICategoryDefinitionQuery"/> implementation providing a dictionary based in memory cache.
/// </summary>
internal class CachedCategoryDefinitionQuery : ICategoryDefinitionQuery
{
    /// <summary>
    /// The category definition query being wrapped.
    /// </summary>
    private readonly ICategoryDefinitionQuery _categoryDefinitionQuery;

    /// <summary>
    /// The category definition cache.
    /// </summary>
    private readonly Dictionary<long, CategoryInfo> _cache;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="category_definition_query">The category definition query implementation to be cached.</param>
    public CachedCategoryDefinitionQuery(ICategoryDefinitionQuery category_definition_query)
    {
        _categoryDefinitionQuery = category_definition_query;
        _cache = new Dictionary<long, CategoryInfo>();
    }

    /// <inheritdoc />
    public async Task<ClientResult<CategoryInfo>> QueryByIdAsync(long id, CancellationToken cancellation_token)
    {
        // Entries are never evicted, so a definition changed on the server is not seen again by
        // this instance.
        if (_cache.TryGetValue(id, out var  category_definition))
        {
            // A hit never calls the wrapped query, so the cancellation token is not consulted.
            return ClientResult.Ok(category_definition);
        }

        var category_definition_result = await _categoryDefinitionQuery.QueryByIdAsync(id, cancellation_token).ConfigureAwait(false);
        // Only successful results are stored, so a failed lookup is retried on the next call.
        if (category_definition_result.Success)
        {
            _cache[id] = category_definition_result.Value;
        }

        return category_definition_result;
    }
}
