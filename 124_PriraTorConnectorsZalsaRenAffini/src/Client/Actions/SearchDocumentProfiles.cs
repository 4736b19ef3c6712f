/*
 * Lists document profiles for the client search flow. LookupItems leaves the query out of the
 * request: it sends only a page size to ListDocumentProfilesAsync, then narrows the page locally
 * with the query's Evaluator if one is present. On failure it throws with the response's message.
 * Both type properties are DocumentProfile.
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
  internal class SearchDocumentProfiles : ISearchHandler
  {

    public SearchWindowViewModel GenerateSearchViewModel()
    {
      return new SearchDocumentProfilesViemModel();
    }

    public async Task<IEnumerable<object>> LookupItems(IContext context, AffinityClient client, int paging_size, SearchExpression query)
    {
      var request = new BasePaginatedRequest
      {
        FetchRows = paging_size
      };   

      var response = await client.ListDocumentProfilesAsync(request).ConfigureAwait(false);

      if (response.Success)
      {
        // Where is lazy, so the evaluator runs only when the caller enumerates the result.
        return query?.Evaluator == null ? response.Value.Items : response.Value.Items.Where(query.Evaluator);
      }
      else
      {
        throw new Exception(response.ErrorMessage);
      }
    }

    public Type PrimaryAndFallbackSearchType { get; } = typeof(DocumentProfile);

    public Type DisplayAndHiddenSearchType { get; } = typeof(DocumentProfile);
  }
}
