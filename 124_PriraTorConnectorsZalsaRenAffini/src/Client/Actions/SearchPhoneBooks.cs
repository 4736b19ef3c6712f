/*
 * Searches phone books through the Affinity API for the client search flow. The query becomes a
 * SearchPhoneBooksRequest limited to one page, and SearchPhoneBooksAsync runs it. The page's items
 * come back as objects, filtered locally when the query has an Evaluator. An unsuccessful response
 * throws an exception with its error message.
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
  internal class SearchPhoneBooks : ISearchHandler
  {

    public SearchWindowViewModel GenerateSearchViewModel()
    {
      return new SearchPhoneBooksViemModel();
    }

    public async Task<IEnumerable<object>> LookupItems(IContext context, AffinityClient client, int paging_size, SearchExpression query)
    {
      var request = Search.QueryConvert<SearchPhoneBooksRequest>(query);
      request.FetchRows = paging_size;

      var response = await client.SearchPhoneBooksAsync(request).ConfigureAwait(false);

      if (response.Success)
      {
        // Local filtering can return fewer items than paging_size even when the server filled the
        // page.
        return query?.Evaluator == null ? response.Value.Items : response.Value.Items.Where(query.Evaluator);
      }
      else
      {
        throw new Exception(response.ErrorMessage);
      }
    }

    public Type PrimaryAndFallbackSearchType { get; } = typeof(SearchPhoneBooksRequest);

    public Type DisplayAndHiddenSearchType { get; } = typeof(PhoneBook);
  }
}
