/*
 * Contract that each client-side search handler fulfils: it supplies the search window's view
 * model, two type descriptors, and an asynchronous lookup that asks the Affinity client for one
 * page of items.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;
using PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Client.Actions
{
  internal interface ISearchHandler
  {
    Type PrimaryAndFallbackSearchType { get; }

    Type DisplayAndHiddenSearchType { get; }

    SearchWindowViewModel GenerateSearchViewModel();

    Task<IEnumerable<object>> LookupItems(IContext context, AffinityClient client, int paging_size, SearchExpression query);
  }
}
