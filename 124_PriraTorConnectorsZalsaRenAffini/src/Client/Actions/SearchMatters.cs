/*
 * Searches matters through the Affinity API for the client search flow. LookupItems converts the
 * query into a SearchMattersRequest, sets its row count to the page size and awaits
 * SearchMattersAsync. Successful results come back as they are or through the query's Evaluator,
 * while failures throw with the response's message. The request type and the Matter model back the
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
  internal class SearchMatters : ISearchHandler
  {

    public SearchWindowViewModel GenerateSearchViewModel()
    {
      return new SearchMattersViemModel();
    }

    public async Task<IEnumerable<object>> LookupItems(IContext context, AffinityClient client, int paging_size, SearchExpression query)
    {
      var request = Search.QueryConvert<SearchMattersRequest>(query);
      request.FetchRows = paging_size;

      var response = await client.SearchMattersAsync(request).ConfigureAwait(false);

      if (response.Success)
      {
        // A null query or a null Evaluator returns the page unfiltered.
        return query?.Evaluator == null ? response.Value.Items : response.Value.Items.Where(query.Evaluator);
      }
      else
      {
        throw new Exception(response.ErrorMessage);
      }
    }

    public Type PrimaryAndFallbackSearchType { get; } = typeof(SearchMattersRequest);

    public Type DisplayAndHiddenSearchType { get; } = typeof(Matter);
  }
}
