/*
 * Lists employees for the client search flow. LookupItems sends a request holding only the page
 * size to ListEmployeesAsync, so filtering comes solely from the query's optional Evaluator
 * applied to the returned page. A failed response throws an exception with its error message.
 * Employee serves as both type descriptors.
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
  internal class SearchEmployees : ISearchHandler
  {

    public SearchWindowViewModel GenerateSearchViewModel()
    {
      return new SearchEmployeesViemModel();
    }

    public async Task<IEnumerable<object>> LookupItems(IContext context, AffinityClient client, int paging_size, SearchExpression query)
    {
      var request = new BasePaginatedRequest
      {
        FetchRows = paging_size
      };

      var response = await client.ListEmployeesAsync(request).ConfigureAwait(false);

      if (response.Success)
      {
        return query?.Evaluator == null ? response.Value.Items : response.Value.Items.Where(query.Evaluator);
      }
      else
      {
        // On failure no items are returned, and the exception message is the response's
        // ErrorMessage.
        throw new Exception(response.ErrorMessage);
      }
    }

    public Type PrimaryAndFallbackSearchType { get; } = typeof(Employee);

    public Type DisplayAndHiddenSearchType { get; } = typeof(Employee);
  }
}
