/*
 * Searches clients through the Affinity API for the client search flow. LookupItems builds a
 * SearchClientsRequest from the query, limits it to one page, awaits SearchClientsAsync, and
 * throws with the response's message on failure. The request type and the Client model back the
 * two type properties.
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
  internal class SearchClients : ISearchHandler
  {
    public SearchWindowViewModel GenerateSearchViewModel()
    {
      return new SearchClientsViemModel();
    }

    public async Task<IEnumerable<object>> LookupItems(IContext context, AffinityClient client, int paging_size, SearchExpression query)
    {
      var request = Search.QueryConvert<SearchClientsRequest>(query);
      request.FetchRows = paging_size;

      var response = await client.SearchClientsAsync(request).ConfigureAwait(false);

      if (response.Success)
      {
        // Evaluator filtering runs locally after paging, so 50 fetched rows with 12 matches yield
        // 12 items.
        return query?.Evaluator == null ? response.Value.Items : response.Value.Items.Where(query.Evaluator);
      }
      else
      {
        throw new Exception(response.ErrorMessage);
      }
    }

    public Type PrimaryAndFallbackSearchType { get; } = typeof(SearchClientsRequest);

    public Type DisplayAndHiddenSearchType { get; } = typeof(Models.Client);
  }
}
