/*
 * Searches documents through the Affinity API for the client search flow. The query is converted
 * into a SearchDocumentsRequest, its row count is replaced with the page size, and
 * SearchDocumentsAsync is awaited without resuming on the caller's context. Success yields the
 * page's items, filtered by the query's Evaluator if it has one. Failure throws with the
 * response's message.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;
using PriraTor.Connectors.ZalsaRen.Affinity.Models;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Client.Actions
{
  internal class SearchDocuments : ISearchHandler
  {

    public SearchWindowViewModel GenerateSearchViewModel()
    {
      return new SearchDocumentsViemModel();
    }

    public async Task<IEnumerable<object>> LookupItems(IContext context, AffinityClient client, int paging_size, SearchExpression query)
    {
      var request = Search.QueryConvert<SearchDocumentsRequest>(query);
      // Set after conversion so the caller's page size wins over anything QueryConvert placed in
      // FetchRows.
      request.FetchRows = paging_size;

      var response = await client.SearchDocumentsAsync(request).ConfigureAwait(false);

      if (response.Success)
      {
        return query?.Evaluator == null ? response.Value.Items : response.Value.Items.Where(query.Evaluator);
      }
      else
      {
        throw new Exception(response.ErrorMessage);
      }
    }

    public Type PrimaryAndFallbackSearchType { get; } = typeof(SearchDocumentsRequest);

    public Type DisplayAndHiddenSearchType { get; } = typeof(Document);
  }
}
