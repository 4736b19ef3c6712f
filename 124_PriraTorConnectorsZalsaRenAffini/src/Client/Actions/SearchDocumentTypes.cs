/*
 * Lists all document types for the client search flow. The request carries only the page size. The
 * query has no part in it and acts only afterwards, through its optional Evaluator, as a local
 * filter over the returned page. A failed response becomes an exception holding its error message.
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
  internal class SearchDocumentTypes : ISearchHandler
  {

    public SearchWindowViewModel GenerateSearchViewModel()
    {
      return new SearchDocumentTypesViemModel();
    }

    public async Task<IEnumerable<object>> LookupItems(IContext context, AffinityClient client, int paging_size, SearchExpression query)
    {
      // Only FetchRows is set, so search criteria in the query never reach the server here.
      var request = new BasePaginatedRequest
      {
        FetchRows = paging_size
      };

      var response = await client.ListAllDocumentTypesAsync(request).ConfigureAwait(false);

      if (response.Success)
      {
        return query?.Evaluator == null ? response.Value.Items : response.Value.Items.Where(query.Evaluator);
      }
      else
      {
        throw new Exception(response.ErrorMessage);
      }
    }

    public Type PrimaryAndFallbackSearchType { get; } = typeof(DocumentType);

    public Type DisplayAndHiddenSearchType { get; } = typeof(DocumentType);
  }
}
